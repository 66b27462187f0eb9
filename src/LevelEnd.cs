/*
 * Ends the level when the player reaches this tile, optionally only after the player stops and/or
 * presses Use. EndLevel switches the UI to GameWin, folds assist and death flags into the current
 * level's Completion, re-runs unlock rules and achievements, and saves the game. A static
 * hasTriggered flag, reset in each instance's Start, keeps the ending from running twice.
 */
using UnityEngine;


public class LevelEnd : PlayerResponder {

    public GameObject LevelGoalParticle;

    /// <summary>
    /// Static, so it is shared by every LevelEnd: the first one to fire blocks all the others.
    /// </summary>
    private static bool hasTriggered = false;

    public bool requirePlayerToStop = true;

    public bool requireUse = false;

    private AudioSource audio;

    protected override void Start()
    {
        base.Start();

        audio = GetComponent<AudioSource>();

        hasTriggered = false;
    }

    public override void OnPlayerEnter() {
        if (requireUse) {
            // The Use prompt is shown on enter and hidden on exit only when input is required.
            UsableObjectWindow.Show(true);
        }

        base.OnPlayerEnter();
    }

    public override void OnPlayerStay()
    {
        base.OnPlayerStay();

        // There are four cases: stop and Use both required, only stop, only Use, or neither. Each
        // ends the level in the frame its conditions hold, and Use counts only in the frame the
        // button goes down.
        if (requirePlayerToStop) {
            if (Player.Instance.mover.isMoving == false) {
                if (requireUse) {
                    if (hInput.GetButtonDown("Use")) {
                        EndLevel();
                    }
                }
                else {
                    EndLevel();
                }
            }
        }
        else if (requireUse) {
            if (hInput.GetButtonDown("Use")) {
                EndLevel();
            }
        }
        else {
            EndLevel();
        }
    }

    public override void OnPlayerExit() {
        if (requireUse) {
            UsableObjectWindow.Show(false);
        }

        base.OnPlayerExit();
    }

    public void EndLevel() {

        if (hasTriggered == true) { return; }

        if (audio != null) {
            audio.Play();
        }

        UIManager.Instance.State = MenuState.GameWin;

        // Completion is built on a local copy and written back once. It is first marked Completed,
        // then gains NoAssist if assistUsed is false and NoDeaths if playerDied is false.
        Completion lvlCompletion = UIManager.currentLevel.UserCompletion;

        lvlCompletion = lvlCompletion.SetUnlockState(Level.UnlockState.Completed);

        if (LevelManager.assistUsed == false) {
            lvlCompletion = lvlCompletion.Set(Completion.NoAssist);
        }

        if (LevelManager.playerDied == false) {
            lvlCompletion = lvlCompletion.Set(Completion.NoDeaths);
        }

        UIManager.currentLevel.UserCompletion = lvlCompletion;

        // Unlock rules run before the save, so a newly opened next level is stored too.
        Level.EvaluateAllLevelRequirements();

        AchievementManager.Instance.EvaluateLevelCompletion();

        SaveManager.Instance.SaveGame();

        // Set only after the save, so every earlier step runs on the first trigger.
        hasTriggered = true;

        if (LevelGoalParticle != null) {
            Instantiate(LevelGoalParticle, this.transform.position, this.transform.rotation);
        }

        if (Player.Instance != null) {
            Player.Instance.animator.HideSprite(true);
        }
    }
}
