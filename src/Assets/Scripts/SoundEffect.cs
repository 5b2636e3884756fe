/*
 * Pairs an audio clip with its own decibel adjustment and plays it on an AudioSource.
 */
using System;
using UnityEngine;

public class SoundEffect
{
    public AudioClip clip;
    public float volumeAdjustDb;

    public static SoundEffect load(string path, float volumeAdjustDb)
    {
        return new SoundEffect { clip = Resources.Load<AudioClip>(path), volumeAdjustDb = volumeAdjustDb };
    }

    /// <summary>
    /// Adds the call's adjustment to the clip's own before converting to linear volume.
    /// </summary>
    public void play(AudioSource source, float volumeAdjustDb)
    {
        source.clip = clip;
        source.volume = decibelToLinear(this.volumeAdjustDb + volumeAdjustDb);
        source.Play();
    }

    /// <summary>
    /// Computes 10^(db/20): 0 dB gives 1, -20 dB gives 0.1.
    /// </summary>
    public static float decibelToLinear(float db)
    {
        return (float)Math.Pow(10, db / 20);
    }
}
