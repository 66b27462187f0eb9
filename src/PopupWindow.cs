using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A dialog in the scene with a text, a confirm button and an optional cancel button.
/// </summary>
public class PopupWindow : MonoBehaviour
{
    private static PopupWindow _singleton;

    public static PopupWindow Instance {
        get {
            if (_singleton == null) {
                _singleton = FindObjectOfType<PopupWindow>();
            }
            return _singleton;
        }
    }

    public GameObject window;
    public TextMeshProUGUI text;
    public Button confirmButton;
    public TextMeshProUGUI confirmText;
    public Button cancelButton;
    public TextMeshProUGUI cancelText;

    private GameObject selectOnClose;

    private void Awake()
    {
        window.SetActive(false);
    }

    /// <summary>
    /// Shows the dialog with its buttons wired to the given actions; without a cancel action the
    /// cancel button is hidden.
    /// </summary>
    public static void Open(string text, string confirmText, UnityAction onConfirm, string cancelText = null, UnityAction onCancel = null, GameObject selectOnClose = null)
    {
        PopupWindow popup = Instance;
        popup.selectOnClose = selectOnClose;
        popup.text.text = text;

        popup.confirmText.text = confirmText;
        popup.confirmButton.onClick.RemoveAllListeners();
        popup.confirmButton.onClick.AddListener(onConfirm);

        popup.cancelButton.gameObject.SetActive(onCancel != null);
        popup.cancelText.text = cancelText;
        popup.cancelButton.onClick.RemoveAllListeners();
        if (onCancel != null) {
            popup.cancelButton.onClick.AddListener(onCancel);
        }

        popup.window.SetActive(true);
        EventSystem.current.SetSelectedGameObject(popup.confirmButton.gameObject);
    }

    public static void Close()
    {
        PopupWindow popup = Instance;
        popup.window.SetActive(false);
        EventSystem.current.SetSelectedGameObject(popup.selectOnClose);
    }
}
