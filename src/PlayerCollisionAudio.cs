/*
 * Plays a sound through the attached AudioSource when an object tagged "Player" enters this
 * trigger, caching the source in Awake and choosing among listed clips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D), typeof(AudioSource))]
public class PlayerCollisionAudio : MonoBehaviour
{
    private AudioSource source;
    public List <AudioClip> clipChoices;
    private void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        // A null or empty clip list plays nothing.
        if (clipChoices != null && clipChoices.Count > 0 && collision.gameObject.tag == "Player")
        {
            if (clipChoices.Count == 1)
            {
                source.PlayOneShot(clipChoices[0]);
            }
            else
            {
                // The integer Random.Range excludes its upper bound, so the index always falls
                // within the list.
                source.PlayOneShot(clipChoices[UnityEngine.Random.Range(0, clipChoices.Count)]);
            }
        }
    }
}
