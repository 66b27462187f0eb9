/*
 * Holds the list of secrets as a ScriptableObject asset loaded from Resources by name. Each
 * SecretContent pairs localized strings with plain fallbacks: the getters return the localized
 * text, or the fallback when that text is empty. The inspector shows a fallback field only while
 * its localized string is empty. A secret's index in the list is its ID, and SecretManager sizes
 * its unlock flags by Count.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(menuName = "Secret Definitions")]
public class SecretDefinitions : ScriptableObject {

	#region INSTANCE
	public const string ASSET_LOCATION = "DashProject Secrets";

	private static SecretDefinitions _singleton;
	/// <summary>
	/// Loads on first access; if the asset is missing it logs an error and returns null, and the
	/// load is tried again on the next access.
	/// </summary>
	public static SecretDefinitions Instance{
		get{
			if(_singleton == null){			 
				//reference Resources
				_singleton = Resources.Load<SecretDefinitions>(ASSET_LOCATION);
				
				if(_singleton == null){
					Debug.LogError("<b>Secret Definitions not found</b> at: %Resources%/"+ASSET_LOCATION);
				}
			}
			return _singleton;
		}
	}
	#endregion

	/// <summary>
	/// Label shown on the button of every locked secret, whatever the secret is.
	/// </summary>
	public I2.Loc.LocalizedString lockedSecretButtonText;

	[BoxGroup("defaultContent")]
	[LabelWidth(120)]
    [Tooltip("What is displayed when no secret is selected.")]
    public I2.Loc.LocalizedString defaultContent;

    [BoxGroup("defaultContent")]
    [Multiline]
    [ShowIf("_showFallback")]
    [LabelWidth(120)]
    [Tooltip("What is displayed when no secret is selected.")]
    public string defaultFallback;
    /// <summary>
    /// Odin ShowIf condition that shows defaultFallback only while defaultContent yields empty
    /// text.
    /// </summary>
    private bool _showFallback() { return string.IsNullOrEmpty(defaultContent.ToString()); }

    /// <summary>
    /// Returns the localized text, or defaultFallback when that text is null or empty.
    /// </summary>
    public string GetDefaultPanelText() {
        string res = defaultContent.ToString();

        if (string.IsNullOrEmpty(res))
            res = defaultFallback;

        return res;
    }

    [ListDrawerSettings(ShowIndexLabels = true)][Space]
	public List<SecretContent> secrets = new List<SecretContent>();
	
	#region ACCESSOR
	/// <summary>
	/// The index equals the secret ID; out-of-range indexes throw as the List does.
	/// </summary>
	public SecretContent this[int i] {
		get { return secrets[i]; }
		set { secrets[i] = value; }
	}

    public int Count {
		get{
			return secrets.Count;
		}
	}
	#endregion

}

/// <summary>
/// One secret's display data; each text has a localized value and a fallback that is used when that
/// value is empty.
/// </summary>
[System.Serializable] 
public class SecretContent {

    [BoxGroup("content")]
    [LabelWidth(180)]
    public I2.Loc.LocalizedString localizedButtonName;

    [BoxGroup("content")]
    [ShowIf("_showFallbackName")]
    [LabelWidth(180)]
    public string fallbackButtonName;

    private bool _showFallbackName() { return string.IsNullOrEmpty(localizedButtonName.ToString()); }

    [Space, BoxGroup("content")]
	[PreviewField]
	[LabelWidth(120)]
	public Sprite sprite;

	[BoxGroup("content")]
	[LabelWidth(120)]
	public I2.Loc.LocalizedString localizedTextMajor;

    [BoxGroup("content")]
    [Multiline]
    [ShowIf("_showFallbackMajor")]
    [LabelWidth(120)]
    public string fallbackTextMajor;

    private bool _showFallbackMajor() { return string.IsNullOrEmpty(localizedTextMajor.ToString()); }

    [BoxGroup("content")]
    [LabelWidth(120)]
    public I2.Loc.LocalizedString localizedTextMinor;

    [BoxGroup("content")]
    [Multiline]
    [ShowIf("_showFallbackMinor")]
    [LabelWidth(120)]
    public string fallbackTextMinor;

    private bool _showFallbackMinor() { return string.IsNullOrEmpty(localizedTextMinor.ToString()); }

    [BoxGroup("content")]
    [Tooltip("The scene build index that contains this secret. Refer to a Level's SceneBuildIndex settings.")]
	public int containedSceneIndex = -1;

    /// <summary>
    /// Uses the same fallback rule as GetDefaultPanelText, for the secret's main text.
    /// </summary>
    public string GetTextMajor() {
        string res = localizedTextMajor.ToString();

        if (string.IsNullOrEmpty(res))
            res = fallbackTextMajor;

        return res;
    }

    public string GetTextMinor() {
        string res = localizedTextMinor.ToString();

        if (string.IsNullOrEmpty(res))
            res = fallbackTextMinor;

        return res;
    }

    /// <summary>
    /// Locked secrets show the shared lockedSecretButtonText from SecretDefinitions.Instance
    /// instead of their own name, so a locked button never shows the secret's name.
    /// </summary>
    public string GetButtonLabel(bool unlocked) {
        if(unlocked) {
            string buttonName = localizedButtonName.ToString();

            if (string.IsNullOrEmpty(buttonName))
                buttonName = fallbackButtonName;

            return buttonName;
        } else {
            return SecretDefinitions.Instance.lockedSecretButtonText.ToString();
        }
    }
}
