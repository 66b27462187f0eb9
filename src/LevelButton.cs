using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// One level on the level-selection screen: shows its label and loads it into Gameplay when
/// pressed, if the level is not locked.
/// </summary>
public class LevelButton : MonoBehaviour
{
    public int levelBuildIndex;
    public Button button;
    public TextMeshProUGUI label;

    private Level level {
        get {
            return Level.GetByBuildIndex(levelBuildIndex);
        }
    }

    public bool CanPlayLevel {
        get {
            return level.Unlock != Level.UnlockState.Locked;
        }
    }

    private void Awake()
    {
        // The screen holding the buttons is where Next returns when the next level is locked.
        LevelManager.Instance.SetLevelSelectionMenu(Level.GetByBuildIndex(SceneManager.GetActiveScene().buildIndex));
        button.onClick.AddListener(PlayLevel);
    }

    private void Start()
    {
        label.text = level.GetLabel();
        button.interactable = CanPlayLevel;
    }

    public void PlayLevel()
    {
        if (CanPlayLevel) {
            UIManager.Instance.LoadScene(levelBuildIndex, () => UIManager.Instance.SetMenuState(MenuState.Gameplay), SceneTransitionMode.FadeInOut);
        }
    }
}
