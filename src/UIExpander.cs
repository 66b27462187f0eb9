using UnityEngine;
using Sirenix.OdinInspector;


/// <summary>
/// Slides this transform between hiddenPosition and shownPosition, with t running from 0 (hidden)
/// to 1 (shown).
/// </summary>
public class UIExpander : MonoBehaviour {

	/// <summary>
	/// Lerp mode.
	/// </summary>
	public enum LerpType {
		/// <summary>
		/// Unity's built-in lerp method.
		/// </summary>
		Lerp,
		/// <summary>
		/// Hermite Interpolation.
		/// </summary>
		Hermite,
		/// <summary>
		/// Sinusoidal Interpolation.
		/// </summary>
		Sinerp,
		/// <summary>
		/// Cosinusoidal Interpolation.
		/// </summary>
		Coserp,
		/// <summary>
		/// Berp Interpolation.
		/// </summary>
		Berp,
		/// <summary>
		/// Use an animation curve to drive the lerp type.
		/// </summary>
		CustomAnimationCurve
	}

	public bool visible;
	public LerpType animationMethod;
	[ShowIf("showAnimCurve", true)]
	public AnimationCurve customCurve;
	public bool disableChildrenWhenHidden;
	public Vector3 hiddenPosition;
	public Vector3 shownPosition;
	float t;
	public bool ignoreTimeScale = true;
	public float speed = 1;


	bool showAnimCurve()
	{
		return animationMethod == LerpType.CustomAnimationCurve;
	}


	[Button("Set Current Position As Hidden Position")]
	public void SetCurrentPositionAsHidden()
    {
		hiddenPosition = transform.localPosition;
    }

	[Button("Set Current Position As Shown Position")]
	public void SetCurrentPositionAsShown()
	{
		shownPosition = transform.localPosition;
	}



	public void Toggle() {
		Show (!visible);
	}

	public void Show(bool state) {
		if (state != visible) {
			visible = state;
			// Children are turned on as soon as a show starts so they are visible while sliding
			// in; hiding turns them off only once fully hidden.
			if (disableChildrenWhenHidden && visible) {
				EnableChildren (true);
			}
		}
	}

	public void ShowImmediately(bool state) {
		visible = state;
		// Sets t just short of its target so Update still runs one step, which clamps t and snaps
		// the position and child activity in that frame.
		t = targetT + ((visible) ? -0.0001f : 0.0001f);
	}

	void Start() {
		// ShowImmediately puts t next to its end, so the first update snaps the position and child
		// activity to the starting state instead of sliding there.
		transform.localPosition = (visible) ? shownPosition : hiddenPosition;
		ShowImmediately (visible);
	}

	float targetT {
		get {
			return (visible) ? 1 : 0;
		}
	}

	float moveRate {
		get {
			// With ignoreTimeScale, panels still move while UIManager has set timeScale to 0 for
			// pause or game over.
			return speed * ((ignoreTimeScale) ? Time.unscaledDeltaTime : Time.deltaTime) * (visible ? 1 : -1);	
		}
	}

	void Update() {
		// Exact float comparison is enough because both ends clamp t to exactly 0 or 1.
		if (t != targetT) {
			t += moveRate;
			if (visible) {
				if (t >= 1) {
					t = 1;
					transform.localPosition = shownPosition;
					EnableChildren (true);
				}
			} else {
				if (t <= 0) {
					t = 0;
					transform.localPosition = hiddenPosition;
					EnableChildren (false);
				}
			}


			// This runs even after the snap above, which is harmless only because t is already
			// clamped to the end value.
			transform.localPosition = LerpFilter (hiddenPosition, shownPosition, t, animationMethod);
		}
	}


	public Vector3 LerpFilter(Vector3 start, Vector3 end, float time, LerpType mode) {
		switch (mode) {
		case LerpType.Lerp:
			return Vector3.Lerp(start, end, time);
		case LerpType.Hermite:
			return Mathfx.Hermite (start, end, time);
		case LerpType.Sinerp:
			return Mathfx.Sinerp (start, end, time);
		case LerpType.Coserp:
			return Mathfx.Coserp (start, end, time);
		case LerpType.Berp:
			return Mathfx.Berp (start, end, time);
		case LerpType.CustomAnimationCurve:
			return Vector3.Lerp(start, end, customCurve.Evaluate(time));
		default:
			// Unknown modes yield the origin rather than either end point.
			return Vector3.zero;
		}
	}

	void EnableChildren(bool isVisible) {
		if (disableChildrenWhenHidden) {
			foreach (Transform child in transform) {
				child.gameObject.SetActive (isVisible);
			}
		}
	}
}
