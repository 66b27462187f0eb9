/*
 * Deactivates this object when it is disabled for the current context, either in game or in the
 * main menu.
 */
using System.Collections;
using UnityEngine;

public class SettingsElement : MonoBehaviour {

	public bool enableInGame = true;
	public bool enableInMainMenu = true;

	// Use this for initialization
	IEnumerator Start () {
		// UIManager.isInGame is read one frame after Start.
		yield return null;
		if (UIManager.isInGame) {
			if (!enableInGame) {
				gameObject.SetActive (false);
			}
		} else {
			if (!enableInMainMenu) {
				gameObject.SetActive (false);
			}
		}
	}
}
