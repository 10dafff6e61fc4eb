using UnityEngine;

public class Platform : MonoBehaviour
{
    [SerializeField]
    private Transform slippySpawnPos;

    [SerializeField]
    private Transform jumpPoint;

    [SerializeField]
    private bool isJumpable = true;

    [SerializeField]
    private GameObject lights;

    public Transform SlippySpawnPos { get { return slippySpawnPos; } }
    public Transform JumpPoint { get { return jumpPoint; } }
    public bool IsJumpable { get { return isJumpable; } }

    /// <summary>
    /// Slippy follows this platform's jump point until it jumps off.
    /// </summary>
    public void OnSlippyLand()
    {
        Slippy.Instance.ToggleFollowJumpPoint(this);
    }

    public void OnSlippyJump()
    {
        TurnOffLights();
    }

    public void TurnOffLights()
    {
        lights.SetActive(false);
    }
}
