using UnityEngine;

public class RewardPlatform : MonoBehaviour
{
    /// <summary>
    /// Hangs the prize on the claw; no world skins exist to show, so the index changes nothing.
    /// </summary>
    public void Setup(int skinIndex, Transform parent)
    {
        transform.SetParent(parent);
    }
}
