/*
 * Shows a randomly chosen background sprite each time the object is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class Background : MonoBehaviour
{
    public List<Sprite> m_ListBG;
    public SpriteRenderer m_Renderer;

    private void Awake()
    {
        m_Renderer = GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        // The integer Random.Range excludes its maximum, so every index can be picked; an empty
        // list throws here.
        m_Renderer.sprite = m_ListBG[Random.Range(0, m_ListBG.Count)];
    }
}
