/*
 * A pickup tile that calls Player.Instance.WeaponPickup when collected; PickupTile handles timing
 * and hiding.
 */
using UnityEngine;

public class WeaponPickup : PickupTile {

	public override void OnPickup()
	{
		Player.Instance.WeaponPickup();
	}
}
