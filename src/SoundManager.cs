/*
 * Plays sound effects through one AudioSource added in Awake; each call loads Sound/NAME from
 * Resources, replacing the clip.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    AudioSource m_Effect;

    void Awake()
    {
        m_Effect = gameObject.AddComponent<AudioSource>();
    }

    public void PlayEffect(string name, bool loop, float volume)
    {
        m_Effect.clip = Resources.Load("Sound/" + name, typeof(AudioClip)) as AudioClip;
        m_Effect.loop = loop;
        m_Effect.volume = volume;
        m_Effect.Play();
    }
}
