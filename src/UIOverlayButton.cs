/*
 * Exposes a settable AllowedToTap flag, serialized and true by default, through a static Instance
 * that Awake sets.
 */
using UnityEngine;

public class UIOverlayButton : MonoBehaviour
{
    public static UIOverlayButton Instance;

    [SerializeField]
    private bool allowedToTap = true;
    public bool AllowedToTap { get { return allowedToTap; } set { allowedToTap = value; } }

    private void Awake()
    {
        Instance = this;
    }
}
