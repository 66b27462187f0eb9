/*
 * A trap that plays an activation animation on impact and damages the player once after they stay
 * in contact for fireDelay seconds. It plays the deactivation animation 2.5 seconds after each
 * impact. A random clip from audioClipChoices plays along with the damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimedTrap : ImpactResponder {
    
    public Animator Trap;

    public float fireDelay = 3f;

    private float timer;
	private bool didEffect;
    
    public List<AudioClip> audioClipChoices;
    private AudioSource source;

	// Use this for initialization
	void Awake () {
		// Replaces any Animator set in the inspector with the first one found on this object or
		// its children.
		Trap = GetComponentInChildren<Animator>();
        source = GetComponent<AudioSource>();

        if(source == null) {
            Debug.LogError("Trap is missing audio source!", this);
            Debug.Break();
        }
	}

	public override void OnImpact(Direction incoming){
		
            Trap.SetTrigger("TrapAct");
        
		base.OnImpact(incoming);
		// timer starts equal to touchStartedTime, so Update's check compares the accumulated
		// deltaTime with fireDelay; with fireDelay 3, damage comes after about 3 seconds of touch.
		timer = Time.time;
        
            // Starts one coroutine per impact; it fires whether or not the player is still
            // touching.
            StartCoroutine(TrapDeact());//Starts the deactivation, see method at end of file
		
	}

	public override void OnImpactStay(){ 
		base.OnImpactStay();
	}

	public override void OnImpactLeave(){ 
		base.OnImpactLeave();
		// Allows the next touch to deal damage again.
		didEffect = false;
	}

	void Update(){
		if(isPlayerTouching && !didEffect){
			timer += Time.deltaTime;
			if(timer >= (touchStartedTime + fireDelay)){
			
				didEffect = true;
				Debug.Log("Trap damage");
				Player.Instance.Damage(1);

                if (audioClipChoices != null && audioClipChoices.Count > 0) {
                    // With int arguments Random.Range excludes the maximum, so any index in the
                    // list can be chosen.
                    if(audioClipChoices.Count == 1)
                        source.PlayOneShot(audioClipChoices[0]);
                    else
                        source.PlayOneShot(audioClipChoices[Random.Range(0, audioClipChoices.Count)]);
                }
			}
		}
	}

    private IEnumerator TrapDeact() {
        yield return new WaitForSeconds(2.5f);
        TrapDeactivation();
    }

    public void TrapDeactivation() {
        Trap.SetTrigger("TrapDeact");
    }
}
