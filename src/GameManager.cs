/*
 * Central match state for the gameplay scene: a single instance tracks towers, pause, tutorial and
 * win or loss, and rebroadcasts them through public Action events that the UI, audio and
 * post-processing managers subscribe to. Start hooks escape input, AI deaths and player death into
 * it, and an Invoke runs delayedStart after Start has returned to send the first tower count. A
 * win comes from destroying every registered tower and a loss from the player's death event, and
 * both go through gameOver. Pausing sets Time.timeScale to 0 and disables the Cinemachine brain,
 * and a tutorial reuses that freeze without raising the pause event.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using TalmeTec.Points;
using StarterAssets;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    // HUD
    public HUD hud;

    // Player Stats
    public PlayerStats playerStats;

    // Cinemachine
    public CinemachineBrain cinemachineBrain;

    // Events
    public Action<TowerBuilding, int, int> OnTowerDestroyed;
    public Action<SpecialBuilding> OnSpecialBuildingDestroyed;
    public Action<bool> OnGameOver;
    public Action<bool> OnGamePaused;
    public Action<bool> OnTutorial;

    // Heuristic
    private List<TowerBuilding> towerBuildings;
    private int maxTowers;
    private int towersDestroyed;

    // State
    private bool isTutorialUp;
    private bool isPaused;
    private bool isOver;
    private bool isWon;

    // Cached
    private InputManager inputManager;
    private AIManager aiManager;

    /// <summary>
    /// Keeps the first instance as Instance; any later copy destroys its own GameObject.
    /// </summary>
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
        hud.show();

        inputManager = InputManager.Instance;
        inputManager.OnEscTriggered += onEscTriggered;

        aiManager = AIManager.Instance;
        aiManager.OnAIDeath += onEnemyDeath;
        
        towerBuildings = new List<TowerBuilding>();
        playerStats.OnDeath += onPlayerDeath;

        Invoke("delayedStart", 0.001f);
        
    }

    private void OnDestroy()
    {
        // A copy destroyed in Awake never ran Start, so it holds neither manager.
        if (inputManager)
        {
            inputManager.OnEscTriggered -= onEscTriggered;
        }
        if (aiManager)
        {
            aiManager.OnAIDeath -= onEnemyDeath;
        }

        if (playerStats)
        {
            playerStats.OnDeath -= onPlayerDeath;
        }
    }

    /// <summary>
    /// maxTowers counts registrations and is the win target; calls must come after Start has
    /// created the list.
    /// </summary>
    public void registerTowerBuilding(TowerBuilding towerBuilding)
    {
        maxTowers++;
        towerBuildings.Add(towerBuilding);
    }

    public void towerBuildingDestroyed(TowerBuilding towerBuilding)
    {
        towersDestroyed++;
        towerBuildings.Remove(towerBuilding);
        // Subscribers receive the running count and the total, e.g. (tower, 1, 3) after the first
        // of three towers falls.
        OnTowerDestroyed?.Invoke(towerBuilding, towersDestroyed, maxTowers);

        // Equality with maxTowers is the win test: with 3 registered towers the third destruction
        // makes towersDestroyed 3 and ends the game as a win. If no tower is ever registered, this
        // method never runs and no win comes from towers.
        if (towersDestroyed == maxTowers)
        {
            gameOver(true);
        }
    }

    public void specialBuildingDestroyed(SpecialBuilding specialBuilding)
    {
        OnSpecialBuildingDestroyed?.Invoke(specialBuilding);
    }

    public void pauseGame()
    {
        pauseLite();
        OnGamePaused?.Invoke(isPaused);
    }

    public void resumeGame()
    {
        resumeLite();
        OnGamePaused?.Invoke(isPaused);
    }

    /// <summary>
    /// Uses the lite freeze so OnGamePaused listeners stay quiet; isPaused is still true while the
    /// tutorial is up.
    /// </summary>
    public void tutorialShow()
    {
        pauseLite();
        isTutorialUp = true;
        OnTutorial?.Invoke(isTutorialUp);
    }

    public void tutorialHide()
    {
        resumeLite();
        isTutorialUp = false;
        OnTutorial?.Invoke(isTutorialUp);
    }

    public bool isGamePaused()
    {
        return isPaused;
    }

    /// <summary>
    /// Both results stay false until gameOver has run.
    /// </summary>
    public bool isGameWon()
    {
        return isOver && isWon;
    }

    public bool isGameLost()
    {
        return isOver && !isWon;
    }

    public void returnToMenu()
    {
        // Time.timeScale is global and survives scene loads, so a paused game would otherwise open
        // the menu frozen.
        Time.timeScale = 1;
        SceneManager.LoadScene("MainMenu");
    }

    public void quitGame()
    {
        Application.Quit();
    }
    
    /// <summary>
    /// State is set before invoking so listeners that query isGameWon or isGameLost see the new
    /// result.
    /// </summary>
    public void gameOver(bool result)
    {
        isOver = true;
        isWon = result;
        OnGameOver?.Invoke(result);
    }

    public bool isGameOver()
    {
        return isOver;
    }

    public void onEnemyDeath(AIAgent agent)
    {
        // Each AI death adds that agent's configured biomass to the point total.
        PointSystem.Instance.AddPoint(agent.config.biomassValue);
    }
    
    private void onEscTriggered()
    {
        // Escape does nothing once the game is over or while a tutorial holds the freeze;
        // otherwise it toggles pause.
        if (isOver || isTutorialUp)
        {
            return;
        }
        else if (!isPaused)
        {
            pauseGame();
        }
        else
        {
            resumeGame();
        }
    }

    private void onPlayerDeath(Vector3 direction, AudioSource audioSource)
    {
        gameOver(false);
    }

    private void delayedStart()
    {
        playerStats.delayedStart();
        // A null tower with the current counts acts as an initial broadcast, e.g. (null, 0, 3), so
        // listeners can show the total before any tower falls.
        OnTowerDestroyed?.Invoke(null, towersDestroyed, maxTowers);
    }
    
    /// <summary>
    /// Freezes time and the camera brain without raising events; callers decide which event to
    /// send.
    /// </summary>
    private void pauseLite()
    {
        isPaused = true;
        Time.timeScale = 0;
        cinemachineBrain.enabled = false;
    }

    private void resumeLite()
    {
        isPaused = false;
        Time.timeScale = 1;
        cinemachineBrain.enabled = true;
    }
}
