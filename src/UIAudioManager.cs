/*
 * Plays music and the button click sound from one instance that survives scene loads. Scene loads
 * pick menu music by scene name, and once a GameManager exists Update subscribes to its pause and
 * game-over events to swap in pause, win or loss music. Clips are fetched through ResourceLoader
 * by the name of each serialized clip, and playClip only restarts playback when the clip changes.
 * Master volume maps a 0 to 1 value onto a decibel range on the mixer's exposed volume parameter
 * and is applied from PlayerPrefs at start.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class UIAudioManager : MonoBehaviour
{
    public static UIAudioManager Instance { get; private set; }

    [SerializeField] private AudioMixer audioMixer;

    [SerializeField] private AudioSource buttonClickAudio;

    [SerializeField] private AudioSource currMusicAudio;
    [SerializeField] private AudioClip rock1Clip;
    [SerializeField] private AudioClip rock2Clip;
    [SerializeField] private AudioClip pauseClip;
    [SerializeField] private AudioClip wonClip;
    [SerializeField] private AudioClip lostClip;

    [SerializeField] private float minDB = -80;

    private bool registeredToGameManager = false;

    private ResourceLoader loader;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // DontDestroyOnLoad keeps the first instance alive; copies that come with later scenes
            // destroy themselves, so only one player handles the music.
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            GameObject.Destroy(gameObject);
        }
    }

    private void Start()
    {
        if (PlayerPrefs.HasKey("masterVolume"))
        {
            float savedVolume = PlayerPrefs.GetFloat("masterVolume");
            setVolume(savedVolume);
        }
    }

    private void OnEnable()
    {
        loader = ResourceLoader.Instance;
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneUnloaded -= OnSceneUnloaded;

        if(GameManager.Instance != null && registeredToGameManager)
        {
            GameManager.Instance.OnGamePaused -= OnGamePaused;
            GameManager.Instance.OnGameOver -= OnGameOver;
        }
        // Update subscribes again once this is enabled.
        registeredToGameManager = false;
    }

    private void Update()
    {
        // GameManager may appear after this object; polling subscribes in the first frame one is
        // present, and the flag prevents a second subscription.
        if (GameManager.Instance != null && !registeredToGameManager)
        {
            GameManager.Instance.OnGamePaused += OnGamePaused;
            GameManager.Instance.OnGameOver += OnGameOver;
            registeredToGameManager = true;
        }
        else if (GameManager.Instance == null && registeredToGameManager)
        {
            GameManager.Instance.OnGamePaused -= OnGamePaused;
            GameManager.Instance.OnGameOver -= OnGameOver;
            registeredToGameManager = false;
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // This scene gets silence rather than music.
        if(scene.name == "DestructionScene")
        {
            currMusicAudio.Stop();
            currMusicAudio.clip = null;
            return;
        }

        //sets the Music clip that will play
        string audioClipName = null;
        // MainMenu and SettingsMenu share a clip, so moving between them keeps it playing; other
        // scene names leave the current music as it is.
        if (scene.name == "MainMenu")
        {
            audioClipName = rock1Clip.name;
        }
        else if (scene.name == "SettingsMenu")
        {
            audioClipName = rock1Clip.name;
        }
        else if (scene.name == "MonsterMakerScene")
        {
            audioClipName = rock2Clip.name;
        }

        if(audioClipName != null)
        {
            // Only the serialized clip's name is used; the clip that plays comes from the loader.
            AudioClip clip = loader.LoadAudio(audioClipName);
            playClip(clip);
        }
    }

    private void OnSceneUnloaded(Scene scene)
    {
        // Leaving the end-game overlay stops the win or loss music.
        if(scene.name == "EndGameScene")
        {
            stopClip();
        }
    }

    private void OnGamePaused(bool paused)
    {
        if (paused)
        {
            AudioClip clip = loader.LoadAudio(pauseClip.name);
            playClip(clip);
        }
        else
        {
            // Resuming stops the pause music and leaves silence rather than bringing back the
            // earlier track.
            stopClip();
        }
    }

    private void OnGameOver(bool result)
    {
        AudioClip clip = null;
        if (result)
        {
            clip = loader.LoadAudio(wonClip.name);
        }
        else
        {
            clip = loader.LoadAudio(lostClip.name);
        }
        playClip(clip);
    }

    public void playClickSFX()
    {
        buttonClickAudio.Play();
    }

    /// <summary>
    /// A clip equal to the current one leaves playback running untouched; a different clip replaces
    /// it and playback starts again from that clip's beginning.
    /// </summary>
    public void playClip(AudioClip nextClip)
    {
        //is music currently playing?
        if (currMusicAudio.clip != null)
        {
            //is music currently playing the same music?
            if (currMusicAudio.clip != nextClip)
            {
                currMusicAudio.Stop();
                currMusicAudio.clip = nextClip;
                currMusicAudio.Play();
            }
        }
        else
        {
            if (currMusicAudio.clip != nextClip)
            {
                currMusicAudio.clip = nextClip;
                currMusicAudio.Play();
            }
        }
    }

    public void stopClip()
    {
        if (currMusicAudio.clip != null)
        {
            currMusicAudio.Stop();
            currMusicAudio.clip = null;
        }
    }

    public void setVolume(float volume)
    {
        float dB;
        if (volume > 0)
        {
            // Linear in volume: with minDB at -80, 0.5 gives -40 dB and 1 gives 0 dB; Mathf.Lerp
            // clamps, so values above 1 stay at 0 dB.
            dB = Mathf.Lerp(minDB, 0, Mathf.Pow(volume, 1f));
        }
        else
        {
            // Zero or negative volume goes straight to the minimum, -80 dB by default.
            dB = minDB;
        }

        audioMixer.SetFloat("volume", dB);
    }
}
