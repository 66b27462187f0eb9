/*
 * Holds one intro clip and one loop clip for each MusicType; MusicManager loads this asset through
 * Resources.Load using RESOURCE_LOCATION.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Music Resources")]
public class MusicsResource : ScriptableObject
{
    public const string RESOURCE_LOCATION = "DashProject Music";

    [ShowInInspector]
    public List<Music> songs;

    /// <summary>
    /// Linear search; with duplicate types the first listed entry wins, and an unlisted type
    /// returns null.
    /// </summary>
    public Music GetByType(MusicType type)
    {
        foreach (Music song in songs) {
            if (song.type == type) {
                return song;
            }
        }
        return null;
    }

    [System.Serializable]
    public class Music
    {
        public MusicType type;
        [Required, SerializeField]
        public AudioClip intro;
        [Required, SerializeField]
        public AudioClip loop;
    }
}
