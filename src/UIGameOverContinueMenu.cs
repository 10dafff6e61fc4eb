/*
 * A component with no behaviour whose only member is the static flag justSeendRewardAd.
 */
using UnityEngine;

public class UIGameOverContinueMenu : MonoBehaviour
{
    public static bool justSeendRewardAd;
}
