using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Sirenix.OdinInspector;


[System.Serializable]
public class BooleanEvent : UnityEvent<bool> {}

[RequireComponent(typeof(Toggle))]
public class SaveToggle : SaveBase<Toggle>
{
	public bool defaultValue;

	private bool _val;

	[InfoBox("FullscreenApply will override Toggle's 'OnValueChanged' property. Use below 'OnToggleChanged' instead.", InfoMessageType.Warning)]
	[PropertyOrder(1000)]
	public BooleanEvent onToggleChanged;


	protected override void Awake() {
		base.Awake();

		// Disable onValueChanged callback until the toggle setting is initialized.
		uiElement.onValueChanged.RemoveAllListeners();

		// If there is no key, set the key and attach the default value.
		if (!SaveManager.Instance.iniConfigData.ContainsKey( keyName )) {
			_val = defaultValue;
			uiElement.isOn = defaultValue;
			SetKey();
		} else {
			// Otherwise use the existing key.
			_val = SaveManager.Instance.iniConfigData.GetBool(keyName, false);
			uiElement.isOn = _val;
		}

		// Enable onValueChanged callback to point to SetValue...
		// ...This is done with a listener as a Toggle does not allow us to change the .onValueChanged callback.
		// ...VignetteApply.cs, which derives from this class, requires this behaviour.
		uiElement.onValueChanged.AddListener(SetValue);
	}

	public bool val {
		get { return _val; }
		set { SetValue(value); }
	}


	/// <summary>
	/// Each call writes the key and raises onToggleChanged, even when the state is unchanged.
	/// </summary>
	public void SetValue(bool state) {
		_val = state;
		SetKey();

		if (onToggleChanged != null)
			onToggleChanged.Invoke(_val);
	}

	/// <summary>
	/// Does not update the toggle graphic either, so the stored value and isOn can differ until the
	/// next SetValue.
	/// </summary>
	public void SetValueSilently(bool state) {
		// Changes the stored value without saving it or invoking any callbacks.
		_val = state;
	}

	[Button]
	[PropertyOrder(100)]
	public override void SetKey() {
		SaveManager.Instance.iniConfigData.Set(keyName, val);
	}
}
