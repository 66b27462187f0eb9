/*
 * Keeps one persistent UIManager that tracks the menu state, sets the time scale for each state
 * and drives scene changes. A load disables input, records the transition mode and any pending
 * music change in static fields, may play the camera exit transition, then subscribes
 * AfterSceneLoaded and loads the scene. AfterSceneLoaded unsubscribes itself, starts the queued
 * music and re-enables the event system, waiting for the enter transition in fade-in modes. It
 * then calls SetLevel, which brings currentLevel and the assist flags in line with the new scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Com.LuisPedroFonseca.ProCamera2D;
using Sirenix.OdinInspector;

/// <summary>
/// Type of animation to use when loading a scene.
/// </summary>
public enum SceneTransitionMode
{
    /// <summary>
    /// The old screen fades out to the new scene
    /// </summary>
    FadeOut,
    /// <summary>
    /// The new screen fades in, with the old scene fully hidden
    /// </summary>
    FadeIn,
    /// <summary>
    /// Fade out to black, then fade into the new scene
    /// </summary>
    FadeInOut,
    /// <summary>
    /// No transition, cut straight to the new scene
    /// </summary>
    None
}


[RequireComponent(typeof(AudioSource))]
public class UIManager : MonoBehaviour {
	/// <summary>
	/// Set by Awake or found lazily by Instance; Awake destroys any duplicate, so Instance and the
	/// static callbacks resolve to the surviving object.
	/// </summary>
	private static UIManager _singleton;
	protected EventSystem eventSys;
	[HideInInspector]
	public AudioSource audio;
	/// <summary>
	/// Starts as an empty lambda so invoking it needs no subscribers; State calls it only when the
	/// value actually changes.
	/// </summary>
	public OnMenuStateChangedDelegate onMenuChanged = (MenuState state) => { };
	[ShowInInspector]
	MenuState _state = MenuState.Start;

	public static UIManager Instance {
		get { 
			if (_singleton == null) {
				_singleton = FindObjectOfType<UIManager> ();
				if (_singleton == null) {
					Debug.LogError ("Cannot find UIManager component in the scene!");
				}
			}
			return _singleton;
		}
	}

    /// <summary>
    /// Read by the version label, which therefore shows "Ver 1.0".
    /// </summary>
    public static Version Version {
        get {
            return new Version(1, 0);
        }
    }

	/// <summary>
	/// Always false, so the version label never gets its demo prefix.
	/// </summary>
	public static bool IsDemo {
		get {
			return false;
		}
	}


	public EventSystem eventSystem {
		get { return eventSys; }
	}


	public MenuState State {
		get { return _state; }
		// Setting the current state again does nothing, neither touching the time scale nor
		// raising onMenuChanged. Pause, game over and the three settings states freeze time at 0,
		// a win runs at quarter speed, and Gameplay or any other state restores 1.
		set { 
			if (_state != value) {
				_state = value;
				switch (value) {
				case MenuState.GameOver:
					Time.timeScale = 0;
					break;
				case MenuState.GameWin:
					Time.timeScale = 0.25f;
					break;
				case MenuState.Paused:
					Time.timeScale = 0;
					break;
				case MenuState.SettingsGraphics:
					Time.timeScale = 0;
					break;
				case MenuState.SettingsAudio:
					Time.timeScale = 0;
					break;
				case MenuState.SettingsControls:
					Time.timeScale = 0;
					break;
				case MenuState.Gameplay:
					Time.timeScale = 1;
					break;
				default:
					Time.timeScale = 1;
					break;
				}

				if (onMenuChanged != null) {
					onMenuChanged(value);
				}
			}
		}
	}


	public void SetMenuState(MenuState menuState) {
		State = menuState;
	}

	public void SetPausedState() {
		State = MenuState.Paused;
	}

	public void SetGameplayState() {
		State = MenuState.Gameplay;
	}

	public void SetGameOverState() {
        State = MenuState.GameOver;
	}

	public void SetGameWinState() {
        State = MenuState.GameWin;
	}



	/// <summary>
	/// Sets MainMenu first, which gives time scale 1 through the default case if the state changes.
	/// Example: typeIndex 2 in a list of 3 gives 3 &gt;= 3, so NO_NEXT loads the main menu. A
	/// locked next level, when unlocking is required, goes to level selection. Otherwise the level
	/// at typeIndex + 1 loads, with Gameplay set when the exit transition ends.
	/// </summary>
	public void LoadSceneNextLevel(bool requireNextToBeUnlocked = true) {
        SetMenuState(MenuState.MainMenu);

		Level current = Level.GetCurrentlyLoaded ();
		const int NO_NEXT = 2;
		const int NOT_UNLOCKED = 4;
		List<Level> levels = Level.GetLevelsOfType(current.type, true);
		int state = 0;
		if (current.typeIndex + 1 >= levels.Count) {
			state += NO_NEXT;
		} else if (requireNextToBeUnlocked && levels[current.typeIndex + 1].UserCompletion.ToUnlockState() == Level.UnlockState.Locked) {
			state += NOT_UNLOCKED;
		}
		switch (state) {
			case 0:
				LoadScene (levels [current.typeIndex + 1].sceneBuildIndex, ()=>SetMenuState(MenuState.Gameplay), SceneTransitionMode.FadeInOut);
				break;
			case NO_NEXT:
				LoadSceneMainMenu ();
			    break;
			case NOT_UNLOCKED:
				LoadSceneLevelSelection ();
				break;
			default:
				LoadSceneLevelSelection ();
				break;
		}
	}

	public void LoadSceneLevelSelection() {
        SetMenuState(MenuState.MainMenu);
        // With no level selection level configured, this falls back to the main menu.
        if (LevelManager.Instance.levelSelectionMenu == null) {
			LoadSceneMainMenu ();
		} else {
			LoadScene (LevelManager.Instance.levelSelectionMenu.sceneBuildIndex, () => SetMenuState(MenuState.MainMenu), SceneTransitionMode.FadeInOut);
		}
	}

	public void LoadSceneMainMenu() {
		LoadScene ("Main Menu", ()=>SetMenuState(MenuState.MainMenu), SceneTransitionMode.FadeInOut);
	}

	public void ReloadCurrentScene() {
        SetMenuState(MenuState.MainMenu);
        LoadScene (SceneManager.GetActiveScene ().buildIndex, ()=>SetMenuState(MenuState.Gameplay), SceneTransitionMode.FadeInOut);
	}

	public void LoadScene(int buildIndex) {
		LoadScene (buildIndex, null, SceneTransitionMode.FadeInOut);
	}
	public void LoadScene(int buildIndex, SceneTransitionMode animMode = SceneTransitionMode.FadeInOut) {
		LoadScene (buildIndex, null, animMode);
	}
	/// <summary>
	/// onSceneLoaded runs before the scene loads, either at the end of the exit transition or
	/// immediately when there is none. Disabling EventSystem.current blocks input until
	/// AfterSceneLoaded re-enables the scene's event system.
	/// </summary>
	public void LoadScene(int buildIndex, Action onSceneLoaded = null, SceneTransitionMode animMode = SceneTransitionMode.FadeInOut) {
		EventSystem.current.enabled = false;
		sceneAnimMode = animMode;

		// Music changes only when the target level's track differs from the current one: the
		// current track fades out over 0.5 s and the new track is queued in startMusicAction to
		// start after the load.
		MusicType next = Level.GetByBuildIndex (buildIndex).music;
		if (MusicManager.CurrentlyPlaying != next) {
			MusicManager.FadeOut (0.5f);
			startMusicAction = () => {
				MusicManager.PlayMusicType (next);
				MusicManager.FadeIn (0.5f);
			};
		}

		if (sceneAnimMode == SceneTransitionMode.FadeOut || sceneAnimMode == SceneTransitionMode.FadeInOut) {
			ProCamera2DTransitionsFX.Instance.TransitionExit ();
			// Assigning null inside the handler drops this lambda and any others, so a later exit
			// transition does not load this scene again.
			ProCamera2DTransitionsFX.Instance.OnTransitionExitEnded += () => {
				if (onSceneLoaded != null) {
					onSceneLoaded ();
				}
				ProCamera2DTransitionsFX.Instance.OnTransitionExitEnded = null; // clear out transitions
				SceneManager.sceneLoaded += onSceneLoadedAction;
				SceneManager.LoadScene (buildIndex);
			};
		} else {
			if (onSceneLoaded != null) {
				onSceneLoaded ();
			}
			SceneManager.sceneLoaded += onSceneLoadedAction;
			SceneManager.LoadScene (buildIndex);
		}
	}

	public void LoadScene(string scene) {
		LoadScene (scene, null, SceneTransitionMode.FadeInOut);
	}

	public void LoadScene(string scene, SceneTransitionMode animMode) {
		LoadScene (scene, null, animMode);
	}

	public void LoadScene(string scene, Action onSceneLoaded = null, SceneTransitionMode animMode = SceneTransitionMode.FadeInOut) {
		EventSystem.current.enabled = false;
		sceneAnimMode = animMode;

		// Loads by name always queue the main theme, so any other current track fades out.
		MusicType next = MusicType.MainTheme;
		if (MusicManager.CurrentlyPlaying != next) {
			MusicManager.FadeOut (0.5f);
			startMusicAction = () => {
				MusicManager.PlayMusicType (next);
				MusicManager.FadeIn (0.5f);
            };
		}

		if (sceneAnimMode == SceneTransitionMode.FadeOut || sceneAnimMode == SceneTransitionMode.FadeInOut) {
			ProCamera2DTransitionsFX.Instance.TransitionExit ();
			ProCamera2DTransitionsFX.Instance.OnTransitionExitEnded += () => {
				if (onSceneLoaded != null) {
					onSceneLoaded ();
				}
				ProCamera2DTransitionsFX.Instance.OnTransitionExitEnded = null; // clear out transitions
				SceneManager.sceneLoaded += onSceneLoadedAction;
				SceneManager.LoadScene (scene);
			};
		} else {
			if (onSceneLoaded != null) {
				onSceneLoaded ();
			}
			SceneManager.sceneLoaded += onSceneLoadedAction;
			SceneManager.LoadScene (scene);
		}
	}

	/// <summary>
	/// The same stored delegate is added before each load and removed in AfterSceneLoaded, so the
	/// handler runs once per load.
	/// </summary>
	static UnityEngine.Events.UnityAction<Scene, LoadSceneMode> onSceneLoadedAction = AfterSceneLoaded;
	static void AfterSceneLoaded(Scene newScene, LoadSceneMode mode) {
		SceneManager.sceneLoaded -= onSceneLoadedAction;

		if (startMusicAction != null) {
			startMusicAction ();
		}
		startMusicAction = null;

        // eventSys comes from the manager's own GameObject in Awake; the new scene is searched
        // only when that is missing.
        if (Instance.eventSys == null) {
            Instance.eventSys = FindEventSystem(newScene);
        }
        // In fade-in modes input stays disabled until the enter transition ends; otherwise it is
        // enabled right away.
        if (sceneAnimMode == SceneTransitionMode.FadeIn || sceneAnimMode == SceneTransitionMode.FadeInOut) {
			Instance.eventSys.enabled = false;
			ProCamera2DTransitionsFX.Instance.TransitionEnter ();
			ProCamera2DTransitionsFX.Instance.OnTransitionEnterEnded += () => {
				ProCamera2DTransitionsFX.Instance.OnTransitionEnterEnded = null; // clear out transitions
				Instance.eventSys.enabled = true;
			};
		} else {
			Instance.eventSys.enabled = true;
		}

		if (!LevelManager.Instance.AssistMode) {
			LevelManager.assistUsed = false;
		}


		SetLevel (newScene.buildIndex);
    }
    static SceneTransitionMode sceneAnimMode = SceneTransitionMode.FadeInOut;
    static Action startMusicAction = null;

    /// <summary>
    /// Challenge levels force assist mode off. assistUsed then starts equal to the assist setting,
    /// and playerDied is cleared for the new level.
    /// </summary>
    static void SetLevel(int sceneBuildIndex) {
        currentLevel = Level.GetByBuildIndex(sceneBuildIndex);
        currentLevel.Load();
        if (currentLevel.type.Simplify() == LevelType.Challenge) {
            LevelManager.Instance.AssistMode = false;
        }
        LevelManager.assistUsed = LevelManager.Instance.AssistMode;
        LevelManager.playerDied = false;
    }

    public static Level currentLevel {
        get; private set;
    }

    /// <summary>
    /// True for every level whose simplified type is not Menu; needs SetLevel to have run so
    /// currentLevel is set.
    /// </summary>
    public static bool isInGame {
        get {
            return currentLevel.type.Simplify() == LevelType.Menu ? false : true;
        }
    }
    

	/// <summary>
	/// Returns the first EventSystem under any root, inactive ones included, disabled so that
	/// AfterSceneLoaded decides when input returns. If the scene has none, it logs an error and
	/// returns null.
	/// </summary>
	static EventSystem FindEventSystem(Scene inScene) {
		if (Instance.eventSys == null) {
			GameObject[] roots = inScene.GetRootGameObjects ();
			foreach (GameObject root in roots) {
				EventSystem sceneEventSystem = root.GetComponentInChildren<EventSystem> (includeInactive: true); 
				if (sceneEventSystem != null) {
					sceneEventSystem.enabled = false;
					return sceneEventSystem;
				}
			}
			Debug.LogError ("Cannot find an event system in this new scene!");
			return null;
		}
		return Instance.eventSys;
	}

	/// <summary>
	/// The first instance survives scene loads; later copies destroy themselves and return before
	/// reading components.
	/// </summary>
	void Awake () {
		if ((_singleton == null) || (_singleton == this)) {
			_singleton = this;

			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
			return;
		}

		eventSys = GetComponent<EventSystem> ();
		audio = GetComponent<AudioSource> ();
	}

	void Start() {
        // The first scene is not loaded through LoadScene, so currentLevel is set here from the
        // active scene.
        SetLevel (SceneManager.GetActiveScene ().buildIndex);
    }
}
