/*
 * Responds to the slideshow ending by loading the next level through UIManager, or the scene named
 * in nextScene when loadNextLevel is off. OnSlideChanged does nothing.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SlideshowChangeScene : MonoBehaviour {
	public bool loadNextLevel = true;
	[ShowIf("_showSceneField")]
	public string nextScene = "Main Menu";

	/// <summary>
	/// The inspector shows nextScene only when loadNextLevel is off.
	/// </summary>
	bool _showSceneField() { return !loadNextLevel; }

	public void OnSlideChanged(Slide slide) {

	}

	public void OnSlideshowFinish() {
		if (loadNextLevel) {
			UIManager.Instance.LoadSceneNextLevel(true);
		} else {
			UIManager.Instance.LoadScene(nextScene);
		}
	}
}
