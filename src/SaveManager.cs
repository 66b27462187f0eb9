using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;


[Serializable]
public class IntEvent : UnityEvent<int> {}


[ExecuteInEditMode]
[Serializable]
public class SaveManager : MonoBehaviour
{
	#region PUBLIC_FIELDS
	[PropertyOrder(-13)]
	public string configFileName = "Options";

	[PropertyOrder(-11), ReadOnly]
	public IniFile iniConfigData;

	[Space]
	[PropertyOrder(-3)]
	public string saveFileName = "Save_Data";

	[PropertyOrder(-1), ReadOnly]
	public IniFile iniSaveData;
	#endregion

	#region STATIC_FIELDS
	// A string that points to the location for a prefab in the project's Resources folder.
	// Should either not be, or neither start nor end with, a forward slash.
	private static string PREFAB_LOCATION = "Managers/Save Manager";
	// The prefab object.
	private static GameObject PREFAB_OBJECT;
	
	// Singleton instance.
	private static SaveManager _singleton;
	#endregion


	#region PROPERTIES
	public static SaveManager Instance
	{
		get {
			if (_singleton == null) {
				// If there is no instance already created, first try to look for one through searching...
				_singleton = FindObjectOfType<SaveManager>();
				// ...if all else fails, create a new one...
				if (_singleton == null) {
					//...from the prefab.
					PREFAB_OBJECT = Resources.Load<GameObject>(PREFAB_LOCATION);

					// Resources.Load returns null if no prefab exists at PREFAB_LOCATION, and
					// Instantiate then throws, so the prefab must be present under Resources.
					var go = Instantiate(PREFAB_OBJECT);
					_singleton = go.GetComponent<SaveManager>();
					
					// In edit mode (ExecuteInEditMode) the instance is not marked
					// DontDestroyOnLoad, because that call is only valid while playing.
					if (_singleton != null && Application.isPlaying)
						DontDestroyOnLoad(go);
				}
			}
			return _singleton;
		}
	}
	#endregion


	#region PUBLIC_METHODS
	[PropertyOrder(-12), Button(ButtonSizes.Small)]
	public void DeleteConfigurationData()
	{
		iniConfigData.Clear();
		iniConfigData.Save(configFileName);
	}

	public void SaveConfigurationData()
	{
		iniConfigData.Save(configFileName);
		// Settings are re-read from the file just written, so the file must be saved before
		// SettingsManager reads it.
		SettingsManager.ReadSettingsFromFile();
	}

	public void SaveGame()
	{
		// PROGRESS is written before Secrets, and both are stored only by the single Save call
		// that follows.
		SaveLevelsData();

		iniSaveData.SetString(SecretManager.SAVEFILE_KEY, ConvertSecretProgression().ToString());

		iniSaveData.Save(saveFileName);
		
		Debug.Log("Game saved to file!");
	}
	#endregion


	#region CALCULATION_METHODS
	// Create a string key to condense level progression data with.
	private void SaveLevelsData()
	{
		StringBuilder keyBuilder = new StringBuilder();

		// Sort the levels by sceneBuildIndex before anything else.
		List<Completion> sortedLevels = new List<Completion>( Level.levels.OrderBy(lvl => lvl.sceneBuildIndex).Select(lvl => lvl.UserCompletion) );
		
		// Create a checksum so we can know if the checkpoint data has been tampered or corrupted.
		UInt16 checkSum = 0; // UInt16 used because the checksum will have a max value of 0xffff
		
		// Build the string.
		for (int i = 0; i < sortedLevels.Count; i++) {
			// Checksum only accepts primitives, so convert the enum to an ushort and add it.
			checkSum += (UInt16) sortedLevels[i];

			// Convert the enum to a char and append it.
			keyBuilder.Append(sortedLevels[i].ToChar());
		}

		// Convert the build to string and save. The ushort is also casted to a char before being converted to a string.
		iniSaveData.SetString( Level.SAVEFILE_KEY,  Convert.ToChar(checkSum) + keyBuilder.ToString() );

		// And thus the string key for saving is built:
		// a single character holding the checksum of all the added level characters, followed by...
		// ...a variable-long character string of just level characters, with each character representing its level in ascending order.
	}

	public int ConvertSecretProgression()
	{
		// Convert secret level progression to an integer that can be read later.
		var secrets = new bool[32];
		// A secret list shorter than 32 ends the copy at the first out-of-range index, leaving the
		// rest false; entries beyond 32 are ignored.
		for (int i = 0; i < secrets.Length; i++)
			try {
				secrets[i] = SecretManager.secrets[i];
			} catch(Exception) {
				break;
			}

		var secretBytes = new byte[4];

		int k = 0;
		for (int i = 0; i < 4; i++)
		{
			var byteBits = new bool[8];
			for (int j = 0; j < 8; j++)
			{
				byteBits[j] = secrets[k];
				k++;
			}
			// Reversing puts secret 8*i+j at bit j of byte i, e.g. secrets 0 and 9 set give bytes
			// 01 02 00 00.
			byteBits = byteBits.Reverse().ToArray();

			secretBytes[i] = BitsToByte(byteBits);
		}
		// BitConverter uses machine byte order; on little-endian, 01 02 00 00 reads as 0x0201 =
		// 513, so secret n is bit n and secret 31 makes the value negative.
		return BitConverter.ToInt32(secretBytes, 0);
	}

	private static byte BitsToByte(bool[] bits)
	{
		// Fewer than 8 bits is allowed and fills only the low bits; more would not fit in a byte.
		if (bits.Length > 8)
			throw new IndexOutOfRangeException();

		byte convert = 0;
		// Shift the stored bits to the left by one bit, and if the next bit is true (1), set the lowest bit.
		foreach (bool bit in bits)
		{
			convert = (byte)(convert << 1);
			if (bit)
				convert = (byte)(convert | 1);
		}
		return convert;
	}
	#endregion


	#region HELPER_METHODS
	// Rounds the value up to the nearest multiple of the SnapValue.
	static int CeilTo(int val, int snapValue)
	{
		snapValue = Mathf.Abs(snapValue);
		// A zero snap returns 0 instead of dividing by zero; e.g. CeilTo(7, -3) is 9.
		return snapValue == 0 ? 0 : snapValue * Mathf.CeilToInt((float)val / snapValue);
	}

	// Self explanatory, right? Used for debugging.
	static void LogByteBits(byte[] bytes)
	{
		var log =  new StringBuilder();
		for (int i = 0; i < bytes.Length; i++)
		{
			log.Append(Convert.ToString(bytes[i], 2).PadLeft(8, '0'));
			log.Append(' ');
		}
		Debug.Log(log.ToString());
	}
	#endregion


	#region LIFETIME
	void Awake()
	{
		// Outside play mode the save files are not opened, so iniConfigData and iniSaveData stay
		// as serialized until the game runs.
		if (!Application.isPlaying) return;

		// A second SaveManager loaded with a later scene destroys itself, so the first instance
		// keeps the open files.
		if (_singleton == null || _singleton == this) {
			_singleton = this;
			// Save files.
			iniConfigData = new IniFile(configFileName);
			iniSaveData = new IniFile(saveFileName);
			
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}
	#endregion
}
