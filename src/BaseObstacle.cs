using UnityEngine;

/// <summary>
/// Marks an obstacle; CollisionHandler treats hitting one as death by wall.
/// </summary>
public class BaseObstacle : MonoBehaviour
{
}
