/*
 * Scene-wide loading overlay, reached through the static Instance that Awake sets. SetShow shows
 * or hides root and picks which of two indicator objects is visible.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
    public static Loading Instance;

    public GameObject root;
    public bool m_isShow=false;
    public GameObject loading1 = null;
    public GameObject loading2 = null;

    public void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    public void Start ()
    {
        // Root is hidden at start unless m_isShow was already true, for example from the
        // inspector.
        if(m_isShow == false)
        {
            root.SetActive(m_isShow);
        }
    }
	
	public void SetShow(bool v, LoadingType type = LoadingType.Circle)
    {
        root.SetActive(v);
        m_isShow = v;

        // Hiding leaves loading1 and loading2 as they were.
        if(v == true)
        {
            if(type == LoadingType.Circle)
            {
                loading1.SetActive(true);
                loading2.SetActive(false);

            }
            else if(type == LoadingType.Icon)
            {
                loading1.SetActive(false);
                loading2.SetActive(true);
            }
        }

    }


}
