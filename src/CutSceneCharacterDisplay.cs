/*
 * Shows one cutscene slot (sprite image, name plate and typed text) and applies the owning
 * CutScene's actions to it. The owner must call Initalize first, because DisplaySprite and Clear
 * read the owner's fallbackSprite. After that, ApplyAction routes each action to DisplayText,
 * DisplayName or DisplaySprite, or to a color fade coroutine. Skip raises a flag that a running
 * fade reads to jump to its end color. LateUpdate lowers that flag again, so it lasts only for the
 * frame in which Skip was called.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using RedBlueGames.Tools.TextTyper;
using TMPro;

public class CutSceneCharacterDisplay : MonoBehaviour {

	/// <summary>
	/// The renderer that handles the displaying of the character, usually a UI Image.
	/// </summary>
	[Required][SceneObjectsOnly]
	public Image renderer;

	/// <summary>
	/// The dialogBox UI elements that get hidden when the character is hidden.
	/// </summary>
	[Required][SceneObjectsOnly]
	public GameObject dialogBoxUI;

	/// <summary>
	/// TMPro UIs for character text and name.
	/// </summary>
	[Space(10)]
	[Required][SceneObjectsOnly]
	public GameObject printerPanel;
	[Required][SceneObjectsOnly]
	public TextTyperTMPro printer;

	[Space(10)]
	[Required][SceneObjectsOnly]
	public GameObject namePlatePanel;
	[Required][SceneObjectsOnly]
	public TextMeshProUGUI namePlate;

	/// <summary>
	/// Set by SetCharacter and cleared by Clear. DisplayText reads it so that any new line of text
	/// brings back this character's name plate.
	/// </summary>
	CutSceneCharacterData character;
	CutScene owner;
	float characterPrintRate;

	bool _skipAnimations;

	public bool IsPrinting{
		get { return printer.IsPrinting; }
	}

	public void Initalize(CutScene myOwner){
		owner = myOwner;
		// The rate is copied once, so later changes to the owner's rate do not reach this display.
		characterPrintRate = owner.characterPrintRate;
		Clear ();
	}

	public void ApplyAction(CutSceneAction action){
		if (action.task == ActionTask.SetText) {
			if (action.clearText) {
				DisplayText (null);
			} else if (string.IsNullOrEmpty (action.localizedText.ToString ())) {
				DisplayText (action.fallbackText);
			} else {
				DisplayText (action.localizedText.ToString ());
			}
		}else if(action.task == ActionTask.SetSprite){
			DisplaySprite (action.sprite);
		}else if (action.task == ActionTask.SetCharacter) {
			// The name is hidden first, so clearing the character (null) leaves no name plate
			// showing.
			DisplayName (null);
			character = action.characterData;

			if (action.characterData != null) {
				if (string.IsNullOrEmpty (action.characterData.localizedCharacterName.ToString ())) {
					DisplayName (action.characterData.fallbackCharacterName);
				} else {
					DisplayName (action.characterData.localizedCharacterName.ToString ());
				}
				if (action.replaceSprite) {
					DisplaySprite (action.characterData.characterDefaultSprite);
				}
			} else {
				DisplayName (null);
				DisplayText (null);
				// The sprite is only touched when replaceSprite is set; a null sprite here
				// resolves to the owner's fallback.
				if (action.replaceSprite) {
					DisplaySprite (null);
				}
			}
		}else if (action.task == ActionTask.ColorSprite) {
			// A fade still running would keep writing its own colors over this one.
			StopAllCoroutines ();
			// A zero duration skips the fade and shows the gradient's end color at once.
			if (action.gradientLerpDuration == 0) {
				renderer.color = action.colorGradient.Evaluate (1);
			} else {
				StartCoroutine (ColorGradient (action.gradientLerpDuration, action.colorGradient));
			}
		}else if (action.task == ActionTask.Reset) {
			Clear ();
		}
	}

	public void DisplayName(string text){
		if (string.IsNullOrEmpty (text)) {
			namePlatePanel.SetActive (false);
		} else {
			namePlatePanel.SetActive (true);
			namePlate.text = text;
		}
	}

	public void DisplayText(string text){
		// Empty text hides the name plate as well, even when a character is set.
		if (string.IsNullOrEmpty (text)) {
			printerPanel.SetActive (false);
			namePlatePanel.SetActive (false);
		} else {
			if (character != null) {
				namePlatePanel.SetActive (true);
				if (string.IsNullOrEmpty (character.localizedCharacterName.ToString ())) {
					DisplayName (character.fallbackCharacterName);
				} else {
					DisplayName (character.localizedCharacterName.ToString ());
				}
			}
			printerPanel.SetActive (true);
			printer.TypeText (text, characterPrintRate);
		}
	}

	public void DisplaySprite(Sprite sprite){
		if (sprite == null) {
			// Null falls back to the owner's sprite, so this needs owner set by Initalize.
			renderer.sprite = owner.fallbackSprite;
		} else {
			renderer.sprite = sprite;
		}
	}

	IEnumerator ColorGradient(float endTime, Gradient gradient){
		float t = 0;

		// The fade stops early when skipped. Example: endTime 2 with 0.5 s frames gives 0.25, 0.5,
		// 0.75 and 1.0. The final Evaluate(1) pins the exact end color whether the loop ends early
		// or overshoots.
		while (!_skipAnimations && t < endTime) {
			t += Time.deltaTime;
			renderer.color = gradient.Evaluate (t / endTime);
			yield return null;
		}

		renderer.color = gradient.Evaluate (1);
	}

	public void Skip(){
		// Fades are only cut short when the printer accepts the skip.
		if (printer.IsSkippable ()) {
			printer.Skip ();
			_skipAnimations = true;
		}
	}

	public void Clear(){
		StopAllCoroutines ();
		DisplayText (string.Empty);
		DisplayName (string.Empty);
		DisplaySprite (owner.fallbackSprite);
		renderer.color = Color.white;
		character = null;
	}

	void LateUpdate(){
		// Clearing the flag each frame limits a skip to the frame in which it was requested.
		_skipAnimations = false;
	}
}
