/*
 * Plays the player's sound effects as one-shots on a single AudioSource. Landing and move-start
 * sounds follow PlayerMover's events, and other methods are called directly for death, weapons,
 * keys and secrets.
 */
using UnityEngine;

public class PlayerAudio : MonoBehaviour
{
    public AudioSource audioPlayer;

    [Space]
    public AudioClip moveStart;
    public AudioClip moveLand;
    public AudioClip death;

    public AudioClip weaponUsed;
    public AudioClip weaponCollected;

    public AudioClip keyCollected;

    public AudioClip secretFound;

    private void Awake()
    {
        // Falls back to the first AudioSource on this object or its children when none is
        // assigned.
        if (audioPlayer == null) {
            audioPlayer = GetComponentInChildren<AudioSource>();
        }
    }

    private void Start()
    {
        // Depends on Player.Awake having cached the mover, which Unity runs before any Start.
        Player.Instance.mover.onMovementStarted += PlayMovementStarted;
        Player.Instance.mover.onMovementFinished += PlayMovementLanded;
    }

    public void PlayMovementStarted(Direction floorDirection, Direction moveDirection)
    {
        // PlayOneShot lets clips overlap on the one source instead of cutting each other off.
        audioPlayer.PlayOneShot(moveStart);
    }

    public void PlayMovementLanded(Direction floorDirection)
    {
        audioPlayer.PlayOneShot(moveLand);
    }

    public void PlayDeath()
    {
        audioPlayer.PlayOneShot(death);
    }

    public void PlayKeyCollected()
    {
        audioPlayer.PlayOneShot(keyCollected);
    }

    public void PlaySecretFound()
    {
        audioPlayer.PlayOneShot(secretFound);
    }

    public void PlayWeaponCollected()
    {
        audioPlayer.PlayOneShot(weaponCollected);
    }

    public void PlayWeaponUsed()
    {
        audioPlayer.PlayOneShot(weaponUsed);
    }
}
