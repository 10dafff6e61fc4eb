using System.Collections;
using UnityEngine;

public class SlippyShadow : MonoBehaviour
{
    [SerializeField]
    private Transform target;

    [SerializeField]
	private float yPos = 2.01f;

	[SerializeField]
	private Color fadeOutColor;

	private Color startColor;

	[SerializeField]
	private MeshRenderer render;

    public void Awake() {
        if (render == null)
        {
            render = GetComponent<MeshRenderer>();
        }
        // The material's own colour is taken as the visible colour, and the shadow starts faded
        // out.
        startColor = render.material.color;
        render.material.color = fadeOutColor;
    }

    public void LateUpdate() {
        if(target != null) {
            transform.position = new Vector3(target.position.x, yPos, target.position.z);
        }
    }

    /// <summary>
    /// Any fade in progress is stopped first so two fades can't write the colour at once.
    /// </summary>
    public void FadeIn(float duration) {
        StopAllCoroutines();
        StartCoroutine(DoFade(fadeOutColor, startColor, duration));
    }

    public void FadeOut(float duration) {
        StopAllCoroutines();
        StartCoroutine(DoFade(startColor, fadeOutColor, duration));
    }

    /// <summary>
    /// t grows by deltaTime/duration each frame; with a duration of 0.5 at 60 fps that is about
    /// 0.033 per frame, about 30 frames. The fade ends on the target colour.
    /// </summary>
    IEnumerator DoFade(Color from, Color to, float duration) {

        float t = 0;

        // A duration of 0 makes the step infinite, so the loop ends after a single frame.
        while (t <= 1)
        {
            render.material.color = Color.Lerp(from, to, t);
            t += Time.deltaTime / duration;
            yield return null;
        }
        render.material.color = to;
    }
}
