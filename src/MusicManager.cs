using UnityEngine;
using Sirenix.OdinInspector;
using System.Collections;

/// <summary>
/// Plays a two-part track: an intro clip once, then a loop clip scheduled to start when the intro
/// ends.
/// </summary>
public class MusicManager : MonoBehaviour
{
    private static MusicManager _singleton;

    public static MusicsResource music;

    /// <summary>
    /// Gets and returns the single instance of the MusicManager from anywhere.
    /// If no instance has been assigned yet, it is looked up within the scene.
    /// </summary>
    public static MusicManager Instance
    {
        get {
            // If there is no assigned instance of this singleton, find one in the scene.
            if (_singleton == null) {
                // Only a scene lookup; a second MusicManager that wakes after this one stays
                // unassigned and skips its own setup.
                _singleton = FindObjectOfType<MusicManager>();
            }

            return _singleton;
        }
    }

    /// <summary>
    /// Linear search over the loaded songs; returns null when no song has the type. Requires Awake
    /// to have loaded music first.
    /// </summary>
    public static MusicsResource.Music GetMusic(MusicType type)
    {
        for (int i = 0; i < music.songs.Count; i++) {
            if (music.songs[i].type == type) {
                return music.songs[i];
            }
        }
        return null;
    }

    [ShowInInspector, ReadOnly]
    public static MusicType CurrentlyPlaying { get; private set; }

    [Required]
    public AudioSource introPlayer;
    [Required]
    public AudioSource loopPlayer;
    protected float switchTime;



    private void Awake()
    {
        // If this has an existing instance, skip initialization.
        if (_singleton != null) {
            return;
        }

        music = Resources.Load<MusicsResource>(MusicsResource.RESOURCE_LOCATION);
        if (music == null) {
            Debug.LogError("Music Resources could not be found within a resources folder!");
            // Pauses the editor so the missing asset is noticed; execution still continues to
            // PlayMusicType below.
            Debug.Break();
        }

        PlayMusicType(MusicType.MainTheme);
    }

    /// <summary>
    /// Immediately stops any currently playing music, and starts playing new looping music from the given enum type.
    /// </summary>
    public static void PlayMusicType(MusicType type)
    {
        // Stopping both sources first keeps a scheduled loop from the previous track from starting
        // over the new intro.
        Instance.introPlayer.Stop();
        Instance.loopPlayer.Stop();

        CurrentlyPlaying = type;
        Instance.introPlayer.clip = music.GetByType(type).intro;
        Instance.loopPlayer.clip = music.GetByType(type).loop;

        // Time at which the loop takes over, e.g. a 4.5s intro started at time 10 gives 14.5.
        Instance.switchTime = Time.time + Instance.introPlayer.clip.length;
        Instance.introPlayer.Play();
        // Delay equals the intro length so the loop begins as the intro finishes.
        Instance.loopPlayer.PlayDelayed(Instance.introPlayer.clip.length);
    }

    public static void FadeOut(float duration = 0.5f)
    {
        // Fade in and fade out share this object's coroutines; stopping all keeps two fades from
        // fighting over Volume.
        Instance.StopAllCoroutines();
        Instance.StartCoroutine(Instance.FadeOutCoroutine(duration));
    }

    public static void FadeIn(float duration = 0.5f)
    {
        Instance.StopAllCoroutines();
        Instance.StartCoroutine(Instance.FadeInCoroutine(duration));
    }

    private float Volume
    {
        get {
            // Both sources are always set together, so either one reports the shared volume.
            return loopPlayer.volume;
        }
        set {
            introPlayer.volume = value;
            loopPlayer.volume = value;
        }
    }

    protected IEnumerator FadeOutCoroutine(float duration)
    {
        float time = duration;

        while (true) {
            time -= Time.deltaTime;
            if (time <= 0f) {
                Volume = 0f;
                break;
            }
            // time counts down from duration, so volume falls linearly from 1 to 0; half of a 0.5s
            // fade gives 0.5.
            Volume = VectorExtras.Remap(0f, duration, 0f, 1f, time);
            yield return null;
        }
    }

    protected IEnumerator FadeInCoroutine(float duration)
    {
        float time = 0f;

        while (true) {
            time += Time.deltaTime;
            if (time >= duration) {
                Volume = 1f;
                break;
            }
            // Mirrors the fade-out: volume rises linearly from 0 to 1 over the duration.
            Volume = VectorExtras.Remap(0f, duration, 0f, 1f, time);
            yield return null;
        }
    }
}
