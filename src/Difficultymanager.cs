/*
 * Holds the current difficulty as a float that eases from one entry of an inspector-set array to
 * the next. It resets to the first entry whenever RestartManager raises its restart event. Other
 * code reads CurrentDiffculty and calls IncreaseDifficulty to advance it.
 */
using UnityEngine;
using DraraLix.Core;
using DG.Tweening;

public class Difficultymanager : MonoBehaviour
{
    public System.Action<int> OnDifficultyIncreased;

    private static Difficultymanager instance;
    public static Difficultymanager Instance { get { return instance; } }

    [SerializeField]
    private Ease diffEase;
    [SerializeField]
    private float[] diffuclties;

    public float CurrentDiffculty { get; private set; }

    private int currentIndex;

    private void Awake()
    {
        instance = this;

        // Awake needs a non-empty array and an existing RestartManager.Instance; currentIndex is 0
        // here, so the first entry is the starting value.
        CurrentDiffculty = diffuclties[currentIndex];

        RestartManager.Instance.OnRestart += RestartMe;
    }

    private void RestartMe()
    {
        // Jumps straight back to the first value without easing; a tween still running is stopped.
        this.DOKill();
        currentIndex = 0;
        CurrentDiffculty = diffuclties[currentIndex];
    }

    public void IncreaseDifficulty ()
    {
        currentIndex++;
        // Past the last entry nothing changes and no event fires, yet currentIndex has still
        // grown; with three entries, every call after the second returns here.
        if (currentIndex >= diffuclties.Length) { return; }
        if (OnDifficultyIncreased != null)
        {
            OnDifficultyIncreased(currentIndex);
        }
        // Tweens from the present value to the next entry over one second using diffEase.
        // SetTarget(this) lets DOKill in RestartMe find and stop it. Example: entries 1, 1.5 and 2
        // ease from 1 to 1.5 on the first call.
        DOTween.To(UpdateDifficulty, CurrentDiffculty, diffuclties[currentIndex], 1).SetEase(diffEase).SetTarget(this);
    }

    private void UpdateDifficulty (float newDifficulty)
    {
        CurrentDiffculty = newDifficulty;
    }
}
