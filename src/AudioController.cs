using UnityEngine;

/// <summary>
/// Sounds of the level scene's dialogs; a clip plays only while the player data's sounds are on.
/// The newest instance is Instance; its AudioSource is made in Awake. The scene gives: soundButton.
/// </summary>
public class AudioController : MonoBehaviour
{
    public static AudioController Instance { get; private set; }

    public AudioClip soundButton;

    private AudioSource source;

    private void Awake()
    {
        Instance = this;
        source = gameObject.AddComponent<AudioSource>();
    }

    public void PlaySound(AudioClip clip)
    {
        if (DataController.PlayerData.IsSounds())
        {
            source.clip = clip;
            source.Play();
        }
    }
}
