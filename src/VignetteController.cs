/*
 * Fades a UI image's alpha through one static instance or a serialized reference.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class VignetteController : MonoBehaviour {

	public static VignetteController Instance;

	[SerializeField]
	private Image vignetteImage;

	private void Awake() {
		Instance = this;
	}

	public void SetAlpha(float endValue, float duration)
	{
		// Killing running tweens first lets a new fade replace one in progress instead of
		// competing with it.
		vignetteImage.DOKill();
		vignetteImage.DOFade(endValue, duration).SetEase(Ease.Linear);
	}
}

/// <summary>
/// Marker attribute with no members, applied to the wallet's cube field.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute { }
