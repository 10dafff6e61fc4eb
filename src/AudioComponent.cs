using DG.Tweening;
using UnityEngine;

/// <summary>
/// Plays, schedules, fades and stops one AudioSource.
/// </summary>
public class AudioComponent : MonoBehaviour
{
    [SerializeField]
    private AudioSource source;

    public void PlayClip()
    {
        source.Play();
    }

    public void PlayClipScheduled(double time)
    {
        source.PlayScheduled(time);
    }

    public void SetVolume(float volume)
    {
        source.volume = volume;
    }

    public void SetVolumeTween(float volume, float duration, Ease ease)
    {
        DOTween.To(SetVolume, source.volume, volume, duration).SetEase(ease);
    }

    public float GetLength()
    {
        return source.clip.length;
    }

    public void StopPlaying()
    {
        source.Stop();
    }
}
