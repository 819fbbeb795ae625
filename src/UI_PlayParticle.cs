/*
 * Replays the attached particle system in a loop for as long as the object is active. Each play
 * gets a new random start delay, and the loop waits one full cycle before the next play.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class UI_PlayParticle : MonoBehaviour {

    [SerializeField] float minDelay = 0f;
    [SerializeField] float maxDelay = 0f;   

    ParticleSystem particle;
    ParticleSystem.MainModule mainModule;
    float waitTime = 0f;

    void Awake () 
    {
        particle = GetComponent<ParticleSystem>();
        mainModule = particle.main;
        // A cycle lasts the emission duration plus the constant start lifetime, long enough for
        // the last particle emitted to expire.
        waitTime = mainModule.duration + mainModule.startLifetime.constant;
    }
    void OnEnable () 
    {
        StartCoroutine(Run());
    }
    IEnumerator Run ()
    {
        while (gameObject.activeInHierarchy == true)
        {
            float delay = UnityEngine.Random.Range(minDelay, maxDelay);
            // MainModule is a struct view onto the particle system, so setting startDelay on the
            // cached copy still changes the system.
            mainModule.startDelay = delay;
            particle.Play();
            yield return new WaitForSeconds(waitTime + delay);
        } 
    }
}
