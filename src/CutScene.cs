using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Assertions;
using Sirenix.OdinInspector;

[System.Serializable]
public class OnCutSceneProgress : UnityEvent<CutSceneSlide>
{
}

[System.Serializable]
public class OnCutSceneFinish : UnityEvent
{
}

/// <summary>
/// Controls a cutscene.
/// </summary>
public class CutScene : MonoBehaviour {

	[Required][AssetsOnly]
	public Sprite fallbackSprite;

	/// <summary>
	/// Text printing rate.
	/// The appox. amount of seconds to wait until printing another character.
	/// </summary>
	public float characterPrintRate = 0.1f;

	/// <summary>
	/// The left character being displayed.
	/// </summary>
	[Required][SceneObjectsOnly]
	public CutSceneCharacterDisplay left;

	/// <summary>
	/// The right character being displayed.
	/// </summary>
	[Required][SceneObjectsOnly]
	public CutSceneCharacterDisplay right;

	/// <summary>
	/// The background image being displayed.
	/// </summary>
	[Required][SceneObjectsOnly]
	public CutSceneCharacterDisplay background;

	/// <summary>
	/// The actions to perform for each slide.
	/// </summary>
	[Space(10)]
	[Required][AssetsOnly]
	public CutSceneSequence cutsceneSequence;

	public bool loop = false;

	/// <summary>
	/// This GameObject is enabled when a character has stopped printing, indicating that the cutscene is ready to continue.
	/// </summary>
	[Space(10)]
	public GameObject continueIndicator;

	/// <summary>
	/// Called to progress a cut-scene.
	/// </summary>
	[Space(10)]
	public OnCutSceneProgress onCutSceneProgress = new OnCutSceneProgress();
	public OnCutSceneFinish onCutSceneFinish = new OnCutSceneFinish();

	bool moveToNextSlide;
	float timeLeft;
	int slideIndex;

	/// <summary>
	/// slideIndex starts at -1 so isPlaying is false until Play sets it to 0.
	/// </summary>
	void Awake(){
		slideIndex = -1;
		left.Initalize (this);
		right.Initalize (this);
		background.Initalize (this);
	}

	void Start(){
		// The coroutine starts before Play, but it only acts on a later frame, by which time Play
		// has set slide 0.
		StartCoroutine(DoCutScene());
		Play ();
	}

	void LateUpdate(){
		if (continueIndicator != null) {
			// The indicator is shown only when none of the three displays is still typing.
			continueIndicator.SetActive (!(left.IsPrinting || right.IsPrinting || background.IsPrinting));
		}
	}

	public void Play(){
		slideIndex = 0;
		// Infinity keeps a slide on screen until FastForward sets timeLeft to 0; slides never
		// advance on a timer.
		timeLeft = Mathf.Infinity;
		SetSlide (slideIndex);
	}

	public void FastForward(){
		// A first press finishes any typing in progress; only a press when nothing is typing moves
		// to the next slide.
		if (left.printer.IsPrinting || right.printer.IsPrinting || background.printer.IsPrinting) {
			left.Skip ();
			right.Skip ();
			background.Skip ();
		} else {
			timeLeft = 0;
			moveToNextSlide = true;
		}
	}

	IEnumerator DoCutScene(){
		while (true) {
			
			if (isPlaying) {
				timeLeft -= Time.deltaTime;

				if (timeLeft > 0) {
					yield return null;
				} else {

					// Even after the time runs out, this waits for moveToNextSlide, so only
					// FastForward advances a slide.
					while (true) {
						if (!moveToNextSlide) {
							yield return null;
						} else {
							moveToNextSlide = false;
							break;
						}
					}

					// Without loop, going past the last slide gives an index equal to Count, so
					// isPlaying turns false and the finish branch below runs.
					SetSlide(LoopInt (slideIndex + 1));
					yield return null;
				}
			} else 
				yield return null;
		}
	}

	bool SetSlide(int slide){
		slideIndex = slide;

		if (isPlaying) {
			for(int i = 0; i < cutsceneSequence[slide].Count; i++){
				CutSceneAction action = cutsceneSequence [slide] [i];
				switch (action.target) {
				case ActionTarget.LeftCharacter:
					left.ApplyAction (action);
					break;
				case ActionTarget.RightCharacter:
					right.ApplyAction (action);
					break;
				default:
					background.ApplyAction (action);
					break;
				}
			}

			// Slide 0 raises no progress event; only later slides do.
			if (onCutSceneProgress != null && slide != 0)
				onCutSceneProgress.Invoke (cutsceneSequence [slide]);
		} else {
			// Going past the end resets to -1, so Play must be called to restart.
			slideIndex = -1;

			if(onCutSceneFinish != null)
				onCutSceneFinish.Invoke ();

			left.Clear ();
			right.Clear ();
			background.Clear ();
		}

		timeLeft = Mathf.Infinity;
		return isPlaying;
	}

	public bool isPlaying{
		get { return slideIndex >= 0 && slideIndex < cutsceneSequence.Count; }
	}

	int LoopInt(int index){
		if (loop) {
			// Wraps the index, e.g. index 5 with Count 5 gives 0.
			return (int)Mathf.Repeat (index, cutsceneSequence.Count);
		} else {
			return index;
		}
	}
}
