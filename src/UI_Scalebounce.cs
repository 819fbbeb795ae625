/*
 * Pulses the object's scale with its TweenScale in ping-pong style. Each cycle chooses a random
 * target scale and a random duration, reconfigures the tween from the scale saved in Awake, and
 * waits one out-and-back before choosing again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

[RequireComponent(typeof(TweenScale))]
public class UI_Scalebounce : MonoBehaviour {
    TweenScale myTween;
    Vector3 defaultScale;

    [SerializeField] float minDelay = 0f;
    [SerializeField] float maxDelay = 0f;
    [SerializeField] float minValue = 0f;
    [SerializeField] float maxValue = 0f;
    
    void Awake () 
    {
        myTween = GetComponent<TweenScale>();
        defaultScale = transform.localScale;
    }
    void OnEnable () 
    {
        StartCoroutine(Run());
    }
    IEnumerator Run()
    {
        while(gameObject.activeInHierarchy == true)
        {
            float value = UnityEngine.Random.Range(minValue, maxValue);
            float delay = UnityEngine.Random.Range(minDelay, maxDelay);

            // The tween is disabled while from, to and duration are replaced, then enabled with
            // the new values.
            myTween.style = UITweener.Style.PingPong;
            myTween.enabled = false;

            myTween.from = defaultScale;
            // The target is a uniform absolute scale on all three axes, not a multiple of
            // defaultScale.
            myTween.to = Vector3.one * value;
            myTween.duration = delay;

            myTween.enabled = true;
            // The random delay is the tween duration for one direction, so waiting twice that
            // covers one out-and-back; delay 0.5 waits 1 second.
            yield return new WaitForSeconds(delay * 2f);
        }
    }
}
