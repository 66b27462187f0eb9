/*
 * Passes each given float straight to the matching master, music or effects volume in
 * SettingsManager.
 */
using UnityEngine;

public class SetVolume : MonoBehaviour
{
	public void MasterVolume(float vol)
	{
		SettingsManager.VolumeMaster = vol;
	}

	public void MusicVolume(float vol)
	{
		SettingsManager.VolumeMusic = vol;
	}

	public void EffectsVolume(float vol)
	{
		SettingsManager.VolumeEffects = vol;
	}
}
