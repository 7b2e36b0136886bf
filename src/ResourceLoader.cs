using UnityEngine;

/// <summary>
/// Loads assets from Resources by name. The single instance exists from the first use of the
/// class, so scene objects can take it as early as their Awake or OnEnable.
/// </summary>
public class ResourceLoader
{
    public static ResourceLoader Instance { get; } = new ResourceLoader();

    private ResourceLoader()
    {
    }

    /** Loads the audio clip with this name from Resources */
    public AudioClip LoadAudio(string name)
    {
        return Resources.Load<AudioClip>(name);
    }
}
