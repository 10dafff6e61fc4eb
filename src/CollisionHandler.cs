using UnityEngine;

/// <summary>
/// Turns Slippy's trigger hits into death: an obstacle is death by wall, anything else (the fall
/// zone) death by descending.
/// </summary>
public class CollisionHandler : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<BaseObstacle>() != null)
        {
            Slippy.Instance.AudioController.PlayDeathByWallSound();
        }
        else
        {
            Slippy.Instance.AudioController.PlayDeathByDescendSound();
        }
        Slippy.Instance.Death();
    }
}
