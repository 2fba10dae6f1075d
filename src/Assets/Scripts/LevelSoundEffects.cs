using UnityEngine;

// The level's music: the loop played before the start and the main loop.
public class LevelSoundEffects : MonoBehaviour
{
    public static LevelSoundEffects instance;

    public AudioClip prefaceLoop;
    public AudioClip mainLoop;

    private void Awake()
    {
        instance = this;
    }
}
