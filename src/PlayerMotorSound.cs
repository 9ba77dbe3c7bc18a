/*
 * Starts or stops the AudioSource on this object, checking isPlaying first so a repeat call leaves
 * it as it is.
 */
using UnityEngine;

public class PlayerMotorSound : MonoBehaviour
{
    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();        
    }
   
    public void PlayMotorSound()
    {
        if (!audioSource.isPlaying)
        {
            audioSource.Play();
        }
    }

    public void StopMotorSound()
    {
        if(audioSource.isPlaying)
        {
            audioSource.Stop();
        }
    }
}
