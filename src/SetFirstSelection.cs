/*
 * Selects target once on Start through the inherited Select.
 */
using UnityEngine;

public class SetFirstSelection : SetSelection
{
	protected void Start() {
		Select(target);
	}
}
