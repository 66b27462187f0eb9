/*
 * Clicks the attached Button on any frame where the input named by inputName is released, checked
 * in LateUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonKeybind : MonoBehaviour {
	public string inputName = "Cancel";
	Button button;
	
	private void Awake() {
		button = GetComponent<Button>();
	}

	private void LateUpdate() {
		if (hInput.GetButtonUp(inputName))
			button.onClick.Invoke();
	}
}
