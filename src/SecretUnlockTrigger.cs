/*
 * A pickup tile that unlocks secret secretID the first time the player collects it, tinting its
 * sprite as locked or unlocked. Start reads the secret's saved state, and OnPickup records a new
 * unlock through SecretManager and saves the game at once. Its checkpoint saves track pickedUp and
 * the trigger state instead of the destroyed state that PickupTile saves.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class SecretUnlockTrigger : PickupTile {

	public enum TriggerState {
		Locked,
		Unlocked
	}

	[MinValue(0)]
	public int secretID = 0;

	public Color secretLockedTint = Color.white;
	public Color secretUnlockedTint = Color.white;

	private bool hadSecretAtStart = false;
	private bool pickedUp;

	[ReadOnly][ShowInInspector]
	private TriggerState _triggerState;

	public TriggerState triggerState {
		get{ return _triggerState; }
		set{
			if(value == TriggerState.Locked)
				spr.color = secretLockedTint;
			else
				spr.color = secretUnlockedTint;

			_triggerState = value;
		}
	}

    private bool save_pickedUp;
    private TriggerState save_triggerState;

	protected override void Start()
	{
		// Repeats the PlayerResponder and PickupTile setup here instead of calling base.Start,
		// then reads the secret's state.
		triggerBounds = GetComponent<BoxCollider2D>();
		triggerBounds.isTrigger = true;

		spr = GetComponent<SpriteRenderer>();
		isDestroyed = false;

		if(SecretManager.KeyExists(secretID)){
			hadSecretAtStart = SecretManager.HasKey(secretID);
			pickedUp = hadSecretAtStart;
            // The save fields start equal to the live state, so a checkpoint load before any
            // SaveState restores the starting look.
            save_pickedUp = hadSecretAtStart;
			_triggerState = (hadSecretAtStart) ? TriggerState.Unlocked : TriggerState.Locked;
            save_triggerState = _triggerState;
			spr.color = (triggerState == TriggerState.Locked) ? secretLockedTint : secretUnlockedTint;

		} else {
			Debug.LogError(string.Format("Secret id [{0}] is assigned, but definition does not exist!", secretID), this);
			// Pauses the editor so the bad secretID gets noticed; the tile keeps its default
			// state.
			Debug.Break();
		}
	}

	public override void OnPickup()
    {
        // Runs on every pickup, including pickups of a secret that was already collected.
        CheckpointTile.LoadLevelState();

        if (!pickedUp)
		{
			Player.Instance.audio.PlayKeyCollected();
			triggerState = TriggerState.Unlocked;
			pickedUp = true;

			// Persists only a secret that was not held when the level started and whose state
			// differs from the last checkpoint save.
			if(hadSecretAtStart == false && save_triggerState != _triggerState){
				SecretManager.SetKey(secretID, true);
				SaveManager.Instance.SaveGame();
				Debug.Log("Player obtained secret "+secretID);	
			}		
		}
	}

    public override void SaveState() {
        save_pickedUp = pickedUp;
        save_triggerState = _triggerState;
    }

    public override void LoadState() {
        pickedUp = save_pickedUp;
        triggerState = save_triggerState;
    }
}
