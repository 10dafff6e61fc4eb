using DG.Tweening;
using UnityEngine;

public class CameraFollower : MonoBehaviour
{
    public static CameraFollower Instance;

    [SerializeField]
    private float shakeDuration = 0.3f;

    /// <summary>
    /// One strength per ShakeStrength, in the enum's order.
    /// </summary>
    [SerializeField]
    private Vector3[] shakeStrengths = { new Vector3(0.3f, 0.3f, 0) };

    private Vector3 restPosition;

    private void Awake()
    {
        Instance = this;
        restPosition = transform.position;
    }

    /// <summary>
    /// With restart set, a shake still running is stopped and the camera put back first, so two
    /// shakes never add up.
    /// </summary>
    public void ScreenShake(ShakeStrength strength, bool restart)
    {
        if (restart)
        {
            transform.DOKill();
            transform.position = restPosition;
        }
        transform.DOShakePosition(shakeDuration, shakeStrengths[(int)strength]);
    }
}
