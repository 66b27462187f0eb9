using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// Cut scene sequence.
/// A series of slides displayed as a cut scene, where characters are displayed on a background, saying things.
/// </summary>
[System.Serializable][CreateAssetMenu(menuName = "Cutscene Sequence")]
public class CutSceneSequence : ScriptableObject {

    /// <summary>
    /// Each slide is a list of actions applied in order when the slide starts, as changes since the
    /// previous slide.
    /// </summary>
    [InfoBox("Defines a cut scene, where two characters can talk to each other with a background and narrator.\r\n\r\n" +
        "'<b>Slide Actions</b>' are executed when a slide starts. These should be treated as changes made to the scene since the last slide. Actions are executed in order.\r\n\r\n"+
        "For more info about using a setting, hover your mouse over its name.")]
    [Button("Click me to open info about using Markup for text formatting.\nThis should work with the I2 Localization system too.", ButtonSizes.Medium)]
    void OpenMarkupInfo(){
        // Opens the TextMesh Pro rich-text documentation in the browser.
        UnityEngine.Application.OpenURL("http://digitalnativestudios.com/textmeshpro/docs/rich-text/");
    }

    [Space(10)][PropertyOrder(1)]
    public List<CutSceneSlide> slides = new List<CutSceneSlide> ();

	/// <summary>
	/// Gets the <see cref="CutSceneSlide"/> at the specified index.
	/// </summary>
	/// <param name="i">The index.</param>
	public CutSceneSlide this[int i]{
		// No bounds check here; an index outside 0 to Count - 1 throws.
		get { return slides [i]; }
		set { slides [i] = value; }
	}

	/// <summary>
	/// Gets the slides count.
	/// </summary>
	/// <value>The count.</value>
	public int Count{
		get { return slides.Count; }
	}
}
