/*
 * Moves the player to destination while they are on the tile, optionally only after the player
 * stops and presses Use. With requireUse, a usable-object prompt shows on enter and hides on exit.
 * deactivatedUntilLeave blocks further teleports until the player exits, and the tile's
 * AudioSource plays on each teleport.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(AudioSource))]
public class TeleporterTile : PlayerResponder {

	public bool requireUse = true;

	public bool requirePlayerToStop = true;
	public bool maintainMovement = false;
	public Transform destination;

	private AudioSource audio;
	
	private bool deactivatedUntilLeave;

	public void DeactivateUntilPlayerLeave(){
		deactivatedUntilLeave = true;
	}

	protected override void Start(){
		base.Start();

		audio = GetComponent<AudioSource>();

		// A missing destination logs an error and pauses the editor; the handlers then return
		// early.
		if(destination == null){
			Debug.LogError("Teleporter has no destination set!", this);
			Debug.Break();
		}
	}

	public override void OnPlayerEnter(){
		if(destination == null || deactivatedUntilLeave) return;

		base.OnPlayerEnter();
		
		// With neither requireUse nor requirePlayerToStop, entering teleports at once, and later
		// stay calls can teleport again unless deactivatedUntilLeave is set.
		if(requireUse)
			UsableObjectWindow.Show(true);
		else if(!requirePlayerToStop)
			DoTeleport();
	}

	public override void OnPlayerStay(){
		base.OnPlayerStay();
		
		if(destination == null || deactivatedUntilLeave)
			return;

		if(requirePlayerToStop){
			
			if(!Player.Instance.mover.isMoving){
				if(requireUse){
					if(PlayerActivated)
						DoTeleport();
				} else {
					DoTeleport();
				}
			}

		} else {
			if(requireUse){
				if(PlayerActivated)
						DoTeleport();
			} else {
				DoTeleport();
			}
		}
	}

	public override void OnPlayerExit(){
		if(requireUse)
			UsableObjectWindow.Show(false);

		deactivatedUntilLeave = false;
		base.OnPlayerExit();
	}

	private void DoTeleport(){
		// Keeps the player's motion and blocks this tile until the player exits, so the same
		// overlap cannot fire it again.
		if(maintainMovement && Player.Instance.mover.isMoving) { 
			DeactivateUntilPlayerLeave();
			Player.Instance.Teleport(destination.position, Player.Instance.mover.MovingDirection, false);
		} else {
			Player.Instance.Teleport(destination.position, Direction.None, requireUse);
		}
		audio.Play();
	}

	private bool PlayerActivated{
		get{
			// True only on the frame Use goes down, and only while an enabled EventSystem exists.
			if(EventSystem.current != null && EventSystem.current.enabled && hInput.GetButtonDown("Use")){
				return true;
			}

			return false;
		}
	}
}
