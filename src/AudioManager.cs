/*
 * Plays sounds by number: Init adds an AudioSource when the singleton wakes, and each PlaySound
 * call loads Sound/<id> from Resources and plays it once.
 */
using UnityEngine;

/// <summary>
/// 音效管理：播放 Resources 里的 "Sound/编号"
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
    private AudioSource audioSource;

    public void PlaySound(int id, float volume = 1f)
    {
        audioSource.PlayOneShot(Resources.Load<AudioClip>("Sound/" + id), volume);
    }

    protected override void Init()
    {
        audioSource = gameObject.AddComponent<AudioSource>();
    }

    protected override void UnInit()
    {
    }
}
