/*
 * Sways a UI element left and right around its starting local X using DOTween. Each cycle picks a
 * random duration and distance, tweens to one side and then to the mirrored side, and waits for
 * both moves plus a jittered pause. Awake captures the start position, and each enable restores it
 * and restarts the loop, so every activation starts from the same spot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DoozyUI;
using TMPro;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class UI_Lotus : MonoBehaviour
{
    [Range(0f, 1f)] [SerializeField] float delay;
    [Range(0f, 50f)] [SerializeField] float minMoveRange;
    [Range(0f, 50f)] [SerializeField] float maxMoveRange;
    [SerializeField] float minTime;
    [SerializeField] float maxTime;
    private Coroutine myRoutine = null;
    private Vector3 defaultLocalPosition;
    
    void Awake()
    {
        defaultLocalPosition = transform.localPosition;
    }
    void OnEnable()
    {
        // A coroutine left over from an earlier enable is stopped so that two loops never drive
        // the transform at once.
        if (myRoutine != null)
        {
            StopCoroutine(myRoutine);
        }

        transform.localPosition = defaultLocalPosition;

        myRoutine = StartCoroutine(RunMove());
    }
    IEnumerator RunMove()
    {
        // Kills tweens left on this transform so an unfinished sequence from before the object was
        // disabled does not fight the new one.
        transform.DOKill();
        while (gameObject.activeInHierarchy == true)
        {
            float runtime = UnityEngine.Random.Range(minTime, maxTime);
            float endMove = UnityEngine.Random.Range(minMoveRange, maxMoveRange);
            // Random.Range with ints excludes its maximum, so it returns only -1 or 0. Mathf.Sign
            // maps these to -1 and 1, so either direction is equally likely.
            float sign = Mathf.Sign(UnityEngine.Random.Range(-1, 1));
            // Each cycle swings around the saved default X.
            float defaultLocalPositionX = defaultLocalPosition.x;

            Sequence seq = DOTween.Sequence()
                                  .Append(transform.DOLocalMoveX(defaultLocalPositionX + endMove * sign, runtime).SetEase(Ease.InOutQuad))
                                  .Append(transform.DOLocalMoveX(defaultLocalPositionX + endMove * -sign, runtime).SetEase(Ease.InOutQuad));

            // The wait covers both halves of the sequence plus 0.5 to 1.5 times delay; for
            // example, runtime 0.8 and delay 0.4 give 1.6 seconds plus 0.2 to 0.6.
            yield return new WaitForSeconds(runtime * 2 + UnityEngine.Random.Range(delay * 0.5f, delay * 1.5f));
        }
    }
}
