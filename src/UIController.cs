using DraraLix.Core;
using UnityEngine;

/// <summary>
/// Shows one panel per game state and keeps EventContainer's state in step with it.
/// </summary>
public class UIController : MonoBehaviour
{
    public static UIController Instance;

    /// <summary>
    /// One entry per GameState, in the enum's order; a state may have no panel.
    /// </summary>
    [SerializeField]
    private MonoBehaviour[] panels;

    private void Awake()
    {
        Instance = this;
        RewardScreen reward = GetPanel(GameState.Reward) as RewardScreen;
        if (reward != null)
        {
            reward.OnHide += GoBack;
        }
    }

    public void ShowPanel(GameState state)
    {
        for (int i = 0; i < panels.Length; i++)
        {
            if (panels[i] != null)
            {
                panels[i].gameObject.SetActive(i == (int)state);
            }
        }
        EventContainer.Instance.SetState(state);
    }

    public void GoBack()
    {
        ShowPanel(EventContainer.Instance.PreviousState);
    }

    public MonoBehaviour GetPanel(GameState state)
    {
        return panels[(int)state];
    }
}
