/*
 * Calls FastForward on the sibling Slideshow on any frame where Cancel, Submit or Jump is pressed
 * down, polled in Update.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Slideshow))]
public class SlideshowInput : MonoBehaviour {
	Slideshow show;

	private void Awake() {
		show = GetComponent<Slideshow>();
	}

    private void Update() {
		if (hInput.GetButtonDown("Cancel") || hInput.GetButtonDown("Submit") || hInput.GetButtonDown("Jump"))
		{
			show.FastForward();
		}
	}
}
