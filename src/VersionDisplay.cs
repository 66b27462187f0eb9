using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class VersionDisplay : MonoBehaviour
{
    private const string DEMO_TEXT = "DEMO ";

    void Awake()
    {
        TextMeshProUGUI text = GetComponent<TextMeshProUGUI>();
        // The label reads "Ver Major.Minor" with an optional "DEMO " prefix.
        text.text = string.Format("{0}Ver {1}.{2}", (UIManager.IsDemo ? DEMO_TEXT : string.Empty), UIManager.Version.Major, UIManager.Version.Minor);
    }
}
