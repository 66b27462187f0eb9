/*
 * Mirrors a DoorTile's open state in an Animator bool and plays open or close sounds. It does this
 * by adding handlers to the door's onOpen and onClose in Start.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[RequireComponent(typeof(DoorTile), typeof(AudioSource))]
public class DoorTileVisuals : MonoBehaviour {

	[Required]
	public Animator animator;
    public string boolOpenAnimatorName = "Opened";

	public AudioClip openSound;
	public AudioClip closeSound;

	private AudioSource audio;

	private DoorTile owner;

	// Use this for initialization
	void Start () {
		owner = GetComponent<DoorTile>();
		audio = GetComponent<AudioSource>();

		owner.onOpen += ()=>{
			animator.SetBool(boolOpenAnimatorName, true);

            // Sounds are skipped before the door finishes its own Start and while a checkpoint
            // restore is running, so only live state changes are heard.
            if(openSound != null && owner.isInitalized && !CheckpointTile.isRestoringLevel)
				audio.PlayOneShot(openSound);
		};
		owner.onClose += ()=>{
			animator.SetBool(boolOpenAnimatorName, false);

			if(closeSound != null && owner.isInitalized && !CheckpointTile.isRestoringLevel)
				audio.PlayOneShot(closeSound);
		};
	}
}
