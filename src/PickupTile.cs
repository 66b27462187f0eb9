/*
 * Base for collectable tiles: while the player stays on the tile, OnPickup fires once per entry,
 * optionally only after the player stops moving, and the tile can then hide itself. isDestroyed
 * hides the sprite and disables the collider together, and checkpoint saves restore that state.
 */
using UnityEngine;

public abstract class PickupTile : PlayerResponder, ICheckpointSaver {

	public bool requirePlayerToStop;
	public bool destroyOnPickup = true;

	public abstract void OnPickup();

	protected SpriteRenderer spr;

	protected bool activatedThisEntry;

	protected bool _destroyed = false;
	protected virtual bool isDestroyed{
		get{ return _destroyed;}
		set{
			// Same-value sets return early, leaving the sprite, collider and activatedThisEntry
			// untouched.
			if(value == _destroyed){ return; }

			//hide the sprite if there is one
			if(spr != null){
				spr.enabled = !value;
			}

			//always disable re-enable collision
			triggerBounds.enabled = !value;
			// Cleared so a tile brought back by a checkpoint load can be collected again.
			activatedThisEntry = false;

			_destroyed = value;
		}
	}

	protected override void Start()
	{
		base.Start();

		spr = GetComponent<SpriteRenderer>();
		isDestroyed = false;
	}

	#region ONTRIGGEREVENTS
	public override void OnPlayerEnter()
	{
		if(isDestroyed) return;

		base.OnPlayerEnter();
	}

	public override void OnPlayerStay()
	{
		if(isDestroyed) return;

		base.OnPlayerStay();

		// Keeps OnPickup from firing on every stay frame; it is cleared in OnPlayerExit or when
		// isDestroyed changes.
		if(!activatedThisEntry){
			if(requirePlayerToStop){
				// Waits until the player's mover reports no motion, and each later stay call
				// checks again.
				if(!Player.Instance.mover.isMoving){
					OnPickup();
					activatedThisEntry = true;

					if(destroyOnPickup){
						isDestroyed = true;
					}
				}
			} else {
				OnPickup();
				activatedThisEntry = true;

				if(destroyOnPickup){
					isDestroyed = true;
				}
			}
		}


	}

	public override void OnPlayerExit()
	{
		if(isDestroyed) return;
		
		base.OnPlayerExit();
		activatedThisEntry = false;
	}
	#endregion

	#region SAVE_STATES
	protected bool save_isDestroyed;

	public virtual void SaveState(){
		save_isDestroyed = isDestroyed;
	}

	public virtual void LoadState(){
		isDestroyed = save_isDestroyed;
	}
	#endregion

}
