/*
 * Drives a URP vignette from player health: it darkens as health falls and, below a threshold, its
 * smoothness pulses every frame. Start reads the Vignette override from the assigned Volume
 * profile and subscribes, through the GameManager, to the player's health changes and to pause.
 * The vignette is turned off while paused and once the game is over.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using StarterAssets;

public class PostProcessingManager : MonoBehaviour
{
    public static PostProcessingManager Instance { get; private set; }

    [SerializeField] private Volume volume;
    private Vignette vignette;

    [SerializeField, Range(0, 1)] private float maxVignetteIntensity = 0.5f;

    [SerializeField, Range(0, 1)] private float lowHealthPulsePercent = 0.25f;
    [SerializeField, Range(0, 1)] private float lowHealthPulseRange = 0.10f;
    [SerializeField] private float lowHealthPulseScale = 1;

    private bool lowHealth;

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
        if (volume != null && volume.profile != null)
        {
            // Without a profile or a Vignette override, vignette stays null and the health and
            // pause handlers do nothing.
            if (volume.profile.TryGet<Vignette>(out var vig))
            {
                vignette = vig;
            }
        }

        gameManager = GameManager.Instance;
        gameManager.playerStats.OnHealthChanged += onHealthChanged;

        gameManager.OnGamePaused += onGamePaused;
    }

    private void OnDestroy()
    {
        // A copy destroyed in Awake never ran Start, so it holds no game manager.
        if (gameManager)
        {
            gameManager.playerStats.OnHealthChanged -= onHealthChanged;
            gameManager.OnGamePaused -= onGamePaused;
        }
    }

    private void Update()
    {
        if (gameManager.isGameOver())
        {
            if (vignette != null)
                vignette.active = false;
        }
        else
        {
            // lowHealth is only set while a vignette exists, so this branch never runs without
            // one.
            if (lowHealth)
            {
                // Smoothness swings between 1 - range and 1: with range 0.10 it moves from 0.9 to
                // 1.0, repeating every pi / lowHealthPulseScale seconds because the absolute sine
                // has that period.
                float minIntensity = 1 - lowHealthPulseRange;
                float maxIntensity =
                    (lowHealthPulseRange * (float)Math.Abs(Math.Sin(Time.time * lowHealthPulseScale))) + minIntensity;
                vignette.smoothness.Override(maxIntensity);
            }
        }
    }

    private void onHealthChanged((int, int) health, AudioSource source)
    {
        if (vignette != null)
        {
            // Health arrives as (current, max).
            float healthPercent = (float)health.Item1 / health.Item2;
            // Intensity runs opposite to health: with the default 0.5 maximum, full health gives
            // 0, half health 0.25 and zero health 0.5.
            var vigIntensity = Mathf.Lerp(maxVignetteIntensity, 0, healthPercent);
            vignette.intensity.Override(vigIntensity);
            // With the default 0.25 threshold, 25 of 100 health starts the pulse.
            lowHealth = healthPercent <= lowHealthPulsePercent;
        }
    }

    private void onGamePaused(bool enabled)
    {
        // Resuming turns it back on, but once the game is over Update turns it off again every
        // frame.
        if (vignette != null)
            vignette.active = !enabled;
    }
}
