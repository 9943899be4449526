/*
 * Serializable Inspector settings for one named clip, with volume and pitch sliders and a hidden
 * AudioSource.
 */
using UnityEngine;

[System.Serializable]
public class Sounds
{
    #region Public_Fields
    public string name;
    public AudioClip clip;
    [Range(0f, 1f)] //Will create a slider 
    public float volume;
    [Range(0.1f, 3f)] //Same here
    public float pitch;
    public bool loop;
    [HideInInspector]
    public AudioSource source;
    #endregion

}
