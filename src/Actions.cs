using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens to run with StartCoroutine; each lerps from where the target is now to the end value.
/// </summary>
public static class Actions
{
    /// <summary>
    /// Fades an Image or a Text; the alpha is clamped to 0..1, so -0.1 ends fully transparent.
    /// </summary>
    public static IEnumerator FadeTo(Graphic graphic, float alpha, float time)
    {
        Color start = graphic.color;
        Color end = new Color(start.r, start.g, start.b, Mathf.Clamp01(alpha));
        float t = 0.0f;
        while (t < time)
        {
            graphic.color = Color.Lerp(start, end, t / time);
            yield return null;
            t += Time.deltaTime;
        }
        graphic.color = end;
    }

    public static IEnumerator ZoomTo(GameObject obj, Vector3 scale, float time)
    {
        Vector3 start = obj.transform.localScale;
        float t = 0.0f;
        while (t < time)
        {
            obj.transform.localScale = Vector3.Lerp(start, scale, t / time);
            yield return null;
            t += Time.deltaTime;
        }
        obj.transform.localScale = scale;
    }
}
