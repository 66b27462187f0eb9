/// <summary>
/// Menu screens and game phases, passed to handlers of the delegate type below.
/// </summary>
public enum MenuState
{
    Start,
    MainMenu,
    Gameplay,
    Paused,
    GameOver,
    GameWin,
    SettingsGraphics,
    SettingsAudio,
    SettingsControls
}

public delegate void OnMenuStateChangedDelegate(MenuState state);
