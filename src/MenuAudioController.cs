using UnityEngine;

/// <summary>
/// Sounds and music of the "menu" scene. A clip plays only while the player data's sounds are on,
/// the music only while its music is on. Its two AudioSources are made in Awake, so it must sit on
/// an object that is active when the scene starts. The scene gives: soundAnimOut, soundAnimIn,
/// soundButton, soundAnimSmall, soundCoin and music (the looping menu clip).
/// </summary>
public class MenuAudioController : MonoBehaviour
{
    public AudioClip soundAnimOut;
    public AudioClip soundAnimIn;
    public AudioClip soundButton;
    public AudioClip soundAnimSmall;
    public AudioClip soundCoin;
    [SerializeField] private AudioClip music;

    private AudioSource soundSource;
    private AudioSource musicSource;

    private void Awake()
    {
        soundSource = gameObject.AddComponent<AudioSource>();
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.clip = music;
        musicSource.loop = true;
    }

    public void PlaySounds(AudioClip clip)
    {
        if (DataController.PlayerData.IsSounds())
        {
            soundSource.clip = clip;
            soundSource.Play();
        }
    }

    public bool IsMusicPlaying()
    {
        return musicSource.isPlaying;
    }

    public void PlayMusic()
    {
        if (DataController.PlayerData.IsMusic())
        {
            musicSource.Play();
        }
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }
}
