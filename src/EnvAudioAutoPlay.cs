/*
 * Waits until a TimeCounter started with delayTime as its target reaches that target, then plays
 * this object's AudioSource and starts it again whenever it stops.
 */
using UnityEngine;
using GameBasic;

public class EnvAudioAutoPlay : MonoBehaviour 
{
    private AudioSource audioSource;

    private TimeCounter time = new TimeCounter();

    [Range(0, 2)]
    public int delayTime = 1;


    void Start()
    {
    	time.target = delayTime;
        time.Start();
        if(audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }

    }

    void Update()
    {
        if(time.HasTarget() && !time.ReachTarget())
        {
            time.Update();
        }

        // This check runs every frame, so once the delay has passed, a finished clip restarts.
        if(time.ReachTarget() && !audioSource.isPlaying)
    	    audioSource.Play();
    }
}
