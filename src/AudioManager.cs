/*
 * Plays sound effects through one AudioSource, optionally picking a random clip from an array and
 * jittering volume, stereo pan and pitch. Both Play overloads end in PlayClip, which replaces the
 * source's clip and restarts it. A new call therefore cuts off any sound still playing.
 */
using System;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [Header("Настройки AudioSource")]
    public AudioSource audioSource;

    [Header("Рандомизация")]
    [Range(0.8f, 1.5f)] public float pitchMin = 0.9f;
    [Range(0.8f, 1.5f)] public float pitchMax = 1.1f;
    [Range(0f, 0.2f)]  public float volumeRandomRange = 0.1f;
    [Range(-1f, 1f)]   public float panRandomRange = 0.3f;

    [Range(0f, 0.2f)] public float delayMax = 0.05f;

    /// <summary>
    /// Falls back to an AudioSource on the same object when none is assigned; a Play before Start
    /// may find audioSource unset.
    /// </summary>
    private void Start()
    {
        if (audioSource == null)
            audioSource = GetComponent<AudioSource>();
    }

    public void Play(AudioClip clip, float volume = 1f, bool randomize = true)
    {
        PlayClip(clip, volume, randomize);
    }

    // Массив с рандомом
    public void Play(AudioClip[] clips, float volume = 1f, bool randomizeClip = true, bool randomizeParams = true)
    {
        if (clips == null || clips.Length == 0)
        {
            Debug.LogWarning("AudioManager: пустой массив клипов!");
            return;
        }

        // Random.Range with ints excludes the upper bound, so any index from 0 to Length-1 can be
        // chosen.
        AudioClip selected = randomizeClip 
            ? clips[UnityEngine.Random.Range(0, clips.Length)] 
            : clips[0];

        PlayClip(selected, volume, randomizeParams);
    }

    private void PlayClip(AudioClip clip, float volume, bool randomize)
    {
        if (clip == null)
        {
            Debug.LogWarning("AudioManager: null клип!");
            return;
        }

        audioSource.clip = clip;
        // With randomize off, the volume is used as given, pan is centred and pitch is 1. With it
        // on, pitch falls in [pitchMin, pitchMax] and pan in [-panRandomRange, panRandomRange].
        audioSource.volume = randomize ? ApplyRandomVolume(volume) : volume;
        audioSource.panStereo = randomize ? UnityEngine.Random.Range(-panRandomRange, panRandomRange) : 0;
        audioSource.pitch = randomize ? UnityEngine.Random.Range(pitchMin, pitchMax) : 1;
        audioSource.Play();
    }

    private float ApplyRandomVolume(float baseVolume)
    {
        float delta = UnityEngine.Random.Range(-volumeRandomRange, volumeRandomRange);
        // Base 1 plus a delta of +0.08 gives 1.08, which clamps to 1. At full volume the jitter
        // can only make the sound quieter.
        return Mathf.Clamp01(baseVolume + delta);
    }
}
