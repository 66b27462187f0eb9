/*
 * Fades an STETilemap's tint along a gradient whenever key keyID changes state in DoorKeyManager.
 * t moves between 0 and fadeDuration in the direction set by the direction flag. A coroutine
 * started in Awake advances t each frame and samples the gradient at t / fadeDuration. Acquiring
 * and losing the key both reverse the direction, and checkpoint saves store direction and t.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CreativeSpore.SuperTilemapEditor;
using Sirenix.OdinInspector;

[RequireComponent(typeof(STETilemap))]
public class SecretFadeTilemap : MonoBehaviour, ICheckpointSaver {

	[MinValue(0)]
	public int keyID = 100;
    public float fadeDuration = 0.25f;
    public Gradient fadeAlpha = new Gradient();
    public bool startSolid = true;

	private float t;
	private STETilemap tilemap;
	private bool direction;
    private bool save_direction;
    private float save_t;

    private void Awake() {
        tilemap = GetComponent<STETilemap>();

		StartCoroutine(FadeCoroutine());

		// direction true means fading toward the end of the gradient, which a solid start does not
		// do. t starts at that end too, so nothing fades at the start.
		direction = !startSolid;
		t = target;
        tilemap.TintColor = fadeAlpha.Evaluate(direction ? 1 : 0);

		// Both callbacks flip direction, so each key change reverses the fade, even mid-fade from
		// the current t; this relies on DoorKeyManager.keys already existing.
		DoorKeyManager.AddKeyEvent(keyID,
			()=>{ direction = !direction;},
			()=>{ direction = !direction; }
		);

		// A second registration on the same key, which only logs each acquisition.
		DoorKeyManager.AddKeyEvent(keyID, ()=>{ Debug.Log("Trigger "+keyID); }, null );
	}

    private float target {
		get{ return direction ? fadeDuration : 0; }
	}

	private float deltaDirection {
		get{ return direction ? Time.deltaTime : -Time.deltaTime; }
	}

	/// <summary>
	/// Example: with fadeDuration 0.25 and direction true, t climbs by deltaTime each frame until
	/// it reaches 0.25, about a quarter second.
	/// </summary>
	private bool TargetReached() {
		if(direction) return t >= target;
		return t <= target;
	}

	private IEnumerator FadeCoroutine(){
		while(true){
			if(!TargetReached()){
				t += deltaDirection;
                tilemap.TintColor = fadeAlpha.Evaluate(t / fadeDuration);
			} else {
                // Once the target is reached, the tint snaps to the gradient's end, so a last step
                // that overshot the target is not what stays shown.
                tilemap.TintColor = fadeAlpha.Evaluate(direction ? 1 : 0);
			}
			yield return null;
		}
	}

    void ICheckpointSaver.SaveState() {
        save_direction = direction;
        save_t = t;
    }

    void ICheckpointSaver.LoadState() {
        direction = save_direction;
        t = save_t;
    }
}
