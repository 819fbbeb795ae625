/*
 * Spins the object about its Z axis by Speed degrees once per frame while it is active. The
 * rotation rate therefore follows the frame rate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_WindMill : MonoBehaviour {
    private GameObject myObject;
    private Coroutine myRoutine;

    [SerializeField] private float Speed = 1f;
    
    void Awake () 
    {
        myObject = gameObject;
    }
    void OnEnable () 
    {
        // The earlier coroutine is stopped before a new one starts, so re-enabling never stacks
        // rotations.
        if(myRoutine != null)
            this.StopCoroutine(myRoutine);

        myRoutine = StartCoroutine(Rotate());
    }
    IEnumerator Rotate()
    {
        Vector3 eulerAngle = Vector3.forward * Speed;
        while(myObject.activeInHierarchy == true)
        {
            transform.Rotate(eulerAngle);
            yield return null;
        }
    }
}
