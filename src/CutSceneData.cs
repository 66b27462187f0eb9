/*
 * Holds the editor data for cut scenes: a slide is an ordered list of actions, and each action
 * pairs a target with a task and the settings that task uses. CutSceneSlide exposes its list
 * through an indexer and Count, and it has two editor context-menu helpers that append a
 * ready-made fade group. CutSceneAction uses Odin ShowIf conditions so the inspector shows only
 * the fields that belong to the chosen task.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using I2.Loc;
using Sirenix.OdinInspector;

[Serializable]
public struct CutSceneSlide {
	/// <summary>
	/// These menu entries call the private helpers by their name strings, so renaming either method
	/// breaks the menu.
	/// </summary>
	[CustomContextMenu("Add Actions: All Fade In", "_addFadeIn")]
	[CustomContextMenu("Add Actions: All Fade Out", "_addFadeOut")]
	public List<CutSceneAction> slideActions;
	/// <summary>
	/// Appends three ColorSprite actions for the left character, the right character and the
	/// background, each fading from black to white.
	/// </summary>
	private void _addFadeIn() {
		// Every action in the group uses the same 0.6 second lerp.
		float duration = 0.6f;
		var	colorKeys = new GradientColorKey[2]{
			new GradientColorKey(Color.black, 0f),
			new GradientColorKey(Color.white, 1f)
		};
		// Both alpha keys are 1, so the fade changes colour only and the sprites stay fully
		// opaque.
		var	alphaKeys = new GradientAlphaKey[2]{
			new GradientAlphaKey(1, 0),
			new GradientAlphaKey(1, 1)
		};
		Debug.Log("Added Actions: FadeInGroup");
		// Each action gets its own Gradient instance, so editing one action's gradient later does
		// not change the others.
		var colorCharOne = new CutSceneAction() {
			target = ActionTarget.LeftCharacter,
			task = ActionTask.ColorSprite,
			colorGradient  = new Gradient(),
			gradientLerpDuration = duration
		};
		var colorCharTwo = new CutSceneAction() {
			target = ActionTarget.RightCharacter,
			task = ActionTask.ColorSprite,
			colorGradient = new Gradient(),
			gradientLerpDuration = duration
		};
		var colorBG = new CutSceneAction() {
			target = ActionTarget.Background,
			task = ActionTask.ColorSprite,
			colorGradient = new Gradient(),
			gradientLerpDuration = duration
		};
		// SetKeys copies the same key arrays into each gradient.
		colorCharOne.colorGradient.SetKeys(colorKeys, alphaKeys);
		colorCharTwo.colorGradient.SetKeys(colorKeys, alphaKeys);
		colorBG.colorGradient.SetKeys(colorKeys, alphaKeys);
		// slideActions is a reference type, so the added actions land in the shared list even when
		// this struct is a copy.
		slideActions.AddRange(new CutSceneAction[] { colorCharOne, colorCharTwo, colorBG });
	}
	/// <summary>
	/// Mirrors _addFadeIn but runs from white to black, with the same targets, opacity and 0.6
	/// second duration.
	/// </summary>
	private void _addFadeOut() {
		float duration = 0.6f;
		var	colorKeys = new GradientColorKey[2]{
			new GradientColorKey(Color.white, 0f),
			new GradientColorKey(Color.black, 1f)
		};
		var	alphaKeys = new GradientAlphaKey[2]{
			new GradientAlphaKey(1, 0),
			new GradientAlphaKey(1, 1)
		};
		Debug.Log("Added Actions: FadeOutGroup");
		var colorCharOne = new CutSceneAction() {
			target = ActionTarget.LeftCharacter,
			task = ActionTask.ColorSprite,
			colorGradient  = new Gradient(),
			gradientLerpDuration = duration
		};
		var colorCharTwo = new CutSceneAction() {
			target = ActionTarget.RightCharacter,
			task = ActionTask.ColorSprite,
			colorGradient = new Gradient(),
			gradientLerpDuration = duration
		};
		var colorBG = new CutSceneAction() {
			target = ActionTarget.Background,
			task = ActionTask.ColorSprite,
			colorGradient = new Gradient(),
			gradientLerpDuration = duration
		};
		colorCharOne.colorGradient.SetKeys(colorKeys, alphaKeys);
		colorCharTwo.colorGradient.SetKeys(colorKeys, alphaKeys);
		colorBG.colorGradient.SetKeys(colorKeys, alphaKeys);
		slideActions.AddRange(new CutSceneAction[] { colorCharOne, colorCharTwo, colorBG });
	}
	/// <summary>
	/// CutSceneAction is a struct, so a changed element must be written back through this setter.
	/// An index outside 0..Count-1 throws, as List does.
	/// </summary>
	public CutSceneAction this[int i] {
		get { return slideActions[i]; }
		set { slideActions[i] = value; }
	}
	public int Count {
		get { return slideActions.Count; }
	}
}

/// <summary>
/// One step of a slide. Which fields count depends on task, and the Odin ShowIf attributes below
/// hide the others in the inspector.
/// </summary>
[Serializable]
public struct CutSceneAction {
	[Tooltip("Specifies what target an action will be used on.\r\n\r\nFor the 'Background', setting the text will work as a narrator, and the sprite will set the background image.")]
	[BoxGroup("ActionType"), EnumToggleButtons, LabelWidth(64)]
	[GUIColor("actionEnumDrawColor")]
	public ActionTarget target;
	[Tooltip("Specifies what kind of action will be used on the target.\r\n\r\nSet Character - Specifies a character data preset to load, including nameplate display.\r\n\r\nSet Text - Controls dialog for that character's text box.\r\n\r\nSet Sprite - Applies the specified sprite.\r\n\r\nColor Sprite - Changes the color of a sprite, either instantly or over time.\r\n\r\nReset - Clears all settings from the target.")]
	[BoxGroup("ActionType"), EnumToggleButtons, LabelWidth(64)]
	public ActionTask task;
	/// <summary>
	/// Shown only for the SetSprite task.
	/// </summary>
	[Tooltip("Sets a sprite to represent a character. Leave null to show no sprite.")]
	[BoxGroup("ActionType"), ShowIf("taskEqualsSetSprite"), LabelWidth(120), PreviewField]
	public Sprite sprite;
	[Tooltip("If enabled, the dialog box will be hidden and the text cleared.")]
	[BoxGroup("ActionType"), ShowIf("taskEqualsSetText"), LabelWidth(120), Indent]
	public bool clearText;
	/// <summary>
	/// Both text fields appear only for SetText while clearText is off.
	/// </summary>
	[Tooltip("Specifies translations for the dialog using the I2 Localization system.\r\nIf this is set to none, 'Fallback Text' will be used instead.")]
	[BoxGroup("ActionType"), ShowIf("taskEqualsClearTextFalse"), LabelWidth(120), Indent]
	public LocalizedString localizedText;
	[Tooltip("This is used if 'Localized Text' is not set.\r\nIf this is also left empty, it will work as if 'Clear Text' was enabled.")]
	[BoxGroup("ActionType"), ShowIf("taskEqualsClearTextFalse"), LabelWidth(106), Indent, MultiLineProperty]
	public string fallbackText;
	[Tooltip("TODO")]
	[BoxGroup("ActionType"), ShowIf("taskEqualsSetCharacter"), Indent]
	public CutSceneCharacterData characterData;
	[Tooltip("If enabled, the currently displayed sprite will be replaced with the character's default sprite.")]
	[BoxGroup("ActionType"), ShowIf("taskEqualsSetCharacter"), Indent]
	public bool replaceSprite;
	/// <summary>
	/// MinValue(0) keeps the editor from entering a negative duration.
	/// </summary>
	[Tooltip("How long it takes to animate the color gradient onto the sprite.\r\nLeave this as zero to instantly set the sprite color to the color on the far right of the gradient.")]
	[BoxGroup("ActionType"), ShowIf("taskEqualsColorSprite"), LabelWidth(120), Indent, MinValue(0), SuffixLabel("Seconds"), LabelText("Lerp Duration")]
	public float gradientLerpDuration;
	[Tooltip("What colors to cycle through when the slide starts, starting on the left. These colors will be applied to the sprite. \r\nSet 'Lerp Duration' to zero to instantly set the color to the right most color on the gradient.")]
	[BoxGroup("ActionType"), ShowIf("taskEqualsColorSprite"), LabelWidth(120), Indent]
	public Gradient colorGradient;

	/// <summary>
	/// ShowIf looks these conditions up by name string, so renaming one hides its field without any
	/// compile error.
	/// </summary>
	bool taskEqualsSetSprite() { return task == ActionTask.SetSprite; }
	bool taskEqualsSetCharacter() { return task == ActionTask.SetCharacter; }
	bool taskEqualsColorSprite() { return task == ActionTask.ColorSprite; }
	bool taskEqualsSetText() { return task == ActionTask.SetText; }
	/// <summary>
	/// For example, task SetText with clearText true returns false, which hides both text fields.
	/// </summary>
	bool taskEqualsClearTextFalse() { return task == ActionTask.SetText && !clearText; }
	/// <summary>
	/// Draws the target enum buttons in a light grey of 0.8 on each channel.
	/// </summary>
	Color actionEnumDrawColor() { return new Color(0.8f, 0.8f, 0.8f); }
}
