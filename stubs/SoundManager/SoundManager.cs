// Stand-in for the SoundManager audio package (SoundManager, SoundConnection, SoundDuckingSetting), written from this project's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum SoundDuckingSetting
{
    DoNotDuck
}

public class SoundConnection
{
    public AudioClip[] clips;
}

public static class SoundManager
{
    // Records for the host and tests: every clip passed to PlaySFX, and the music now playing.
    public static List<AudioClip> PlayedSFX = new List<AudioClip>();
    public static AudioClip CurrentMusic;

    private static float volumeSFX = 1f;
    private static float volumeMusic = 1f;

    public static void PlaySFX(AudioClip clip, bool loop, float delay, float volume, float pitch, Vector3 location,
        Action onEnd = null, SoundDuckingSetting ducking = SoundDuckingSetting.DoNotDuck, float duckVolume = 0f, float duckPitch = 1f)
    {
        PlayedSFX.Add(clip);
    }

    public static float GetVolumeSFX()
    {
        return volumeSFX;
    }

    public static void SetVolumeSFX(float volume)
    {
        volumeSFX = volume;
    }

    public static float GetVolumeMusic()
    {
        return volumeMusic;
    }

    public static void SetVolumeMusic(float volume)
    {
        volumeMusic = volume;
    }

    // Nothing here changes the music's pitch.
    public static float GetPitchMusic()
    {
        return 1f;
    }

    public static SoundConnection CreateSoundConnection(string name, params AudioClip[] clips)
    {
        return new SoundConnection { clips = clips };
    }

    // Nothing is heard here, so the new music takes over at once.
    public static void SetCrossDuration(float seconds)
    {
    }

    public static void PlayConnection(SoundConnection connection, bool flag, int clipIndex)
    {
        CurrentMusic = clipIndex < connection.clips.Length ? connection.clips[clipIndex] : null;
    }

    internal static void HostReset()
    {
        PlayedSFX.Clear();
        CurrentMusic = null;
        volumeSFX = 1f;
        volumeMusic = 1f;
    }
}
