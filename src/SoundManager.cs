using UnityEngine;

/// <summary>
/// The level's sound player: Play(n) and PlayOther(n) play the n-th clip of Sounds or OtherSounds
/// through the AudioSource on this object.
/// </summary>
public class SoundManager : MonoBehaviour
{
    [SerializeField] private AudioClip[] Sounds;
    [SerializeField] private AudioClip[] OtherSounds;

    private AudioSource audioS;
    private static SoundManager instance;

    private void Awake()
    {
        instance = this;
        audioS = transform.GetComponent<AudioSource>();
    }

    public static void Play(int n)
    {
        instance.audioS.clip = instance.Sounds[n];
        instance.audioS.Play();
    }

    public static void PlayOther(int n)
    {
        instance.audioS.clip = instance.OtherSounds[n];
        instance.audioS.Play();
    }
}
