using UnityEngine;

public class DoorKeyPickup : PickupTile {

	public int keyID;
	/// <summary>
	/// This is set only by this pickup, so SaveState can tell a key collected here from one granted
	/// elsewhere.
	/// </summary>
	private bool pickedUp;

	private bool save_unlocked;

	public override void OnPickup()
	{
		Player.Instance.audio.PlayKeyCollected();
		DoorKeyManager.SetKey(keyID, true);
		pickedUp = true;
	}

    public override void SaveState() {
        base.SaveState();

        //check if the level has the key, and that we also picked it up
        //if we didn't pick it up, it won't save. We need to return this back to false.
        //this will prevent keys that deliver onGainedAction events from firing when they shouldn't be.
        if (DoorKeyManager.HasKey(keyID) && pickedUp) {
            save_unlocked = true;
        }
    }

    public override void LoadState() {
        base.LoadState();
        
        //see comments on SaveState to understand what this is doing
        if (DoorKeyManager.HasKey(keyID) && !save_unlocked) {
            // This writes the field directly and skips SetKey. The lost-key handlers therefore do
            // not fire during a reload.
            DoorKeyManager.keys[keyID].hasKey = false;
        }

        // This resets on every load, so only a fresh pickup counts toward the next save.
        pickedUp = false;
    }

}
