/*
 * Builds one entry button per secret definition and switches the display between a default text
 * panel and the chosen secret's sprite and texts. Each button calls back into SetTab through
 * OnButtonPressed. _shownTab tracks what is on screen, with -1 meaning the default panel. Update
 * lets Cancel, Submit or Jump input skip any unfinished typewriter animation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TMPro;
using RedBlueGames.Tools.TextTyper;

using Sirenix.OdinInspector;


public class SecretsMenuUI : MonoBehaviour
{
	[Required, AssetsOnly]
	public GameObject entryButtonPrefab;
	[Required, SceneObjectsOnly]
	public RectTransform buttonContainer;

	[Required]
	public TextTyperTMPro defaultDisplayTextTyper;

	[Required]
	public GameObject secretDisplayPanel;
	[Required]
	public Image secretSpriteContent;
	[Required]
	public TextMeshProUGUI majorText;
	[Required]
	public TextTyperTMPro minorTextTyper;

	
	List<SecretEntryButtonUI> buttons;

	/// <summary>
	/// Starts at int.MaxValue, which matches no button ID, until SetDefaultPanel sets it to -1.
	/// </summary>
	int _shownTab = int.MaxValue;


	// ### MAIN CODE ###

	void Start()
	{
		// Check whether entry prefab is not null and contains a valid component...
		if (entryButtonPrefab == null || entryButtonPrefab.GetComponent<SecretEntryButtonUI>() == null) {
			Debug.LogError("SecretEntryButton prefab is null or does not have a SecretEntryButtonUI script attached.");
			return;
		}

		buttons = new List<SecretEntryButtonUI>();

		for (int i = 0; i < SecretDefinitions.Instance.Count; i++) {
			var instance = GameObject.Instantiate(entryButtonPrefab, buttonContainer, false);
			var script = instance.GetComponent<SecretEntryButtonUI>();

			// Unlock state is read twice: once to set the button's interactable state, and once so
			// the definition can pick its label from it.
			script.Initalize(this, i, SecretManager.HasKey(i),  SecretDefinitions.Instance.secrets[i].GetButtonLabel( SecretManager.HasKey(i) ));

			buttons.Add(script);
		}

		// Set default panel to active.
		SetDefaultPanel();
	}


	public void OnButtonPressed(int secretID) {
		SetTab(secretID);
	}



	public void SetTab(int secretID)
	{
		// Only do stuff if the tab isn't already being shown.
		if (secretID == _shownTab) return;

		// IDs past the defined secrets fall back to the default panel. A negative ID does so only
		// while a secret is showing, for example SetTab(-1) while _shownTab is 2.
		if (secretID >= SecretDefinitions.Instance.secrets.Count) {
			SetDefaultPanel();
			return;
		} else if (secretID < 0 && _shownTab >= 0) {
			SetDefaultPanel();
			return;
		} else if (secretID >= 0 && _shownTab < 0) {
			// Moving from the default panel to a secret clears the default text before showing the
			// secret panel.
			defaultDisplayTextTyper.TypeText(string.Empty, -1f);
			secretDisplayPanel.SetActive(true);
		}

		// Display sprite content.
		secretSpriteContent.sprite = SecretDefinitions.Instance[secretID].sprite;
		// Display major text.
		majorText.text = SecretDefinitions.Instance[secretID].GetTextMajor();
		// Display minor text.
		minorTextTyper.TypeText( SecretDefinitions.Instance[secretID].GetTextMinor(), -1f);

		_shownTab = secretID;
	}

	private void SetDefaultPanel()
	{
		secretDisplayPanel.SetActive(false);

		defaultDisplayTextTyper.TypeText( SecretDefinitions.Instance.GetDefaultPanelText(), -1f);
		
		_shownTab = -1;
	}

	void Update()
	{
		// Skip any active typewriter animations.
		if (hInput.GetButtonUp("Cancel") || hInput.GetButtonUp("Submit") || hInput.GetButtonUp("Jump")) {
			if (minorTextTyper.IsPrinting)
				minorTextTyper.Skip();

			if (defaultDisplayTextTyper.IsPrinting)
				defaultDisplayTextTyper.Skip();
		}
	}
}
