using System.Collections;
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Moves the player in straight dashes from wall to wall on a half-unit cell grid and notifies tile
/// responders.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class PlayerMover : MonoBehaviour
{
    public System.Action<Direction, Direction> onMovementStarted = (floorDirection, moveDirection) => { };

    public System.Action<Direction> onMovementFinished = (floorDirection) => { };

    /// <summary>
    /// Determines whether any responders will be checked about.
    /// Usually this will be off if the player wants to disappear from the level - such as upon dying, teleporting, or victorying.
    /// </summary>
    /// <value><c>true</c> if this instance is checking responders; otherwise, <c>false</c>.</value>
    public bool isCheckingResponders = true;

    /// <summary>
    /// The movement speed of the player.
    /// This does not reflect the player's speed directly, as speedCurve affects the distance given over time.
    /// </summary>
    public float speed = 0.2f;
    /// <summary>
    /// The lowest moveSpeed value the player can move at per movement.
    /// If the player's moveSpeed reaches this point, any lower will be treated as equal.
    /// So a minSpeedStep of 0.005 means that if the player's moveSpeed is equal to or lower than 0.005, 0.005 will be used.
    /// </summary>
    [Range(0.001f, 0.1f)]
    public float minSpeedStep = 0.005f;
    /// <summary>
    /// Used as a multiplier for moveSpeed before adding to the player's progress.
    /// The key axis is how far along the player's progress is to their destination.
    /// </summary>
    /// <remarks>Flat curve with a multiplier of 1 is a linear relation to time.</remarks>
    public AnimationCurve speedCurve = new AnimationCurve();

    /// <summary>
    /// When impacting a surface, how long do the player's inputs get ignored for?
    /// </summary>
    [Tooltip("How long the player's inputs will be ignored for after impacting a surface")]
    public float impactInputBreakDuration = 0.2f;
    /// <summary>
    /// Counts down after a landing; input is ignored until it reaches zero.
    /// </summary>
    private float impactTimer;

    /// <summary>
    /// Colliders that are ignored by the player's raycasts and overlap checks.
    /// </summary>
    public List<Collider2D> raycastIgnored;

    private float movingDistance;
    /// <summary>
    /// Stores the player's progress along the current movement that is occurring.
    /// 0 progress is at the beginning of their movement, where 1 means the player is in a new position.
    /// If this value is 1 or higher, the player is idle.
    /// </summary>
    private float movingProgress;
    /// <summary>
    /// Stores the x/y starting position of the player's movement
    /// </summary>
    private Vector3 movingFrom;
    /// <summary>
    /// Stores the x/y ending position of the player's movement
    /// </summary>
    private Vector3 movingTo;
    /// <summary>
    /// The x/y of which the player started in the level with.
    /// </summary>
    private Vector3 startPosition;
    /// <summary>
    /// The x/y of which the player was in a frame prior.
    /// </summary>
    private Vector3 previousPosition;

    /// <summary>
    /// When set, input is ignored until a None direction arrives, so a held key does not start a
    /// new dash.
    /// </summary>
    private bool waitingForIdleInput;

    /// <summary>
    /// A container that contains any PlayerResponders that the player is currently inside of.
    /// A PlayerResponder with a bool of true means that the player ran a Stay() function this frame, false means they didn't.
    /// The purpose of this dictionary of PlayerResponders with the bool is that it can be cleaned up in an LateUpdate(); function by calling OnPlayerExit() on the responders that return false (didn't run a Stay() function that frame).
    /// </summary>
    [ShowInInspector]
    public Dictionary<PlayerResponder, bool> playerResponders = new Dictionary<PlayerResponder, bool>();

    /// <summary>
    /// Gets the direction that the player is going towards while moving, or None if the player isn't moving.
    /// </summary>
    [ShowInInspector, ReadOnly]
    public Direction MovingDirection { get; private set; }

    /// <summary>
    /// Gets the direction that the player is "standing" at - the wall parallel to the player's feet.
    /// For example, if this returns Direction.Left, the player's feet are on a wall facing right, and the player is facing in the left direction.
    /// </summary>
    [ShowInInspector, ReadOnly]
    public Direction FloorDirection { get; private set; }

    public bool isMoving
    {
        get {
            return (movingProgress < 1f);
        }
    }

    /// <summary>
    /// Movement pauses while time is stopped or any menu state other than Gameplay is active.
    /// </summary>
    public bool CanMove
    {
        get {
            return (Time.timeScale > 0f && UIManager.Instance.State == MenuState.Gameplay);
        }
    }

    private new BoxCollider2D collider;

    private void Start()
    {
        movingProgress = 1f;
        movingFrom = transform.position;
        movingTo = transform.position;
        startPosition = transform.position;
        collider = GetComponent<BoxCollider2D>();
        // The player's own collider is always ignored so raycasts and overlaps never hit it.
        if (!raycastIgnored.Contains(collider)) {
            raycastIgnored.Add(collider);
        }


        // The starting wall is picked at once so the first dash knows its floor.
        FloorDirection = AttachToWall();
        StartCoroutine(MoveCoroutine());
    }

    private void Update()
    {
        if (Time.timeScale > 0f) {
            foreach (ImpactResponder impact in impactResponders) {
                impact.OnImpactStay();
            }
        }
    }

    private IEnumerator MoveCoroutine()
    {
        while (true) {
            if (CanMove && isMoving) {
                // The floor keeps the curve from stalling the player; a curve value of 0 still
                // advances at minSpeedStep.
                float curveSpeed = Mathf.Max(speedCurve.Evaluate(movingProgress), minSpeedStep);
                // Dividing by distance keeps the speed constant in units, e.g. speed 0.2 over 4
                // units moves 0.05 of the progress per unit of curve time.
                float movingChange = (speed / movingDistance) * (curveSpeed) * Time.deltaTime;

                movingProgress += movingChange;
                if (movingProgress >= 1f) {
                    transform.position = movingTo;
                    // Held just below 1 so isMoving stays true through the impact pause, blocking
                    // new input.
                    movingProgress = 0.999999f;
                    FloorDirection = MovingDirection;

                    if (onMovementFinished != null) {
                        onMovementFinished(FloorDirection);
                    }
                    // Impact checks use the landing floor, set just before this line.
                    CheckImpactResponders();

                    MovingDirection = Direction.None;

                    impactTimer = impactInputBreakDuration;
                    waitingForIdleInput = true;
                    while (true) {
                        impactTimer -= Time.deltaTime;

                        // Coroutine waits out the input break frame by frame, then marks the
                        // player idle.
                        if (impactTimer > 0f) {
                            CheckPlayerResponders(new Vector2(transform.position.x, transform.position.y), collider.size);
                            yield return null;
                        } else {
                            movingProgress = 1f;
                            break;
                        }
                    }
                } else {
                    Vector3 progressPosition = Vector3.Lerp(movingFrom, movingTo, movingProgress);

                    bool isVertical = (this.MovingDirection == Direction.Up || this.MovingDirection == Direction.Down);

                    // Check for player responders in large jumps - if the player skips part of the collider's range due to too high speed.
                    float distance = Vector3.Distance(previousPosition, progressPosition) - (isVertical ? collider.size.y : collider.size.x);
                    // Only gaps over a quarter of the collider get an extra check, e.g. size 1
                    // needs more than 0.25 skipped.
                    if (distance > (isVertical ? collider.size.y : collider.size.x) / 4f) {
                        Vector3 betweenOut = Vector3.Lerp(previousPosition, progressPosition, 0.5f);
                        // The extra box spans the skipped stretch between the two positions so
                        // tiles inside it still fire.
                        Vector2 betweenSize = isVertical ? new Vector2(collider.size.x, distance) : new Vector2(distance, collider.size.y);
                        CheckPlayerResponders(new Vector2(betweenOut.x, betweenOut.y), betweenSize);
                    }

                    transform.position = progressPosition;
                }
            }

            // Runs every frame, moving or not, so responders get Enter and Stay calls.
            CheckPlayerResponders(new Vector2(transform.position.x, transform.position.y), collider.size);
            yield return null;
        }
    }

    /// <summary>
    /// Requests the next movement direction for the player.
    /// The player will continue to move in this direction forever until a wall is hit.
    /// If the player is already moving - this input is ignored.
    /// </summary>
    /// <param name="dir">Direction requested.</param>
    public void InputDirection(Direction dir)
    {
        if (UIManager.Instance.State != MenuState.Gameplay) {
            return;
        }
        // After a forced wait, input stays blocked until the stick or keys are released.
        if (waitingForIdleInput) {
            if (dir == Direction.None) {
                waitingForIdleInput = false;
            }
            return;
        }

        if (!isMoving && dir != Direction.None && CanMove) {
            Move(dir);
        }
    }

    private void Move(Direction dir)
    {
        // A wall in the adjacent cell means there is nowhere to dash, so nothing happens.
        if (!TestForWall(dir)) {
            Vector2 castDir = dir.Convert();
            movingFrom = transform.position;

            RaycastHit2D hit = FilterHits(Physics2D.RaycastAll(transform.position, castDir), raycastIgnored);
            if (hit.collider != null) {
                // Steps back half a cell from the hit, then snaps to the cell centre; a hit at x
                // 5.0 moving right gives 4.5.
                Vector2 moveTo = (-castDir * 0.5f) + hit.point;
                moveTo = new Vector2(Mathf.Floor(moveTo.x) + 0.5f, Mathf.Floor(moveTo.y) + 0.5f);
                movingTo = moveTo;
                movingProgress = 0f;

                movingDistance = Vector3.Distance(movingFrom, movingTo);

                // Old impact responders are told the player left before the list is replaced.
                foreach (ImpactResponder impact in impactResponders) {
                    impact.OnImpactLeave();
                }
                impactResponders = new List<ImpactResponder>();

                MovingDirection = dir;

                if (onMovementStarted != null) {
                    onMovementStarted(FloorDirection, MovingDirection);
                }

                // Cleared after the event so listeners still receive the floor the dash started
                // from.
                FloorDirection = Direction.None;
            }
        }
    }

    /// <summary>
    /// Determines whether there is a solid wall directly next to the player in the given direction.
    /// </summary>
    private bool TestForWall(Direction dir)
    {
        // Checks one unit ahead, which reaches only the adjacent cell.
        return FilterHits(Physics2D.RaycastAll(transform.position, dir.Convert(), 1f), raycastIgnored).collider != null;
    }

    private static RaycastHit2D FilterHits(RaycastHit2D[] hits, List<Collider2D> ignored)
    {
        foreach (RaycastHit2D h in hits) {
            // Triggers and ignored colliders are skipped; the first remaining hit is returned, in
            // the order RaycastAll gives.
            if (ignored.Contains(h.collider) || h.collider.isTrigger) {
                continue;
            }
            return h;
        }
        // Default hit has a null collider, which callers treat as no wall.
        return new RaycastHit2D();
    }

    /// <summary>
    /// Checks for collider at the given position and custom size, ignoring raycastIgnored colliders automatically.
    /// Any PlayerResponder found during this operation will have their functions called automatically and placed/maintained within the dict.
    /// If something that is not a PlayerResponder is found with this method, it is effectively ignored by default.
    /// </summary>
    /// <param name="position">Position.</param>
    /// <param name="size">Size.</param>
    private void CheckPlayerResponders(Vector2 position, Vector2 size)
    {
        if (!isCheckingResponders) {
            return;
        }

        Collider2D[] cols = Physics2D.OverlapBoxAll(position, size, 0f);
        foreach (Collider2D col in cols) {
            if (raycastIgnored.Contains(col)) {
                continue;
            }
            PlayerResponder res = col.gameObject.GetComponent<PlayerResponder>();
            if (res != null) {
                // A responder already in the dictionary gets Stay; a new one gets Enter once.
                if (playerResponders.ContainsKey(res)) {
                    res.OnPlayerStay();
                    playerResponders[res] = true;
                } else {
                    res.OnPlayerEnter();
                    playerResponders.Add(res, true);
                }
            }
        }
    }

    private List<TeleporterTile> CheckForTeleporter()
    {
        List<TeleporterTile> teles = new List<TeleporterTile>();
        Collider2D[] cols = Physics2D.OverlapBoxAll(new Vector2(transform.position.x, transform.position.y), collider.size, 0f);
        foreach (Collider2D col in cols) {
            if (raycastIgnored.Contains(col)) {
                continue;
            }
            PlayerResponder res = col.gameObject.GetComponent<PlayerResponder>();
            if (res != null) {
                if (res is TeleporterTile) {
                    teles.Add(res as TeleporterTile);
                }
            }
        }
        return teles;
    }

    /// <summary>
    /// Clears responders the player is no longer over: those missing from the overlap get Exit, and
    /// the flags are reset to false for the next frame.
    /// </summary>
    private void LateUpdate()
    {
        if (Time.timeScale > 0f) {
            List<PlayerResponder> toBeChecked = new List<PlayerResponder>();
            Collider2D[] cols = Physics2D.OverlapBoxAll(new Vector2(transform.position.x, transform.position.y), collider.size, 0f);
            foreach (Collider2D col in cols) {
                PlayerResponder res = col.GetComponent<PlayerResponder>();
                if (res != null) {
                    toBeChecked.Add(res);
                }
            }
            Dictionary<PlayerResponder, bool> newDict = new Dictionary<PlayerResponder, bool>();
            foreach (KeyValuePair<PlayerResponder, bool> pair in playerResponders) {
                if (toBeChecked.Contains(pair.Key)) {
                    // Responders still overlapped but not reached by a check this frame still get
                    // Stay.
                    if (!pair.Value) {
                        pair.Key.OnPlayerStay();
                    }
                    newDict.Add(pair.Key, false);
                } else {
                    pair.Key.OnPlayerExit();
                }
            }
            playerResponders = new Dictionary<PlayerResponder, bool>(newDict);
            // Saved here so the next frame's skip check measures from this frame's final position.
            previousPosition = transform.position;
        }
    }

    /// <summary>
    /// Returns a list copy of the current player responders.
    /// </summary>
    public List<PlayerResponder> GetPlayerResponders()
    {
        List<PlayerResponder> ret = new List<PlayerResponder>();
        foreach (KeyValuePair<PlayerResponder, bool> pair in playerResponders) {
            ret.Add(pair.Key);
        }
        return ret;
    }

    /// <summary>
    /// A list of contacts that the player has made from OnImpact();
    /// Each new movement sets this to a fresh empty list.
    /// </summary>
    private List<ImpactResponder> impactResponders = new List<ImpactResponder>();

    private void CheckImpactResponders()
    {
        // Unlike Move, triggers and ignored colliders are included, so trigger tiles can react to
        // impacts.
        RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, MovingDirection.Convert(), 1f);
        foreach (RaycastHit2D h in hits) {
            ImpactResponder[] impacts = h.collider.GetComponents<ImpactResponder>();
            if (impacts != null && impacts.Length > 0) {
                foreach (ImpactResponder impact in impacts) {
                    if (impact.AllowEffects(FloorDirection)) {
                        impact.OnImpact(FloorDirection);
                        impactResponders.Add(impact);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns a list copy of the current impact responders.
    /// </summary>
    public List<ImpactResponder> GetImpactResponders()
    {
        return new List<ImpactResponder>(impactResponders);
    }

    /// <summary>
    /// Teleports the player to the original starting position (where the player was at start of the level).
    /// </summary>
    public void TeleportToStart()
    {
        Teleport(startPosition, Direction.None);
    }

    /// <summary>
    /// Teleports the player to the given position.
    /// Designed for usage by PlayerResponder.
    /// </summary>
    /// <remarks>You must store player movement information manually during certain teleport conditions (such as TeleportPad.Fixed).</remarks>
    /// <param name="moveDirection">When attempting to teleport to the left, top etc. sides of a responder object (such as a TeleportPad), the player may try and attach only to that side, causing immobility.</param>
    public void Teleport(Vector3 position, Direction moveDirection = Direction.None)
    {
        // Hides the trail briefly so no streak is drawn across the jump.
        Player.Instance.animator.DisableTrail(0.1f);

        transform.position = position;
        // A teleport mid-dash either lands the player at once or, with a direction, starts a new
        // dash from the new position.
        if (isMoving) {
            if (moveDirection == Direction.None) {
                Direction floorDir = AttachToWall();

                if (onMovementFinished != null) {
                    // Listeners see a landing so animation and sound finish the interrupted dash.
                    onMovementFinished(floorDir);
                }

                movingProgress = 1f;
                movingDistance = 0f;
                movingFrom = position;
                movingTo = position;

                MovingDirection = Direction.None;
                FloorDirection = floorDir;
                CheckPlayerResponders(new Vector2(transform.position.x, transform.position.y), collider.size);
            } else {
                movingProgress = 0f;
                movingDistance = 0f;
                movingFrom = position;
                movingTo = position;

                MovingDirection = moveDirection;
                // Move raycasts from the new position; if a wall is adjacent, Move does nothing
                // and the player is left mid-dash state with no distance.
                Move(moveDirection);
            }
        } else {
            movingProgress = 1f;
            movingDistance = 0f;
            movingFrom = position;
            movingTo = position;

            MovingDirection = Direction.None;
            FloorDirection = AttachToWall();
        }

        // Deactivate close teleporters.
        List<TeleporterTile> closeTeleporters = CheckForTeleporter();
        foreach (TeleporterTile tele in closeTeleporters) {
            // Teleporters that fire on contact are disabled until the player leaves, so arriving
            // on one does not send the player straight back.
            if (!tele.requireUse) {
                tele.DeactivateUntilPlayerLeave();
            }
        }
    }

    private Direction AttachToWall()
    {
        // The order only matters for the index used by the random pick below.
        List<Direction> dirs = new List<Direction>() { Direction.Left, Direction.Down, Direction.Right, Direction.Up };
        List<Direction> valid = new List<Direction>();
        for (int i = 0; i < dirs.Count; i++) {
            if (TestForWall(dirs[i])) {
                valid.Add(dirs[i]);
            }
        }

        if (valid.Count == 0) {
            Debug.LogWarning("No adjacent walls for player feet to orient to!", this);
            return Direction.None;
        } else if (valid.Count == 1) {
            Player.Instance.animator.Rotate(valid[0]);
            return (valid[0]);
        } else {
            // With several adjacent walls the floor is chosen at random, so corners can give a
            // different orientation each time.
            int rnd = Random.Range(0, valid.Count);
            Player.Instance.animator.Rotate(valid[rnd]);
            return (valid[rnd]);
        }
    }
}
