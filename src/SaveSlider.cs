/*
 * Mirrors a slider's float in the shared config under keyName: Awake writes defaultValue when the
 * key is missing, otherwise it loads the stored value into both the field and the slider.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class SaveSlider : SaveBase<Slider>
{
	public float defaultValue;

	private float _val;

	protected override void Awake() {
		base.Awake();
		if (!SaveManager.Instance.iniConfigData.ContainsKey( keyName )) {
			_val = defaultValue;
			uiElement.value = defaultValue;
			SetKey();
		} else {
			_val = SaveManager.Instance.iniConfigData.GetFloat(keyName, 0f);
			uiElement.value = _val;
		}
	}

	public float val {
		get { return _val; }
		set {
			// Setting an equal value skips the config write.
			if (_val != value) {
				_val = value;
				SetKey();
			}
		}
	}

	[Button]
	public override void SetKey() {
		SaveManager.Instance.iniConfigData.Set(keyName, val);
	}
}
