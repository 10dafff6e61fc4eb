using UnityEngine;

/// <summary>
/// Plays one of its clips over an AudioSource; the clip is picked by index or at random.
/// </summary>
public class MultipleClipAudioComponent : MonoBehaviour
{
    [SerializeField]
    private AudioSource source;

    [SerializeField]
    private AudioClip[] clips;

    private int clipIndex;

    public void SetRandomClip()
    {
        clipIndex = Random.Range(0, clips.Length);
    }

    public void SetClipIndex(int index)
    {
        clipIndex = index;
    }

    public void PlayWithRandomPitch(float minPitch, float maxPitch)
    {
        source.pitch = Random.Range(minPitch, maxPitch);
        PlayClip();
    }

    public void PlayClip()
    {
        source.clip = clips[clipIndex];
        source.Play();
    }
}
