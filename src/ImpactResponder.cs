/*
 * Base for tiles the player hits from a direction; it records whether the player is touching and
 * when the touch began, for subclasses such as TimedTrap.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ImpactResponder : MonoBehaviour {

	[HideInInspector]
	public bool isPlayerTouching;

	protected float touchStartedTime;

    public List<Direction> faces = new List<Direction>(new Direction[] { Direction.Up, Direction.Right, Direction.Down, Direction.Left });

    public virtual bool AllowEffects(Direction incoming){
		// Matches the inverted incoming direction against faces; all four faces are listed by
		// default.
		return faces.Contains(DirectionUtility.Invert(incoming));
	}

	public virtual void OnImpact(Direction incoming){
		isPlayerTouching = true;
		touchStartedTime = Time.time;
	}

	public virtual void OnImpactStay(){ }
	public virtual void OnImpactLeave(){
		isPlayerTouching = false;
	}
}
