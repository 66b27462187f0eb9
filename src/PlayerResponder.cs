/*
 * Base for tiles that react to the player overlapping them: it caches the BoxCollider2D, makes it
 * a trigger, and offers empty enter, stay and exit hooks.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public abstract class PlayerResponder : MonoBehaviour {

	protected BoxCollider2D triggerBounds;

	/// <summary>
	/// Subclasses must call this, or set triggerBounds themselves, before they use triggerBounds.
	/// </summary>
	protected virtual void Start(){
		triggerBounds = GetComponent<BoxCollider2D>();

		triggerBounds.isTrigger = true; //this should be required
	}
    
	public virtual void OnPlayerEnter(){ }
	public virtual void OnPlayerStay(){ }
	public virtual void OnPlayerExit(){ }
}
