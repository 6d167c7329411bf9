/*
 * Plays every clip in the clips array as its own looping sound, each on a new child object.
 * CreateSource builds those children, and other code can also call it to add sources to the same
 * tracked list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Audio : MonoBehaviour 
{
    public AudioClip[] clips;
 
    private bool initialised;

    private List<AudioSource> sources = new List<AudioSource>();

    void Start()
    {
        // The flag turns a second call to Start into a no-op, so the clips are not started twice.
        if (initialised)
            return;
        foreach (AudioClip clip in clips)
        {
            AudioSource src = CreateSource(clip, true);
            src.Play();
        }
        initialised = true;
    }
 
    /// <summary>
    /// The child is parented under this object, so it moves and is destroyed with it. Loop is off
    /// unless asked for, and the caller must call Play itself.
    /// </summary>
    public AudioSource CreateSource(AudioClip clip, bool loop = false)
    {
        GameObject child = new GameObject("Audio");
        child.transform.parent = transform;

        AudioSource src = child.AddComponent<AudioSource>();
        src.clip = clip;
		src.loop = loop;

        sources.Add(src);
        return src;
    }
}
