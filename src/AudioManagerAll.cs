/*
 * A single-instance sound player that keeps a pool of AudioSources on its own GameObject, so
 * several clips can overlap. Each play takes a free source, or adds a new one when the queue is
 * empty. It configures that source with optional random volume, pan and pitch and moves it to the
 * used list. Every fifth frame, Update returns stopped sources to the free queue. A second
 * instance destroys its own GameObject in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManagerAll : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance in Awake and cleared in OnDestroy only by that same instance.
    /// </summary>
    public static AudioManagerAll Instance { get; private set; }

    [Header("Настройки рандомизации")]
    [Range(0.8f, 1.5f)] public float pitchMin = 0.9f;
    [Range(0.8f, 1.5f)] public float pitchMax = 1.1f;
    [Range(0f, 0.2f)]  public float volumeRandomRange = 0.1f;
    [Range(-1f, 1f)]   public float panRandomRange = 0.3f;

    [Header("Пул AudioSource")]
    [Range(4, 32)] public int poolSize = 12;

    private Queue<AudioSource> freeSources = new Queue<AudioSource>();
    private List<AudioSource> usedSources = new List<AudioSource>();


    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // Only the instance that becomes Instance builds a pool; a duplicate adds no sources
            // before it is destroyed.
            CreatePool();
        }
        else Destroy(gameObject);
    }

    // Создание пула AudioSource
    private void CreatePool()
    {
        // poolSize is read here once, so changing it later does not resize the pool.
        for (int i = 0; i < poolSize; i++)
        {
            AudioSource src = gameObject.AddComponent<AudioSource>();
            src.playOnAwake = false;
            freeSources.Enqueue(src);
        }
    }

    public void Play(AudioClip clip, float volume = 1f, bool randomize = true)
    {
        PlayInternal(clip, volume, randomize);
    }

    public void Play(AudioClip[] clips, float volume = 1f, bool randomizeClip = true, bool randomizeParams = true)
    {
        // A null or empty array is ignored without any log.
        if (clips == null || clips.Length == 0) return;

        AudioClip selected = randomizeClip 
            ? clips[Random.Range(0, clips.Length)] 
            : clips[0];

        PlayInternal(selected, volume, randomizeParams);
    }

    private void PlayInternal(AudioClip clip, float volume, bool randomize)
    {
        if (clip == null) return;

        AudioSource source;

        if (freeSources.Count > 0)
        {
            source = freeSources.Dequeue();
        }
        else
        {
            // Sources added here join the used list and later the free queue. The pool grows to
            // the peak number of overlapping sounds and does not shrink.
            source = gameObject.AddComponent<AudioSource>();
        }

        source.clip = clip;
        source.volume = randomize ? GetRandomVolume(volume) : volume;
        source.panStereo = randomize ? Random.Range(-panRandomRange, panRandomRange) : 0f;
        source.pitch = randomize ? Random.Range(pitchMin, pitchMax) : 1f;
        // Looping is turned off so the source stops when its clip ends and Update can reclaim it.
        source.loop = false;
        source.Play();
        usedSources.Add(source);
    }

    private void Update()
    {
        // Sweeping every fifth frame keeps the cost down; a finished source can wait up to four
        // extra frames before reuse.
        if (Time.frameCount % 5 == 0)
        {
            // Walking backward keeps the indices valid while RemoveAt shifts later entries down.
            for (int i = usedSources.Count - 1; i >= 0; i--)
            {
                if (!usedSources[i].isPlaying)
                {
                    freeSources.Enqueue(usedSources[i]);
                    usedSources.RemoveAt(i);
                }
            }
        }
    }

    private float GetRandomVolume(float baseVolume)
    {
        float delta = Random.Range(-volumeRandomRange, volumeRandomRange);
        return Mathf.Clamp01(baseVolume + delta);
    }

    private void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }
}
