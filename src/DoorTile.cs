/*
 * Makes a tile act as a door: when open, its BoxCollider2D is a trigger the player can pass
 * through, and when closed it is solid. State changes go through isOpen, which only acts on a real
 * change and then raises onOpen or onClose, the events DoorKeyLock and DoorTileVisuals rely on.
 * Checkpoint saves store the open state and restore it.
 */
using System;
using UnityEngine;

public class DoorTile : PlayerResponder, ICheckpointSaver {

	public bool startClosed = true;
	public bool closeDoorOnPass;

	public Action onOpen = ()=>{ };
	public Action onClose = ()=>{ };

    bool _initalized = false;
    public bool isInitalized {
        get {
            return _initalized;
        }
    }

    protected override void Start() {
		base.Start();

        // Sets the initial state directly, bypassing isOpen's change check, so onOpen or onClose
        // fires once at start; _initalized is only set afterwards.
        if (startClosed)
            _SetClosed();
        else
            _SetOpen();

        _initalized = true;
	}

    public override void OnPlayerEnter() {
        base.OnPlayerEnter();
    }

    public override void OnPlayerStay() {
        base.OnPlayerStay();
    }

    public override void OnPlayerExit() {
        base.OnPlayerExit();

        //don't close the door if we just respawned into it.
        //issue with SuperTilemapEditor cause tilemaps to fire some collision-based events on disable/reanble,
        //causing double actions.
        if(LevelManager.TimeSinceCheckpointLoad >= 0.01f)
            if(closeDoorOnPass) _SetClosed();
    }

	#region IS_OPEN
	protected bool _open = false;
	public virtual bool isOpen{
		get{ return _open;}
		set{ 
			// Same-value sets do nothing, so handlers never fire twice for one state.
			if(value != _open){
				if(value)
					_SetOpen();
				else
					_SetClosed();
			}
		}
	}

	protected void _SetOpen(){
		triggerBounds.isTrigger = true;
		// Handlers run before _open changes, so isOpen read inside onOpen still reports the old
		// value.
		if(onOpen != null) onOpen();
		_open = true;
	}

	protected void _SetClosed(){
		triggerBounds.isTrigger = false;
        if (onClose != null) onClose();
		_open = false;
	}
	#endregion

	public void Open(){
		isOpen = true;
	}

	public void Close(){
		isOpen = false;
	}

	public void Toggle(){
		isOpen = !isOpen;
	}

    #region CHECKPOINT_SAVES
    private bool save_open;
    void ICheckpointSaver.SaveState() {
        save_open = isOpen;
    }

    void ICheckpointSaver.LoadState() {
        // Goes through isOpen, so handlers fire only if the restored state differs from the
        // current one.
        isOpen = save_open;
    }
    #endregion
}
