/*
 * Restarts a UITweener after a random pause, with a new random duration. OnFinish disables the
 * tweener and starts Reset. Reset waits the pause, sets the new duration, rewinds the tween and
 * enables it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

[RequireComponent(typeof(UITweener))]
public class UI_RandomDelay : MonoBehaviour {

    [SerializeField] float MinDelay;
    [SerializeField] float MaxDelay;

    [SerializeField] float MinDuration;
    [SerializeField] float MaxDuration;

    UITweener myTweener = null;
    /// <summary>
    /// Fetches the UITweener on first use and caches it for later calls.
    /// </summary>
    UITweener MyTweener
    {
        get
        {
            if(myTweener != null)
                return myTweener;

            myTweener = GetComponent<UITweener>();
            return myTweener;
        }
    }

	public void OnFinish () 
    {
        float delay = UnityEngine.Random.Range(MinDelay, MaxDelay);

        // The tweener stays disabled during the pause so it does not run while Reset waits.
        this.MyTweener.enabled = false;
        StartCoroutine(Reset(delay));
	}

    public IEnumerator Reset(float delay)
    {
        yield return new WaitForSeconds(delay);

        float duration = UnityEngine.Random.Range(MinDuration, MaxDuration);

        this.MyTweener.duration = duration;
        this.MyTweener.ResetToBeginning();
        this.MyTweener.enabled = true;
    }
}
