/*
 * A saved toggle that also applies its value to SettingsManager.UseVignette after storing it.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class VignetteApply : SaveToggle
{
	[Button]
	[PropertyOrder(100)]
	public override void SetKey() {
		base.SetKey();
		SettingsManager.UseVignette = val;
	}
}
