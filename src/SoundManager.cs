using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays clip i of a list through the AudioSource on the same object, at the saved volume.
/// </summary>
public class SoundManager : SingletonComponent<SoundManager>
{
    public List<AudioClip> SystemSoundClips = new List<AudioClip>();   //3
    public List<AudioClip> GameSoundClips = new List<AudioClip>();     //22
    public List<AudioClip> ComboSoundClips = new List<AudioClip>();    //10

    public void SystemSound(int index)
    {
        Play(SystemSoundClips[index]);
    }

    public void GameSound(int index)
    {
        Play(GameSoundClips[index]);
    }

    public void ComboSound(int index)
    {
        Play(ComboSoundClips[index]);
    }

    void Play(AudioClip clip)
    {
        GetComponent<AudioSource>().PlayOneShot(clip, Entity.IsSoundSave);
    }
}
