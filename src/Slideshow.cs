/*
 * Plays a list of slides, showing each slide's image and typing out its subtitle, then raises
 * onSlideshowFinish when the index runs past the end. Start launches the DoSlideshow coroutine,
 * which checks every frame and moves on only after the slide's display time has run out and
 * FastForward has asked to move on. slideIndex is the shared state: any in-range value means
 * playing, and -1 means finished.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using RedBlueGames.Tools.TextTyper;
using I2.Loc;
using TMPro;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

[Serializable]
public struct Slide {
	[MultiLineProperty]
	public string text;
	public LocalizedString subtitleText;
	[Space]
	public Sprite image;
	[MinValue(0)]
	public float slideDisplayTime;
	[MinValue(0)]
	public float charDisplayTime;
	public override string ToString() {
		return subtitleText.ToString();
	}
}

[Serializable]	
public class OnSlideChanged : UnityEvent<Slide> {
}

[Serializable]	
public class OnSlideshowFinish : UnityEvent {
}

public class Slideshow : MonoBehaviour {
	public bool loop;
	public Sprite fallbackImage;
	public List<Slide> slides;
	[Required, SceneObjectsOnly]
	public TextTyperTMPro printer;
	[Required, SceneObjectsOnly]
	public Image renderer;
	
	public OnSlideChanged onSlideChanged = new OnSlideChanged();
	public OnSlideshowFinish onSlideshowFinish = new OnSlideshowFinish();
	
	bool moveToNextSlide;
	float timeLeft;
	int slideIndex;

	/// <summary>
	/// The coroutine starts first, then Play shows slide 0.
	/// </summary>
	private void Start() {
		StartCoroutine(DoSlideshow());

		Play();
	}

	/// <summary>
	/// SetSlide sets slideIndex to -1 at the end, which makes this false.
	/// </summary>
	public bool isPlaying { get { return (slideIndex >= 0 && slideIndex < slides.Count); } }

	public void Play() {
		SetSlide(0);
		slideIndex = 0;
		timeLeft = slides[slideIndex].slideDisplayTime;
		printer.TypeText(slides[slideIndex].ToString(), slides[slideIndex].charDisplayTime);
	}

	/// <summary>
	/// The first press finishes the typing. A press once typing can no longer be skipped zeroes the
	/// timer and flags the move to the next slide.
	/// </summary>
	public void FastForward() {
		if (printer.IsSkippable()) {
			printer.Skip();
		} else {
			timeLeft = 0;
			moveToNextSlide = true;
		}
	}

	IEnumerator DoSlideshow() {
		while (true) {
			if (isPlaying) {
				// update display timer
				timeLeft -= Time.deltaTime;
				if (timeLeft > 0) {
					// dont move onto the next slide
					yield return null;
				} else {
					// wait until the intermission is over
					while (true) {
						// Slides never advance on time alone. Once the timer is spent, the
						// coroutine waits here for FastForward to set the flag.
						if (moveToNextSlide) {
							moveToNextSlide = false;
							break;
						} else {
							yield return null;
						}
					}
					// try to set the next slide, loop the index if loop is enabled
					if (!SetSlide(LoopInt(slideIndex + 1)))
						Debug.Log("Slideshow finished!", this);
					yield return null;
				}
			} else {
				yield return null;
			}
		}
	}

	/// <summary>
	/// With loop on, Mathf.Repeat wraps the index; with 3 slides, index 3 becomes 0. With loop off,
	/// 3 stays out of range and ends the show.
	/// </summary>
	int LoopInt(int index) {
		if (loop)
			return (int)Mathf.Repeat(index, slides.Count);
		return index;
	}

	/// <summary>
	/// For an out-of-range index, this sets slideIndex to -1, shows fallbackImage and raises the
	/// finish event once.
	/// </summary>
	bool SetSlide(int index) {
		slideIndex = index;
		if (isPlaying) {
			renderer.sprite = slides[index].image;
			timeLeft = slides[index].slideDisplayTime;
			printer.TypeText(slides[index].ToString(), slides[index].charDisplayTime);
			if (onSlideChanged != null)
				onSlideChanged.Invoke(slides[index]);
		} else {
			slideIndex = -1;
			renderer.sprite = fallbackImage;
			if (onSlideshowFinish != null)
				onSlideshowFinish.Invoke();
		}
		return isPlaying;
	}
}
