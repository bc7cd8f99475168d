/*
 * Plays the death sound unless SoundMuted is set; DeathSound must be assigned before PlayDeath is
 * called.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;
    public bool SoundMuted;
    public AudioSource DeathSound;

    private void Awake()
    {
        instance = this;
    }

    public void PlayDeath()
    {
        if (!SoundMuted)
        {
            DeathSound.Play();
        }
    }
}
