using UnityEngine;

/// <summary>
/// Plays the game's sounds through one AudioSource; the clips are indexed by SoundType.
/// </summary>
public class MusicManager : MonoBehaviour
{
    private static MusicManager instance;
    public static MusicManager Instance
    {
        get
        {
            return instance;
        }
    }

    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private AudioClip[] sounds = new AudioClip[0];

    void Awake()
    {
        instance = this;
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
    }

    public void PlaySound(SoundType _type)
    {
        if ((int)_type < sounds.Length)
        {
            PlaySound(sounds[(int)_type]);
        }
    }

    public void PlaySound(AudioClip _clip)
    {
        if (_clip != null)
        {
            audioSource.PlayOneShot(_clip);
        }
    }
}
