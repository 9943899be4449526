using UnityEngine;

/// <summary>
/// The named sounds and music of the "Prefabs/AudioManager" prefab; each gets its AudioSource in
/// Awake, and the saved CommonScript music and sound state (1 on, 2 muted) applies at once. The
/// newest instance is <see cref="instance"/>. The prefab gives: sounds and music, each entry with
/// name, clip, volume, pitch and loop (sounds[2] the result star, sounds[7] the level end).
/// </summary>
public class AudioManager : MonoBehaviour
{
    #region Public_Fields
    public static AudioManager instance;

    public Sounds[] sounds;
    public Sounds[] music;
    #endregion

    private void Awake()
    {
        instance = this;
        foreach (Sounds s in sounds)
        {
            AddSource(s);
        }
        foreach (Sounds s in music)
        {
            AddSource(s);
        }

        if (CommonScript.i.music == 2)
        {
            MuteAllMusic();
        }
        if (CommonScript.i.sound == 2)
        {
            MuteAllSounds();
        }
    }

    private void AddSource(Sounds s)
    {
        s.source = gameObject.AddComponent<AudioSource>();
        s.source.clip = s.clip;
        s.source.volume = s.volume;
        s.source.pitch = s.pitch;
        s.source.loop = s.loop;
    }

    /// <summary>
    /// A name not among the sounds plays nothing.
    /// </summary>
    public void PlaySound(string name)
    {
        foreach (Sounds s in sounds)
        {
            if (s.name == name)
            {
                s.source.Play();
                return;
            }
        }
    }

    public void MuteAllMusic()
    {
        SetMute(music, true);
    }

    public void EnableAllMusic()
    {
        SetMute(music, false);
    }

    public void MuteAllSounds()
    {
        SetMute(sounds, true);
    }

    public void EnableAllSounds()
    {
        SetMute(sounds, false);
    }

    private static void SetMute(Sounds[] list, bool mute)
    {
        foreach (Sounds s in list)
        {
            s.source.mute = mute;
        }
    }
}
