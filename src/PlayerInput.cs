/*
 * Reads the horizontal and vertical axes each frame and sends PlayerMover one direction, or None
 * when both are zero. Only the stronger axis is used.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using Sirenix.OdinInspector;
using UnityEngine;

[RequireComponent(typeof(PlayerMover))]
public class PlayerInput : MonoBehaviour
{
    /// <summary>
    /// Main script managing wall-positioned player movement.
    /// </summary>
    private PlayerMover mover;

    private void Awake()
    {
        mover = GetComponent<PlayerMover>();
    }

    private void Update()
    {
        float inputX = hInput.GetAxis("Horizontal");
        float inputY = hInput.GetAxis("Vertical");

        if (inputX != 0f || inputY != 0f) {
            // On a tie the vertical axis wins: inputX -0.7 and inputY 0.7 give Up.
            bool useX = (Mathf.Abs(inputX) > Mathf.Abs(inputY));
            if (useX) {
                if (inputX > 0f) {
                    mover.InputDirection(Direction.Right);
                } else {
                    mover.InputDirection(Direction.Left);
                }
            } else {
                if (inputY > 0f) {
                    mover.InputDirection(Direction.Up);
                } else {
                    mover.InputDirection(Direction.Down);
                }
            }
        } else {
            // Sending None each idle frame clears PlayerMover's waitingForIdleInput, so after
            // landing the stick must be released before the next move.
            mover.InputDirection(Direction.None);
        }
    }
}
