using UnityEngine;

/// <summary>
/// The settings in effect, read from the configuration file under the key names that the settings
/// sliders and toggles save.
/// </summary>
public static class SettingsManager
{
    public const string KEY_VOLUME_MASTER = "VolumeMaster";
    public const string KEY_VOLUME_MUSIC = "VolumeMusic";
    public const string KEY_VOLUME_EFFECTS = "VolumeEffects";
    public const string KEY_VIGNETTE = "UseVignette";

    private static float _volumeMaster = 1f;

    /// <summary>
    /// Also sets the listener's volume, so every sound follows it.
    /// </summary>
    public static float VolumeMaster {
        get {
            return _volumeMaster;
        }
        set {
            _volumeMaster = value;
            AudioListener.volume = value;
        }
    }

    public static float VolumeMusic { get; set; } = 1f;

    public static float VolumeEffects { get; set; } = 1f;

    public static bool UseVignette { get; set; } = true;

    public static void ReadSettingsFromFile()
    {
        IniFile config = new IniFile(SaveManager.Instance.configFileName);
        VolumeMaster = config.GetFloat(KEY_VOLUME_MASTER, VolumeMaster);
        VolumeMusic = config.GetFloat(KEY_VOLUME_MUSIC, VolumeMusic);
        VolumeEffects = config.GetFloat(KEY_VOLUME_EFFECTS, VolumeEffects);
        UseVignette = config.GetBool(KEY_VIGNETTE, UseVignette);
    }
}
