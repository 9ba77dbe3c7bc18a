/*
 * Scene-persistent singleton around the music AudioSource; isPlay holds the last requested state,
 * which GameManager's M key uses to toggle.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public static MusicManager instance;
    public bool isPlay = false;
    private AudioSource audioSource;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        audioSource = GetComponent<AudioSource>();
    }

    public void PlayMusic()
    {
        isPlay = true;
        // Checking isPlaying keeps a repeat call from restarting the track.
        if (!audioSource.isPlaying)
        {
            audioSource.Play();
        }
    }

    public void StopMusic()
    {
        isPlay = false;
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }
    }
}
