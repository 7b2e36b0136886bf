/*
 * Plays the game's music and sound effects in response to events raised by the game manager, the
 * player's stats and the AI manager. OnEnable subscribes the handlers and reads a saved master
 * volume; OnDisable removes them for whichever managers still exist. The tower music sources start
 * in Start, pause and resume with the game's pause state, and stop at game over. AI hit and death
 * sounds play on each agent's own audio source at a random pitch. Only the first instance is kept,
 * and later copies destroy themselves in Awake.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [SerializeField] private AudioSource canvasSource;
    [SerializeField] private AudioClip frenzyMusic;

    [SerializeField] private AudioClip playerHitSFX;
    [SerializeField] private AudioClip playerDeathSFX;
    [SerializeField] private AudioClip winMusic;
    [SerializeField] private AudioClip loseMusic;
    // these are used to randomize the pitch of the hit and death sfx
    [SerializeField] private float minPitch = 0.5f;
    [SerializeField] private float maxPitch = 1.5f;

    [SerializeField] private List<AudioSource> towerMusicSource = new List<AudioSource>();
    [EnumArray(typeof(AIAgentType))]
    public AudioClip[] aiDeathSFX = new AudioClip[Enum.GetValues(typeof(AIAgentType)).Length];
    [EnumArray(typeof(AIAgentType))]
    public AudioClip[] aiHurtSFX = new AudioClip[Enum.GetValues(typeof(AIAgentType)).Length];

    public static AudioManager Instance { get; private set; }

    /** Full volume until a saved master volume replaces it */
    private float volume = 1f;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            return;
        }

        Destroy(gameObject);
    }

    void Start()
    {
        startTowerMusic();
    }

    private void OnEnable()
    {
        // Subscribing here reads GameManager.Instance and AIManager.Instance directly, so both
        // singletons must already be assigned when this component is enabled.
        GameManager.Instance.playerStats.OnDeath += playDeathFX;
        GameManager.Instance.OnGameOver += onGameOver;
        GameManager.Instance.OnGamePaused += onGamePaused;
        AIManager.Instance.OnAIDeath += playAIDeathSFX;
        GameManager.Instance.playerStats.OnHealthChanged += playHealthChangedFX;
        AIManager.Instance.OnAIHit += playAIHitSFX;

        // wait for main menu to loaded volume file
        if (PlayerPrefs.HasKey("masterVolume"))
        {
            volume = PlayerPrefs.GetFloat("masterVolume");
        }
    }

    private void OnDisable()
    {
        // Each manager is checked on its own because either one may already be destroyed when this
        // component is disabled, and only the still-existing side is unsubscribed.
        if (GameManager.Instance)
        {
            GameManager.Instance.playerStats.OnDeath -= playDeathFX;
            GameManager.Instance.OnGameOver -= onGameOver;
            GameManager.Instance.OnGamePaused -= onGamePaused;
            GameManager.Instance.playerStats.OnHealthChanged -= playHealthChangedFX;
        }
        if (AIManager.Instance)
        {
            AIManager.Instance.OnAIDeath -= playAIDeathSFX;
            AIManager.Instance.OnAIHit -= playAIHitSFX;
        }
    }

    private void playHealthChangedFX((int, int) ratio, AudioSource source)
    {
        // The ratio is current over max, taken as a float so the division is not an integer
        // division.
        float currRatio = ratio.Item1 / (float)ratio.Item2;
        // The sound plays when the health percentage lands within 0.5 of a multiple of ten, except
        // at empty or full health. For example, 50 of 100 gives 50, with remainder 0, so it plays;
        // 55 of 100 gives remainder about 5, so it stays silent.
        if ((currRatio * 100.0f % 10 - 0.5) <= 0 && currRatio != 0 && currRatio != 1)
        {
            source.clip = playerHitSFX;
            source.Play();
        }
    }

    private void playDeathFX(Vector3 vector, AudioSource source)
    {
        source.clip = playerDeathSFX;
        source.Play();
    }

    private void playAIDeathSFX(AIAgent agent)
    {
        if (agent != null)
        {
            agent.audioSource.clip = aiDeathSFX[(int)agent.type];
            // Random.Range with floats can return any value from minPitch to maxPitch, so repeated
            // hits on the same type sound slightly different.
            agent.audioSource.pitch = UnityEngine.Random.Range(minPitch, maxPitch);
            agent.audioSource.Play();
        }
    }

    private void playAIHitSFX(AIAgent agent)
    {
        if (agent != null)
        {
            agent.audioSource.clip = aiHurtSFX[(int)agent.type];
            agent.audioSource.pitch = UnityEngine.Random.Range(minPitch, maxPitch);
            agent.audioSource.Play();
        }
    }

    public void startTowerMusic()
    {
        foreach (AudioSource audio in towerMusicSource)
        {
            // Sources that are missing or have no clip are skipped, so an empty slot in the list
            // does nothing.
            if (audio != null && audio.clip != null) audio.Play();
        }
    }

    private void stopTowerMusic()
    {
        foreach (AudioSource audio in towerMusicSource)
        {
            if (audio != null && audio.clip != null) audio.Stop();
        }
    }

    private void pauseTowerMusic()
    {
        foreach (AudioSource audio in towerMusicSource)
        {
            if (audio != null && audio.clip != null) audio.Pause();
        }
    }

    private void resumeTowerMusic()
    {
        foreach (AudioSource audio in towerMusicSource)
        {
            // UnPause continues each source from where pauseTowerMusic stopped it, rather than
            // restarting the clip.
            if (audio != null && audio.clip != null) audio.UnPause();
        }
    }

    public void playFrenzyMusic()
    {
        canvasSource.clip = frenzyMusic;
        canvasSource.Play();
    }

    public void playSFX(AudioSource audio)
    {
        if (audio != null && audio.clip != null)
        {
            audio.Play();
        }
    }

    public void playSFXAtPoint(AudioClip audio, Vector3 position, float localVolume = 1f)
    {
        if (audio != null)
        {
            // The clip's volume is the saved master volume times localVolume; for example, a
            // master volume of 0.8 with localVolume 0.5 gives 0.4.
            AudioSource.PlayClipAtPoint(audio, position, volume * localVolume);
        }
    }

    private void onGameOver(bool result)
    {
        stopTowerMusic();
    }

    private void onGamePaused(bool paused)
    {
        if (paused) pauseTowerMusic();
        else resumeTowerMusic();
    }
}
