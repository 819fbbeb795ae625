using UnityEngine;

/// <summary>
/// The popups' base.
/// </summary>
public class Parent_Pop : MonoBehaviour
{
    public void MoveToBottom()
    {
        gameObject.SetActive(false);
    }
}
