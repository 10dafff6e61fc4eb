/*
 * Plays the character's jump, landing and death sounds from their clip sets.
 */
using UnityEngine;

public class SlippyAudioController : MonoBehaviour
{
    [SerializeField]
    private MultipleClipAudioComponent jumpClips;

    [SerializeField]
    private MultipleClipAudioComponent deathClips; // 0 for death by wall, 1 for death by descending

    [SerializeField]
    private MultipleClipAudioComponent landClips;


    public void PlayJumpSound() {
        // A random clip at a random pitch from 0.925 to 1.075, about ±7.5%, so repeated jumps
        // sound varied.
        jumpClips.SetRandomClip();
        jumpClips.PlayWithRandomPitch(0.925f, 1.075f);
    }
    public void PlayLandSound() {
        landClips.SetRandomClip();
        landClips.PlayWithRandomPitch(0.925f, 1.075f);
    }
    public void PlayDeathByWallSound() {
        // Death sounds use fixed indexes rather than a random pick.
        deathClips.SetClipIndex(0);
        deathClips.PlayClip();
    }
	public void PlayDeathByDescendSound() {
		deathClips.SetClipIndex(1);
		deathClips.PlayClip();
	}
}
