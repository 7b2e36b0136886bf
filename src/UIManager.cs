/*
 * Shows the tutorial, pause and end-game screens one at a time as scenes loaded additively over
 * gameplay, in response to GameManager events. currentAdditiveUI records which overlay is up, and
 * switching unloads it before loading the next. The scene load and unload callbacks free the
 * cursor while an overlay is current and lock it again once none is. Game over loads the end-game
 * overlay after a delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance { get; private set; }

    [SerializeField] private float endGameDelay = 3;

    public enum AdditiveUI
    { Tutorial, Pause, EndGame, None }
    private AdditiveUI currentAdditiveUI = AdditiveUI.None;
    /// <summary>
    /// Ordered to match AdditiveUI, so an enum value indexes its scene; None has no entry and is
    /// never used as an index.
    /// </summary>
    private string[] sceneNames = new string[] { "TutorialScene", "PauseScene", "EndGameScene" };

    private GameManager gameManager;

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
        gameManager = GameManager.Instance;
        gameManager.OnTutorial += onTutorial;
        gameManager.OnGamePaused += onGamePaused;
        gameManager.OnGameOver += onGameOver;

        SceneManager.sceneLoaded += onSceneLoaded;
        SceneManager.sceneUnloaded += onSceneUnloaded;

        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= onSceneLoaded;
        SceneManager.sceneUnloaded -= onSceneUnloaded;

        gameManager.OnTutorial -= onTutorial;
        gameManager.OnGamePaused -= onGamePaused;
        gameManager.OnGameOver -= onGameOver;

        // An overlay still open is unloaded along with this object; otherwise the cursor is
        // released for whatever scene follows.
        if (currentAdditiveUI != AdditiveUI.None)
        {
            SceneManager.UnloadSceneAsync(sceneNames[(int)currentAdditiveUI]);
        }
        else
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
    }

    public void onGameOver(bool result)
    {
        // WaitForSeconds counts scaled time, so by default 3 seconds of game time pass before the
        // end-game overlay appears.
        StartCoroutine(delayedChangeScene(AdditiveUI.EndGame, endGameDelay));
    }

    private void changeScene(AdditiveUI newScene)
    {
        // Only one overlay is kept: the current one is unloaded before currentAdditiveUI changes.
        if (currentAdditiveUI != AdditiveUI.None)
        {
            SceneManager.UnloadSceneAsync(sceneNames[(int)currentAdditiveUI]);
        }

        currentAdditiveUI = newScene;

        if (currentAdditiveUI != AdditiveUI.None)
        {
            SceneManager.LoadScene(sceneNames[(int)currentAdditiveUI], LoadSceneMode.Additive);
        }
        else
        {
            Application.runInBackground = false;
        }
    }

    private void onGamePaused(bool paused)
    {
        if (paused)
        {
            changeScene(AdditiveUI.Pause);
        }
        else
        {
            // Unpausing only removes the pause overlay, so resuming cannot close the tutorial or
            // end-game screen.
            if (currentAdditiveUI == AdditiveUI.Pause)
            {
                changeScene(AdditiveUI.None);
            }
        }
    }

    private void onTutorial(bool show)
    {
        if (show)
        {
            changeScene(AdditiveUI.Tutorial);
        }
        else
        {
            if (currentAdditiveUI == AdditiveUI.Tutorial)
            {
                changeScene(AdditiveUI.None);
            }
        }
    }

    private IEnumerator delayedChangeScene(AdditiveUI newScene, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        changeScene(newScene);
    }

    private void onSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Any scene loaded while an overlay is current frees the cursor for that overlay's
        // buttons.
        if (currentAdditiveUI != AdditiveUI.None)
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
    }

    private void onSceneUnloaded(Scene scene)
    {
        // Runs when an unload finishes; with no overlay left, the cursor is locked for gameplay
        // again.
        if (currentAdditiveUI == AdditiveUI.None)
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;

            Application.runInBackground = true;

        }

    }
}
