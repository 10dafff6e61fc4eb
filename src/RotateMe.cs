/*
 * Spins an object each frame at a random speed chosen once in Start.
 */
using UnityEngine;

public class RotateMe : MonoBehaviour {

	[SerializeField]
	private float minRotationSpeed = 80, maxRotationSpeed = 130;

	[SerializeField]
	private Vector3 rotationVector;

	float actualRotationSpeed;

	public void Start() {
        // Every second one needs to be rotated a different way
        if (PlatformSpawner.Instance.ObstacleCount % 2 == 0)
        {
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, 0);
        }

		actualRotationSpeed = Random.Range(minRotationSpeed, maxRotationSpeed);
	}

	public void Update () {
		// With rotationVector (0,0,1) and speed 100, that is about 1.67 degrees per frame at 60
		// fps.
		transform.Rotate(rotationVector * actualRotationSpeed * Time.deltaTime);
	}
}
