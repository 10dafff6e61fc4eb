/*
 * Publishes a game restart as an event: RestartGame invokes every OnRestart subscriber and does
 * nothing when there are none.
 */
using UnityEngine;

public class RestartManager : MonoBehaviour
{
    public static RestartManager Instance;

    public System.Action OnRestart;

    public void Awake()
    {
        Instance = this;
    }

    public void RestartGame()
    {
        if(OnRestart != null)
        {
            OnRestart();
        }
    }
}
