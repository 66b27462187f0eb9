using UnityEngine;

/// <summary>
/// Behavior component that should be added to a `CutScene` if it represents the characters talking.
/// It listens for Submit/Pause inputs and causes the Cut Scene to skip/fast forward accordingly.
/// </summary>
[RequireComponent(typeof(CutScene))]
public class CutSceneInput : MonoBehaviour {

	CutScene show;

	void Awake(){
		show = GetComponent<CutScene> ();
	}

	void Update () {
		// Reacts on release, not press, for any of these buttons or the left mouse button.
		if (hInput.GetButtonUp ("Cancel") || hInput.GetButtonUp ("Submit") || hInput.GetButtonUp ("Jump") || Input.GetMouseButtonUp(0)) {
			show.FastForward ();
		}
	}
}
