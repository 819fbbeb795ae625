using UnityEngine;

public class Popup_Manager : MonoBehaviour
{
    public static Popup_Manager INSTANCE;

    // Index 1 is the option popup, 33 the notice popup.
    public GameObject[] popup_list;
    public int popup_index;

    void Awake()
    {
        INSTANCE = this;
    }

    public void Popup_Push()
    {
        popup_list[popup_index].SetActive(true);
    }
}
