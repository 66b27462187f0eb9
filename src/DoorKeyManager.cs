/*
 * Tracks key states in a static dictionary keyed by key ID and fires per-key callbacks when a
 * key's state flips. Listeners register with AddKeyEvent, which creates the entry on first use, so
 * SetKey and HasKey only work on IDs that something has registered. The dictionary is created in
 * Awake and cleared in OnDestroy, so a DoorKeyManager must have awakened before any static method
 * runs.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using System;

public class DoorKeyManager : MonoBehaviour {

    #region INSTANCE

    private static DoorKeyManager _singleton;
	/// <summary>
	/// Finds a DoorKeyManager in the scene on first access, or creates one on a new GameObject; the
	/// static methods use keys directly and never go through this.
	/// </summary>
	public static DoorKeyManager Instance{
		get{
			//if not assigned,
			if(_singleton == null){
				 
				//search for one
				_singleton = FindObjectOfType<DoorKeyManager>();

				//if still null, create a new instance.
				if(_singleton == null){
					GameObject newInstance = new GameObject("DoorKeyManager Singleton");
					_singleton = newInstance.AddComponent<DoorKeyManager>();
				}
			}

			return _singleton;
		}
	}

	#endregion

	[Serializable]
	[ShowInInspector]
	public class KeyEntry{
		[ShowInInspector]
		public bool hasKey;

		[ShowInInspector]
		public Action onAquireKey;
		[ShowInInspector]
		public Action onLoseKey;

		/// <summary>
		/// Starts with no key and empty callbacks, so invoking them before any listener is added
		/// does nothing.
		/// </summary>
		public KeyEntry(int keyID){
			ID = keyID;
			hasKey = false;
			onAquireKey = ()=>{ };
			onLoseKey = ()=>{ };
		}

		public int ID { get; private set; }

		public void SetKey(bool state){
			hasKey = state;
		}

		#region ADD/SUBTRACT
		public void AddAquiredKeyAction(Action action){
			onAquireKey += action;
		}

		public void AddLostKeyAction(Action action){
			onLoseKey += action;
		}
		#endregion
	}

	/// <summary>
	/// Shared by all instances, and null until a manager's Awake runs.
	/// </summary>
	public static Dictionary<int, KeyEntry> keys;

    private void Awake() {
        // Keeps an existing dictionary, so a second manager waking up does not wipe earlier
        // registrations.
        if (keys == null) {
            keys = new Dictionary<int, KeyEntry>();
        }
    }

    private void OnDestroy() {
        // Drops all entries and listeners, so the next manager's Awake starts with an empty
        // dictionary.
        keys = null;
    }

    #region GET/SET
    public static void SetKey(int keyID, bool hasKey){

		// Unknown IDs only log a warning; SetKey never creates an entry.
		if(keys.ContainsKey(keyID)){
			// Setting the state a key already has fires nothing, e.g. acquiring a key that is
			// already held.
			if(keys[keyID].hasKey != hasKey){

				//invoke delegates
				if(hasKey){
					// Callbacks run before the new state is stored, so HasKey called inside one
					// still returns the previous value.
					if(keys[keyID].onAquireKey != null)
						keys[keyID].onAquireKey.Invoke();
				} else {
					if(keys[keyID].onLoseKey != null)
						keys[keyID].onLoseKey.Invoke();
				}
				
				//then set the key state
				keys[keyID].SetKey(hasKey);
			}
			
		} else {
			Debug.LogWarning(string.Format("No key with id:{0} exists.", keyID));
		}
	}

	public static bool HasKey(int keyID){
		if(keys.ContainsKey(keyID)){
			return keys[keyID].hasKey;
		}

		// Unregistered IDs read as not held.
		return false;
	}
	#endregion

	/// <summary>
	/// onLost may be null, because adding null to a delegate leaves it unchanged.
	/// </summary>
	public static void AddKeyEvent(int keyID, Action onAquired, Action onLost = null){
		if(!keys.ContainsKey(keyID)){
			//if the key doesn't exist, add it
			KeyEntry key = new KeyEntry(keyID);
			key.onAquireKey += onAquired;
			key.onLoseKey += onLost;
			keys.Add(keyID, key);
		} else {
			//if the key does already exist, modify it
			keys[keyID].AddAquiredKeyAction(onAquired);
			keys[keyID].AddLostKeyAction(onLost);
		}
	}

}
