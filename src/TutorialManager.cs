/*
 * Shows a scene's tutorial once per player: each TutorialType maps to a PlayerPrefs key, and
 * shortly after Start the configured type's key is checked, written and the show event raised.
 * Showing and hiding are UnityEvents wired in the inspector, and hideTutorial clears the showing
 * flag. Type None never shows and never touches PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class TutorialManager : MonoBehaviour
{
    public static TutorialManager Instance { get; private set; }

    public enum TutorialType
    {
        None,
        MonsterMaker,
        Gameplay
    }

    /// <summary>
    /// One key per TutorialType value, index 0 being None.
    /// </summary>
    string[] playerPrefStrings = new string[Enum.GetValues(typeof(TutorialManager.TutorialType)).Length];

    [SerializeField] private TutorialType tutorialType;

    [SerializeField] private bool resetPlayerPref;

    [SerializeField] private UnityEvent onShowTutorial;
    [SerializeField] private UnityEvent onHideTutorial;

    private bool tutorialShowing;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            GameObject.Destroy(gameObject);
        }
    }

    private void Start()
    {
        for (int i = 0; i < Enum.GetValues(typeof(TutorialManager.TutorialType)).Length; i++)
        {
            string enumString = Enum.GetName(typeof(TutorialManager.TutorialType), i);
            // Keys are the enum name plus a suffix, e.g. "GameplayTutorialShown" for Gameplay.
            playerPrefStrings[i] = enumString + "TutorialShown";
        }

        // Runs after the keys are built because the reset reads them; it clears only this scene's
        // type, so that tutorial shows again.
        if (resetPlayerPref)
        {
            resetTutorialShown();
        }

        // Invoke because we want all other managers to start
        Invoke("delayedStart", 0.001f);
    }

    public bool isTutorialShowing()
    {
        return tutorialShowing;
    }

    public void resetAllTurtorialsShown()
    {
        // Starts at 1 to skip None, which never has a key written.
        for (int i = 1; i < Enum.GetValues(typeof(TutorialManager.TutorialType)).Length; i++)
        {
            PlayerPrefs.DeleteKey(playerPrefStrings[i]);
        }
    }

    public void hideTutorial()
    {
        tutorialShowing = false;
        onHideTutorial?.Invoke();
    }

    private void delayedStart()
    {
        if (!hasTutorialShown())
        {
            // The key is written before showing, so the tutorial counts as seen even if the player
            // leaves during it.
            setTutorialShown();
            showTutorial();
            tutorialShowing = true;
        }
    }

    private bool hasTutorialShown()
    {
        if (tutorialType == TutorialType.None)
        {
            return true;
        }

        // Only the key's presence matters, not its stored value.
        return PlayerPrefs.HasKey(playerPrefStrings[(int)tutorialType]);
    }

    private void setTutorialShown()
    {
        if (tutorialType == TutorialType.None)
        {
            return;
        }

        PlayerPrefs.SetInt(playerPrefStrings[(int)tutorialType], 1);
    }

    private void resetTutorialShown()
    {
        if (tutorialType == TutorialType.None)
        {
            return;
        }

        PlayerPrefs.DeleteKey(playerPrefStrings[(int)tutorialType]);
    }

    private void showTutorial()
    {
        onShowTutorial?.Invoke();
    }
}
