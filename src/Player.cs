/*
 * Keeps the player's life and weapon counts and turns their changes into sound, animator flags and
 * death. Death hides the sprite, plays the death sound and switches to the game-over menu. It then
 * fades the camera out, restores the checkpoint state and fades back in. Teleports and respawns
 * share one camera fade, which holds the UI outside Gameplay so PlayerMover.CanMove stays false
 * until the fade-in ends. SaveState and LoadState copy the counters to and from private save
 * fields.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using Sirenix.OdinInspector;
using System.Collections;

[RequireComponent(typeof(PlayerMover))]
public class Player : MonoBehaviour, ICheckpointSaver
{
    private static Player _singleton;

    /// <summary>
    /// Gets and returns the single instance of the Player from anywhere.
    /// If no instance has been assigned yet, it is looked up within the scene.
    /// </summary>
    public static Player Instance
    {
        get {
            // If there is no assigned instance of this singleton, find one in the scene.
            if (_singleton == null) {
                _singleton = FindObjectOfType<Player>();
            }

            return _singleton;
        }
    }

    [HideInInspector]
    public PlayerAudio audio;
    [HideInInspector]
    public PlayerMover mover;
    [HideInInspector]
    public PlayerAnimator animator;
    [Required, AssetsOnly]
    public GameObject deathEffectPrefab;

    public int maxLife = 5;
    [ShowInInspector, ReadOnly]
    private int _life;
    public int maxWeapons = 2;
    [ShowInInspector, ReadOnly]
    private int _weapons;

    private int save_life;
    private int save_maxLife;
    private int save_weapons;
    private int save_maxWeapons;

    private void Awake()
    {
        // Cache references to the existing components of the player.
        audio = GetComponent<PlayerAudio>();
        mover = GetComponent<PlayerMover>();
        animator = GetComponent<PlayerAnimator>();
    }

    /// <summary>
    /// Start as a coroutine lets the level state be saved one frame later, after every object in
    /// the scene at load has run its own Start.
    /// </summary>
    private IEnumerator Start()
    {
        life = maxLife;
        weapons = 0;
        yield return null;
        CheckpointTile.SaveLevelState();
    }

    public int life
    {
        get {
            return _life;
        }
        set {
            // Clamped to 0..maxLife, so maxLife 5, life 2 and Damage(3) gives -1, stored as 0,
            // which calls OnPlayerDeath; any assignment leaving 0 calls it again.
            _life = Mathf.Clamp(value, 0, maxLife);
            if (_life <= 0) {
                OnPlayerDeath();
            }
        }
    }
    public void Damage(int amount)
    {
        life -= amount;
    }

    public int weapons
    {
        get {
            return _weapons;
        }
        set {
            // The comparison uses the raw value: weapons-- at 0 gives -1, which differs, is
            // clamped back to 0 and still refreshes the animator.
            if (value != _weapons) {
                _weapons = Mathf.Clamp(value, 0, maxWeapons);
                animator.SetWeaponCount(_weapons);
            }
        }
    }

    public bool hasWeapon
    {
        get {
            return weapons > 0;
        }
    }

    public void WeaponPickup()
    {
        audio.PlayWeaponCollected();
        weapons++;
    }

    public void WeaponAttack()
    {
        audio.PlayWeaponUsed();
        weapons--;
    }

    /// <summary>
    /// Spends one weapon and returns true when any are held; otherwise the player takes the damage
    /// and false is returned.
    /// </summary>
    public bool TryWeaponAttack(int damage)
    {
        if (hasWeapon) {
            WeaponAttack();
            return true;
        } else {
            Damage(damage);
            return false;
        }
    }

    public void OnPlayerDeath()
    {
        Instantiate(deathEffectPrefab, transform.position, Quaternion.identity);
        animator.HideSprite(true);
        audio.PlayDeath();
        UIManager.Instance.State = MenuState.GameOver;
        // HideSprite(true) also turns off responder checks in PlayerMover until RespawnInstant
        // shows the sprite again.
        Respawn();
    }

    public void Teleport(Vector3 toPosition, Direction moveDirection = Direction.None, bool doFade = false)
    {
        // With a fade, the move runs while the screen is dark and the camera snap happens inside
        // CameraFadeOut's callback; without it, the camera is snapped here.
        if (doFade) {
            CameraFadeOut(() => {
                mover.Teleport(toPosition, moveDirection);
            });
        } else {
            mover.Teleport(toPosition, moveDirection);
            ProCamera2D.Instance.MoveCameraInstantlyToPosition(new Vector2(transform.position.x, transform.position.y));
        }
    }

    public void Respawn()
    {
        CameraFadeOut(RespawnInstant);
    }

    public void RespawnInstant()
    {
        animator.HideSprite(false);

        // Level state is restored before the reposition, so the checkpoint or start position is
        // applied to the reloaded state.
        CheckpointTile.LoadLevelState();

        if (LevelManager.hasCheckpoint) {
            LevelManager.LoadCheckpoint();
        } else {
            mover.TeleportToStart();
        }

        UIManager.Instance.State = MenuState.Gameplay;
    }

    private void CameraFadeOut(System.Action onMidTransition)
    {
        // Leaving Gameplay makes PlayerMover ignore input and pause movement for the whole
        // transition, and the event system is disabled so menus cannot be used.
        UIManager.Instance.State = MenuState.MainMenu;
        UIManager.Instance.eventSystem.enabled = false;
        ProCamera2DTransitionsFX.Instance.TransitionExit();
        ProCamera2DTransitionsFX.Instance.OnTransitionExitEnded += delegate () {
            // Assigning null drops every handler, including this one, so the callback fires once
            // per transition.
            ProCamera2DTransitionsFX.Instance.OnTransitionExitEnded = null;
            if (onMidTransition != null) {
                onMidTransition();
            }
            ProCamera2D.Instance.MoveCameraInstantlyToPosition(new Vector2(transform.position.x, transform.position.y));
            UIManager.Instance.State = MenuState.MainMenu;
            CameraFadeIn();
        };
    }

    private void CameraFadeIn()
    {
        ProCamera2DTransitionsFX.Instance.TransitionEnter();
        ProCamera2DTransitionsFX.Instance.OnTransitionEnterEnded += delegate () {
            ProCamera2DTransitionsFX.Instance.OnTransitionEnterEnded = null;
            UIManager.Instance.eventSystem.enabled = true;
            UIManager.Instance.State = MenuState.Gameplay;
        };
    }

    void ICheckpointSaver.SaveState()
    {
        save_maxLife = maxLife;
        save_life = life;
        save_maxWeapons = maxWeapons;
        save_weapons = weapons;
    }

    void ICheckpointSaver.LoadState()
    {
        // Max values are restored before the current ones because the life and weapons setters
        // clamp against them; a saved life of 0 calls OnPlayerDeath again.
        maxLife = save_maxLife;
        life = save_life;
        maxWeapons = save_maxWeapons;
        weapons = save_weapons;
    }
}
