/*
 * Drives the animator and audio of a checkpoint tile's visuals from the owning CheckpointTile's
 * callbacks. It finds the tile lazily on the first OnEnable or OnDisable, subscribes on enable and
 * unsubscribes on disable. Activation changes map to an integer animator state, and clips play on
 * activation and on respawn.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource), typeof(Animator))]
public class CheckpointTileVisuals : MonoBehaviour {

    private Animator animator;
    private SpriteRenderer renderer;
    private AudioSource audio;

    /// <summary>
    /// Found with GetComponentInParent, so the tile may sit on this object or on any ancestor.
    /// </summary>
    private CheckpointTile owner;

    /// <summary>
    /// _init marks a finished lookup, _previouslyWasActivated remembers whether the tile ever went
    /// active, and _lastActive holds the last state applied so that repeated signals are ignored.
    /// </summary>
    private bool _init = false;
    private bool _previouslyWasActivated = false;
    private bool _lastActive = false;

    /// <summary>
    /// Names of the animator's integer parameter and trigger; they must match the controller.
    /// </summary>
    public string animatorActivationStateName = "activationState";
    public string animatorRespawnTriggerName = "playerRespawn";

    [Space]
    public AudioClip checkpointActivate;
    public AudioClip checkpointPlayerRespawns;

    /// <summary>
    /// A missing parent tile disables this object, and OnEnable and OnDisable then skip the
    /// subscriptions.
    /// </summary>
    void Initalize() {

        owner = GetComponentInParent<CheckpointTile>();

        if (owner == null) {
            Debug.LogError("There is no checkpoint tile component attached to the parent!", this);
            gameObject.SetActive(false);
            return;
        }

        animator = GetComponent<Animator>();
        // The animator starts at state 0 before any activation signal arrives.
        animator.SetInteger(animatorActivationStateName, 0/* CheckpointState.Neutral */);

        audio = GetComponent<AudioSource>();

        _init = true;
    }

    private void OnEnable() {
        // Either callback may run first, so both initialise on demand.
        if (_init == false) {
            Initalize();
        }
        if (owner == null) { return; }

        owner.onActivated += OnCheckpointActivated;
        owner.onPlayerRespawn += OnCheckpointRespawnsPlayer;
    }

    private void OnDisable() {
        if (_init == false) {
            Initalize();
        }
        if (owner == null) { return; }

        owner.onActivated -= OnCheckpointActivated;
        owner.onPlayerRespawn -= OnCheckpointRespawnsPlayer;
    }


    private void OnCheckpointActivated(bool active) {
        // Only a change from the last applied value reacts. true plays the activation clip and
        // sets state 2; false sets 1 if the tile was ever active and 0 otherwise. For example, the
        // signals true then false give 2 then 1, while an initial false is ignored.
        if (active != _lastActive) {
            if (active) {
                audio.PlayOneShot(checkpointActivate);
                animator.SetInteger(animatorActivationStateName, 2/* CheckpointState.Active */);
                _previouslyWasActivated = true;
            }
            else if (_previouslyWasActivated) {
                animator.SetInteger(animatorActivationStateName, 1/* CheckpointState.Inactive */);
            }
            else {
                animator.SetInteger(animatorActivationStateName, 0/* CheckpointState.Neutral */);
            }

            _lastActive = active;
        }
    }

    /// <summary>
    /// Runs on every respawn, with no change filter, so the clip and trigger repeat each time.
    /// </summary>
    private void OnCheckpointRespawnsPlayer() {
        audio.PlayOneShot(checkpointPlayerRespawns);
        animator.SetTrigger(animatorRespawnTriggerName);
    }
}
