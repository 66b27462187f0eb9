/*
 * Keeps a UI Toggle in step with the level manager's assist-mode flag and asks for confirmation
 * before the mode is turned on. Awake copies the current flag onto the Toggle, and AssistToggle
 * takes the Toggle's new state, opening a PopupWindow whose button callbacks set the flag and
 * close the popup.
 */
using I2.Loc;
using SaveData;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class AssistModeSetting : MonoBehaviour {
    public LocalizedString popupWindowText;
    public LocalizedString popupWindowButtonCancel;
    public LocalizedString popupWindowButtonConfirm;

    [Space]
    public LocalizedString popupWindowTextInChallenge;

    Toggle assistToggle;

    private void Awake() {
        assistToggle = GetComponent<Toggle>();
        assistToggle.isOn = LevelManager.Instance.AssistMode;
    }

    public void AssistToggle(bool state) {
        // In challenge levels assist mode is forced off twice: once right away and again in the
        // popup's only button callback.
        if (UIManager.currentLevel.type.Simplify() == LevelType.Challenge) {
            LevelManager.Instance.AssistMode = false;
            assistToggle.isOn = false;

            PopupWindow.Open(
                popupWindowTextInChallenge.ToString(),
                popupWindowButtonConfirm.ToString(),
                delegate { LevelManager.Instance.AssistMode = false; assistToggle.isOn = false; PopupWindow.Close(); }
            );
        } else if (state && !LevelManager.Instance.AssistMode) {
            // The flag is not set yet; only the confirm callback sets it, and cancel unticks the
            // Toggle instead.
            PopupWindow.Open(
                popupWindowText.ToString(),
                popupWindowButtonConfirm.ToString(),
                delegate { LevelManager.Instance.AssistMode = true; PopupWindow.Close(); },
                popupWindowButtonCancel.ToString(),
                delegate { assistToggle.isOn = false; PopupWindow.Close(); },
                EventSystem.current.currentSelectedGameObject
            );
        } else if (!state) {
            // Turning assist mode off needs no confirmation. When state is true and the flag is
            // already on, no branch runs.
            LevelManager.Instance.AssistMode = state;
        }
    }
}
