/*
 * A component with inspector slots for a Text and a Data object, an empty Start and a coroutine
 * that only waits one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestDataScript : MonoBehaviour {

    public Text m_text;
    public Data m_Data;

    int i = 0;

    // Use this for initialization
    void Start () {
    }

    IEnumerator WaitOneSecond()
    {
        yield return new WaitForSeconds(1f);
    }

}
