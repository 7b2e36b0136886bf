/*
 * Plays DestructionScene, with MonsterMakerScene used first where upgrades or loadouts are needed,
 * and checks the game around the fight: HUD text, pausing, the tutorial, winning and losing,
 * damage feedback, menus and music, player movement, attack input, saved biomass and sound volume.
 * play loads the scene and closes the tutorial, then returns the data folder; passing that folder
 * to a later Game.Load reopens the saved data in a fresh engine, which is how persistence is
 * tested. The music, towerMusic and vignette helpers read the scene again on every use, so they
 * show the state after the latest frame.
 */
using System.IO;
using System.Linq;
using Cinemachine;
using StarterAssets;
using TalmeTec.Points;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using Xunit;

public class DestructionTests
{
    private static string play(string folder = null)
    {
        folder = Game.Load("DestructionScene", folder);
        Game.Run("click CloseTutorialButton", "wait 0.1");
        return folder;
    }

    /// <summary>
    /// The second AudioSource on UIAudioManager carries the music; its clip name shows the current
    /// track, and it is null when no track is set.
    /// </summary>
    private static AudioSource music => UIAudioManager.Instance.GetComponents<AudioSource>()[1];
    private static AudioSource[] towerMusic => Game.FindAll<TowerBuilding>().Select(t => t.GetComponent<AudioSource>()).ToArray();
    private static Vignette vignette => Game.Find<Volume>().profile.components.OfType<Vignette>().Single();
    /// <summary>
    /// Maps a scene to the text object it shows: "PauseScene" becomes "PausedText", "TutorialScene"
    /// becomes "TutorialText" and "EndGameScene" becomes "EndGameText".
    /// </summary>
    private static bool loaded(string scene) => Game.Named(scene.Replace("Scene", "Text").Replace("Pause", "Paused")) != null;

    [Fact]
    public void HudShowsTowersAndHealthWithUpgradesPlacedOnTheGrid()
    {
        string folder = Game.Load("MonsterMakerScene");
        // Clicking the fourth shown holder with the mouse held at (300, 300), then releasing,
        // places an upgrade on the grid; the HUD below shows health of 1100 instead of 1000.
        Game.Run("value <Mouse>/position 300 300", "press <Mouse>/leftButton", "click InventoryHolder(Clone) 3", "wait 0.1", "release <Mouse>/leftButton", "wait 0.1");

        Game.Load("DestructionScene", folder);
        string screen = Program.Screen();
        Assert.Contains("TowersText: Towers 0/2", screen);
        Assert.Contains("HealthText: Health 1100/1100", screen);
    }

    [Fact]
    public void EscapePausesAndEscapeAgainResumes()
    {
        play();
        Game.Run("press <Keyboard>/escape", "wait 0.1", "release <Keyboard>/escape");
        // Pausing stops time, turns off the camera brain, frees and shows the cursor, stops the
        // tower music, plays the pause track and turns the vignette off; the second Escape undoes
        // each of these.
        Assert.Equal(0, Time.timeScale);
        Assert.False(GameManager.Instance.cinemachineBrain.enabled);
        Assert.True(loaded("PauseScene"));
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.All(towerMusic, m => Assert.False(m.isPlaying));
        Assert.Equal("pause", music.clip.name);
        Assert.False(vignette.active);

        Game.Run("press <Keyboard>/escape", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Assert.True(GameManager.Instance.cinemachineBrain.enabled);
        Assert.False(loaded("PauseScene"));
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.All(towerMusic, m => Assert.True(m.isPlaying));
        Assert.Null(music.clip);
        Assert.True(vignette.active);
        Game.NoExceptions();
    }

    [Fact]
    public void TutorialShowsOnceUntilReset()
    {
        string folder = Game.Load("DestructionScene");
        Assert.True(loaded("TutorialScene"));
        Assert.Equal(0, Time.timeScale);
        // While the tutorial shows, Escape does not open the pause screen.
        Game.Run("press <Keyboard>/escape", "wait 0.1");
        Assert.False(loaded("PauseScene"));

        Assert.True(TutorialManager.Instance.isTutorialShowing());
        // Hiding the tutorial sets the time scale back to 1.
        TutorialManager.Instance.hideTutorial();
        Game.Run("wait 0.1");
        Assert.False(loaded("TutorialScene"));
        Assert.False(TutorialManager.Instance.isTutorialShowing());
        Assert.Equal(1, Time.timeScale);

        // The same folder remembers that the tutorial was seen, until resetAllTurtorialsShown
        // clears that record.
        Game.Load("DestructionScene", folder);
        Assert.False(loaded("TutorialScene"));
        TutorialManager.Instance.resetAllTurtorialsShown();
        Game.Load("DestructionScene", folder);
        Assert.True(loaded("TutorialScene"));
    }

    [Fact]
    public void DestroyingTheLastTowerWinsTheGame()
    {
        play();
        bool? result = null;
        GameManager.Instance.OnGameOver += r => result = r;
        foreach (TowerBuilding tower in Game.FindAll<TowerBuilding>())
        {
            // 1000 damage destroys each tower, with 0.1 s between them, so the last one to fall
            // triggers the win.
            tower.takeDamage(1000, Vector3.zero);
            Game.Run("wait 0.1");
        }

        Assert.True(GameManager.Instance.isGameWon());
        Assert.True(result);
        Assert.All(Game.FindAll<AIAgent>(), a => Assert.True(a.stateMachine.isInState(AIStateId.Idle)));
        Assert.All(towerMusic, m => Assert.False(m.isPlaying));
        Assert.Equal("won", music.clip.name);
        // The game-over camera takes priority 20.
        Assert.Equal(20, Game.Find<CameraManager>().gameOverCam.Priority);
        // After the win, Escape no longer pauses, and the end screen appears between 2.5 and 3.5 s
        // later.
        Game.Run("press <Keyboard>/escape", "wait 2.5");
        Assert.False(loaded("PauseScene"));
        Assert.False(loaded("EndGameScene"));
        Game.Run("wait 1");
        Assert.True(loaded("EndGameScene"));
        Game.NoExceptions();
    }

    [Fact]
    public void DyingLosesAndFramesTheClosestEnemy()
    {
        play();
        PlayerStats player = GameManager.Instance.playerStats;
        // The closest agent is chosen by full 3D distance before the player dies; afterwards the
        // target group frames only that agent.
        AIAgent closest = Game.FindAll<AIAgent>().OrderBy(a => Vector3.Distance(a.transform.position, player.transform.position)).First();
        player.takeDamage(5000, Vector3.zero);

        Assert.True(GameManager.Instance.isGameLost());
        Assert.Equal("lost", music.clip.name);
        Assert.Equal("playerDeathSFX", player.GetComponent<AudioSource>().clip.name);
        Assert.Equal(closest.transform, Game.Find<CinemachineTargetGroup>().m_Targets.Single().target);
        Game.Run("wait 3.1");
        Assert.True(loaded("EndGameScene"));
    }

    [Fact]
    public void HealthChangesDriveVignetteAndHitSound()
    {
        play();
        PlayerStats player = GameManager.Instance.playerStats;
        AudioSource voice = player.GetComponent<AudioSource>();
        player.takeDamage(600, Vector3.zero);
        // 600 damage sets the vignette intensity to 0.3 (to three decimals) and plays the hit
        // sound.
        Assert.Equal(0.3f, vignette.intensity.value, 3);
        Assert.Equal("playerHitSFX", voice.clip.name);
        Assert.True(voice.isPlaying);

        voice.Stop();
        player.takeDamage(5, Vector3.zero);
        // After a small 5-point hit, the stopped voice stays silent and the smoothness does not
        // change within 0.2 s.
        Assert.False(voice.isPlaying);
        float smoothness = vignette.smoothness.value;
        Game.Run("wait 0.2");
        Assert.Equal(smoothness, vignette.smoothness.value);

        player.takeDamage(150, Vector3.zero);
        Game.Run("wait 0.2");
        // A further 150 damage moves the smoothness into [0.9, 1] within 0.2 s.
        Assert.InRange(vignette.smoothness.value, 0.9f, 1f);
        Assert.NotEqual(smoothness, vignette.smoothness.value);
    }

    [Fact]
    public void MenuMusicQuitAndVolume()
    {
        string folder = Game.NewFolder();
        // The engine is reset in a new folder so that masterVolume can be saved before the scene's
        // first load.
        UnityEngine.PlayerLoop.Engine.Reset(folder);
        PlayerPrefs.SetFloat("masterVolume", 0.5f);
        Game.Load("DestructionScene", folder);
        AudioMixer mixer = (AudioMixer)typeof(UIAudioManager).GetField("audioMixer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(UIAudioManager.Instance);
        Assert.True(mixer.GetFloat("volume", out float dB));
        // The stored 0.5 shows up as -40 dB on the mixer's exposed "volume" parameter, read from
        // the private audioMixer field.
        Assert.Equal(-40f, dB, 3);
        Assert.Null(music.clip);

        // Leaving for the menu from the pause screen puts the time scale back to 1 and starts
        // rock1; MonsterMakerScene switches to rock2, and DestructionScene clears the track.
        Game.Run("click CloseTutorialButton", "press <Keyboard>/escape", "wait 0.1", "click MenuButton", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal("rock1", music.clip.name);
        Assert.True(music.isPlaying);

        SceneManager.LoadScene("MonsterMakerScene");
        Assert.Equal("rock2", music.clip.name);
        SceneManager.LoadScene("DestructionScene");
        Assert.Null(music.clip);

        bool quit = false;
        Application.quitting += () => quit = true;
        // quitGame raises Application.quitting.
        GameManager.Instance.quitGame();
        Assert.True(quit);
    }

    [Fact]
    public void PlayerWalksTurnsAndDashes()
    {
        play();
        Transform player = GameManager.Instance.playerStats.transform;
        Game.Run("press <Keyboard>/w", "wait 1", "release <Keyboard>/w", "wait 0.1");
        // One second of W moves the player about 5 units forward along z.
        Assert.InRange(player.position.z, 4.5f, 5.5f);

        Game.Run("value <Mouse>/delta 300 0", "wait 0.1");
        // A mouse delta of 300 turns the player to a yaw of 30°.
        Assert.Equal(30f, player.eulerAngles.y, 3);

        Vector3 before = player.position;
        Game.Run("press <Keyboard>/w", "press <Keyboard>/space", "wait 0.24", "release <Keyboard>/w", "release <Keyboard>/space", "wait 0.1");
        // The dash distance must lie between 90% of 0.24 s × 5 × the dash multiplier and the same
        // product taken over 0.26 s, allowing for one frame either way.
        Assert.InRange(Vector3.Distance(before, player.position), 0.24f * 5 * Constants.BASE_DASH_SPEED_MULTIPLIER * 0.9f, 0.26f * 5 * Constants.BASE_DASH_SPEED_MULTIPLIER);
    }

    [Fact]
    public void ReEnabledInputStartsAnAttackOnce()
    {
        play();
        int starts = 0;
        InputManager.Instance.OnAttackStarted[0] += () => starts++;
        // Turning the input manager off and on again must not subscribe twice, so one press starts
        // exactly one attack.
        InputManager.Instance.enabled = false;
        InputManager.Instance.enabled = true;
        Game.Run("press <Mouse>/leftButton", "wait 0.1");
        Assert.Equal(1, starts);
    }

    [Fact]
    public void KillingAnEnemySavesItsBiomass()
    {
        string folder = play();
        AIAgent agent = Game.Find<AIAgent>();
        // Killing the agent saves its biomass at once, so reloading the folder shows exactly that
        // many points.
        agent.takeDamage(10000, Vector3.zero);
        Game.Load("DestructionScene", folder);
        Assert.True(PointSystem.Instance.CheckIsSufficientPoint(agent.config.biomassValue));
        Assert.False(PointSystem.Instance.CheckIsSufficientPoint(agent.config.biomassValue + 1));
    }

    [Fact]
    public void ImpactSoundsPlayAtTheMasterVolume()
    {
        play();
        // A one-second mono clip: 44100 samples at 44100 Hz.
        AudioClip impact = AudioClip.Create("Impact", 44100, 1, 44100, false);
        AudioManager.Instance.playSFXAtPoint(impact, Vector3.one, 0.5f);
        // Unity plays a clip at a point through a temporary object named "One shot audio"; its
        // volume must be 0.5.
        Assert.Equal(0.5f, Game.Named("One shot audio").GetComponent<AudioSource>().volume);
    }
}
