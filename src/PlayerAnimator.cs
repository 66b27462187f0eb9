/*
 * Drives the player sprite's Animator, flip and rotation, and the move effects, from PlayerMover's
 * start and finish events. A move start clears the ground flag and sets the input flags relative
 * to the floor. It also spawns an effect prefab under a container at the origin. A finish sets the
 * ground flag, clears the inputs, rotates the sprite to the new floor and shakes the camera.
 * Player calls it to show weapon availability, hide the sprite, and pause the trail after
 * teleports.
 */
using UnityEngine;
using JulienFoucher;
using Sirenix.OdinInspector;

public class PlayerAnimator : MonoBehaviour
{
    public PlayerMover mover;
    public SpriteRenderer playerSprRenderer;
    private Animator playerSprAnimator;
    public SpriteTrail trailRenderer;

    [AssetsOnly]
    public GameObject prefabMoveForwardEffect;
    [AssetsOnly]
    public GameObject prefabMoveUpwardEffect;

    /// <summary>
    /// A transform that holds every effect created by the player.
    /// The position and rotation of this transform remains (0, 0, 0) and (0, 0, 0, 1) forever.
    /// This transform just contains effects that'll be played moving, that will be destroyed once done.
    /// This object is mainly used so that that frame perfect destruction of the object doesn't trigger assertion errors.
    /// </summary>
    private Transform effectContainer;

    private void Awake()
    {
        // The Animator is taken from the sprite renderer's object, not from this one.
        playerSprAnimator = playerSprRenderer.GetComponent<Animator>();
    }

    private void Start()
    {
        effectContainer = new GameObject("Player Effects Container").transform;
        effectContainer.position = Vector3.zero;

        // Subscribed in Start and removed in OnDestroy, so handlers are not left on a mover that
        // outlives this component.
        mover.onMovementStarted += Action_OnPlayerStartMove;
        mover.onMovementFinished += Action_OnPlayerEndMove;
    }

    private void OnDestroy()
    {
        mover.onMovementStarted -= Action_OnPlayerStartMove;
        mover.onMovementFinished -= Action_OnPlayerEndMove;
    }

    private void Action_OnPlayerStartMove(Direction floorDirection, Direction moveDirection)
    {
        playerSprAnimator.enabled = true;
        if (playerSprAnimator.isActiveAndEnabled) {
            playerSprAnimator.SetBool("GroundCollision", false);
        }
        // Vertical moves report Y input and horizontal moves X input; SetInput then re-maps them
        // to the floor's frame.
        if (moveDirection == Direction.Up || moveDirection == Direction.Down) {
            SetInput(false, true, floorDirection);
        } else if (moveDirection == Direction.Left || moveDirection == Direction.Right) {
            SetInput(true, false, floorDirection);
        }

        // In mid-air (no floor) only the animator flags change; no effect is spawned and the
        // sprite keeps its flip.
        if (floorDirection == Direction.None) {
            return;
        }

        // A move equal to floorDirection.Invert() spawns the upward effect; any other move spawns
        // the forward effect, rotated to the floor.
        if (moveDirection == floorDirection.Invert()) {
            Instantiate(prefabMoveUpwardEffect, transform.position, floorDirection.Rotation(), effectContainer);
        } else {
            GameObject effect = Instantiate(prefabMoveForwardEffect, transform.position, floorDirection.Rotation(), effectContainer);

            Direction checkLeftRight = floorDirection.Rotate(true);
            // Moving toward floorDirection.Rotate(true) flips the sprite, and the effect is
            // mirrored with an x scale of -1 to match.
            bool flipX = (moveDirection == checkLeftRight);
            playerSprRenderer.flipX = flipX;
            effect.transform.localScale = new Vector3((flipX ? -1 : 1), 1, 1);
        }
    }

    private void Action_OnPlayerEndMove(Direction floorDirection)
    {
        if (playerSprAnimator.isActiveAndEnabled) {
            playerSprAnimator.SetBool("GroundCollision", true);
        }
        SetInput(false, false, floorDirection);

        Rotate(floorDirection);

        CameraSettings.Instance.Shake();
    }

    public void Rotate(Direction direction)
    {
        playerSprRenderer.transform.rotation = direction.Rotation();
    }

    public void DisableTrail(float delay)
    {
        StartCoroutine(Coroutine_TrailDisable(delay));
    }

    /// <summary>
    /// Overlapping calls each reactivate the trail after their own delay, so the first one to
    /// finish turns it back on.
    /// </summary>
    private System.Collections.IEnumerator Coroutine_TrailDisable(float delay)
    {
        trailRenderer.gameObject.SetActive(false);
        yield return new WaitForSeconds(delay);
        trailRenderer.gameObject.SetActive(true);
    }

    public void SetWeaponCount(int amount)
    {
        if (playerSprAnimator.isActiveAndEnabled) {
            playerSprAnimator.SetBool("AttackAvailable", (amount > 0));
        }
    }

    public void SetInput(bool horizontal, bool vertical, Direction floorDirection)
    {
        bool sendHorizontal = horizontal;
        bool sendVertical = vertical;

        // When exactly one axis is set and the floor is horizontal, the axes swap: floor Left and
        // moving Up arrives as SetInput(false, true) and is sent as InputX. Both false passes
        // through unchanged.
        if (horizontal != vertical) {
            if (floorDirection.IsHorizontal()) {
                sendHorizontal = !sendHorizontal;
                sendVertical = !sendVertical;
            }
        }

        // Enabling first makes the flags apply even if something disabled the Animator; the
        // isActiveAndEnabled check still skips an inactive object.
        playerSprAnimator.enabled = true;
        if (playerSprAnimator.isActiveAndEnabled) {
            playerSprAnimator.SetBool("InputX", sendHorizontal);
            playerSprAnimator.SetBool("InputY", sendVertical);

            if (sendHorizontal) {
                playerSprAnimator.SetTrigger("InputXtrigger");
            }
            if (sendVertical) {
                playerSprAnimator.SetTrigger("InputYtrigger");
            }
        }
    }

    public void HideSprite(bool state)
    {
        playerSprRenderer.enabled = !state;
        // A hidden player also stops PlayerMover from entering or staying in responders.
        mover.isCheckingResponders = !state;
    }
}
