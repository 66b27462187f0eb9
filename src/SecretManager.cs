/*
 * Keeps the unlock flag of each secret in a static list indexed by secret ID and sized to
 * SecretDefinitions.Count. The first manager to wake fills the list from a single integer in the
 * ini save data, one bit per secret. SetKey and HasKey range-check IDs with KeyExists, and SetKey
 * also asks AchievementManager to re-evaluate secret achievements.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using System;

public class SecretManager : MonoBehaviour {

	#region INSTANCE
	public const string SAVEFILE_KEY = "Secrets";

	/// <summary>
	/// Shared by all instances and null until a manager's Awake loads it; KeyExists needs it
	/// loaded.
	/// </summary>
	[ListDrawerSettings(ShowIndexLabels = true)]
	public static List<bool> secrets;

	private static SecretManager _singleton;
	public static SecretManager Instance{
		get{
			//if not assigned,
			if(_singleton == null){
				 
				//search for one
				_singleton = FindObjectOfType<SecretManager>();

				//if still null, create a new instance.
				if(_singleton == null){
					GameObject newInstance = new GameObject("SecretManager Singleton");
					_singleton = newInstance.AddComponent<SecretManager>();
				}
			}

			return _singleton;
		}
	}

	private void Awake() {

        // Loads only once; later managers reuse the list that is already loaded.
        if(secrets == null) {
            LoadSecrets();
		}
	}
	#endregion

    private static void LoadSecrets() {
        int secretBits = SaveManager.Instance.iniSaveData.GetInt(SecretManager.SAVEFILE_KEY, 0);

        // An absent or zero save starts every secret locked. A negative value has secret 31 set.
        if(secretBits == 0) {
            secrets = new List<bool>();

            for (int i = 0; i < SecretDefinitions.Instance.Count; i++) {
                secrets.Add(false);
            }

            return;
        }

        // BitConverter gives the int's four bytes in machine order, and BitArray numbers bits from
        // the lowest bit of the first byte, so on a little-endian machine flag i is bit i of the
        // integer. Example: a saved value of 5, binary 101, unlocks secrets 0 and 2.
        byte[] secretBytes = System.BitConverter.GetBytes(secretBits);
        BitArray secretSave = new BitArray(secretBytes);

        secrets = new List<bool>();
        
        // The integer holds 32 bits, so only IDs 0 to 31 have a bit to read.
        for (int i = 0; i < SecretDefinitions.Instance.Count; i++) {
            bool unlockSecret = secretSave.Get(i);
            secrets.Add(unlockSecret);
        }

    }

    [Button]
	public static void SetKey(int keyID, bool unlocked){

		if(KeyExists(keyID)){
			// Changes only the list in memory; nothing here writes the flags back to the save.
			secrets[keyID] = unlocked;

            AchievementManager.Instance.EvaluateSecretAcquired();
        } else {
			Debug.LogWarning(string.Format("No secret with id:{0} exists.", keyID));
		}
	}

	public static bool HasKey(int keyID){
		if(KeyExists(keyID)){
			return secrets[keyID];
		}

		return false;
	}

	public static bool KeyExists(int keyID) {
		return keyID >= 0 && keyID < secrets.Count;
	}

    /// <summary>
    /// Prints each byte as eight binary digits followed by a space, e.g. byte 5 gives 00000101.
    /// </summary>
    private static void LogByteBits(byte[] bytes) {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

        for(int i = 0; i < bytes.Length; i++) {
            stringBuilder.Append(System.Convert.ToString(bytes[i], 2).PadLeft(8, '0'));
            stringBuilder.Append(' ');
        }

        Debug.Log(stringBuilder.ToString());
    }
}
