/*
 * Animates images, sprites, camera colors and zoom, and transform scale, position and rotation
 * over a given duration, starting one coroutine per call on this MonoBehaviour. Each coroutine
 * advances a timer by Time.deltaTime every frame, interpolates between start and end, and sets the
 * exact end value after the loop before running the optional callback. Sprite cross-fades chain
 * two half-length alpha fades through the static instance and swap the sprite in the first fade's
 * callback. Calls on the same target are not coordinated, so two animations on one property both
 * write it each frame.
 */
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine;

public class Helper : MonoBehaviour
{
    public static Helper instance;

    /// <summary>
    /// The first Helper to wake becomes the shared instance, and later ones keep the earlier
    /// reference.
    /// </summary>
    void Awake()
    {
        instance = instance == null ? this : instance;
    }

    public void FadeTo(Image image, Color start, Color end, float time, Action Callback = null)
    {
        StartCoroutine(FadingTo(image, start, end, time, Callback));
    }

    private IEnumerator FadingTo(Image image, Color start, Color end, float time, Action Callback = null)
    {
        float t = 0.0f;
        // With time 1 and 0.25 s frames the color is set at 0, 0.25, 0.5, 0.75 and 1.0 of the way,
        // then t reaches 1.25 and the loop exits; with time 0 the body still runs once.
        while (t <= time)
        {
            float percentage = t / time;
            image.color = Color.Lerp(start, end, percentage);
            yield return null;
            t += Time.deltaTime;
        }
        // Corrects any overshoot from the last frame by setting end exactly.
        image.color = end;

        if (Callback != null)
        {
            Callback();
        }
    }

    public void FadeTo(SpriteRenderer rend, Color start, Color end, float time, Action Callback = null)
    {
        StartCoroutine(FadingTo(rend, start, end, time, Callback));
    }

    private IEnumerator FadingTo(SpriteRenderer rend, Color start, Color end, float time, Action Callback = null)
    {
        float t = 0.0f;
        while (t <= time)
        {
            float percentage = t / time;
            rend.color = Color.Lerp(start, end, percentage);
            yield return null;
            t += Time.deltaTime;
        }
        rend.color = end;

        if (Callback != null)
        {
            Callback();
        }
    }

    public void FadeTo(Camera cam, Color start, Color end, float time, Action Callback = null)
    {
        StartCoroutine(FadingTo(cam, start, end, time, Callback));
    }

    private IEnumerator FadingTo(Camera cam, Color start, Color end, float time, Action Callback = null)
    {
        float t = 0.0f;
        while (t <= time)
        {
            float percentage = t / time;
            // Same timing as the Image fade, applied to the camera's backgroundColor.
            cam.backgroundColor = Color.Lerp(start, end, percentage);
            yield return null;
            t += Time.deltaTime;
        }
        cam.backgroundColor = end;

        if (Callback != null)
        {
            Callback();
        }
    }

    public void FadeTo(SpriteRenderer rend, Sprite start, Sprite end, float time, Action Callback = null)
    {
        FadingTo(rend, start, end, time, Callback);
    }

    /// <summary>
    /// Runs synchronously, and the two fades run as coroutines on the static instance, so that
    /// Helper must exist and be active. Each fade takes half the time, so time 2 gives 1 s out and
    /// 1 s in, starting from the renderer's current color and changing only alpha.
    /// </summary>
    private void FadingTo(SpriteRenderer rend, Sprite start, Sprite end, float time, Action Callback = null)
    {
        rend.sprite = start;
        instance.FadeTo(rend, rend.color, new Color(rend.color.r, rend.color.g, rend.color.b, 0.0f), time / 2,
           Callback: () =>
           {
               // The sprite is swapped while fully transparent, and the caller's callback is
               // passed on so it runs after the fade-in.
               rend.sprite = end;
               instance.FadeTo(rend, rend.color, new Color(rend.color.r, rend.color.g, rend.color.b, 1.0f), time / 2, Callback);
           }
        );
    }

    public void FadeTo(Image image, Sprite start, Sprite end, float time, Action Callback = null)
    {
        FadingTo(image, start, end, time, Callback);
    }

    /// <summary>
    /// Same two-step alpha cross-fade as the SpriteRenderer version, applied to an Image.
    /// </summary>
    private void FadingTo(Image image, Sprite start, Sprite end, float time, Action Callback = null)
    {
        image.sprite = start;
        instance.FadeTo(image, image.color, new Color(image.color.r, image.color.g, image.color.b, 0.0f), time / 2,
           Callback: () =>
           {
               image.sprite = end;
               instance.FadeTo(image, image.color, new Color(image.color.r, image.color.g, image.color.b, 1.0f), time / 2, Callback);
           }
        );
    }

    public void ScaleTo(GameObject obj, Vector3 start, Vector3 end, float time, Action Callback = null)
    {
        StartCoroutine(ScalingTo(obj, start, end, time, Callback));
    }

    private IEnumerator ScalingTo(GameObject obj, Vector3 start, Vector3 end, float time, Action Callback = null)
    {
        float t = 0.0f;
        while (t <= time)
        {
            float percentage = t / time;
            // Sets scale relative to the parent.
            obj.transform.localScale = Vector3.Lerp(start, end, percentage);
            yield return null;
            t += Time.deltaTime;
        }
        obj.transform.localScale = end;

        if (Callback != null)
        {
            Callback();
        }
    }

    public void ScaleTo(RectTransform rect, Vector3 start, Vector3 end, float time, Action Callback = null)
    {
        StartCoroutine(ScalingTo(rect, start, end, time, Callback));
    }

    private IEnumerator ScalingTo(RectTransform rect, Vector3 start, Vector3 end, float time, Action Callback = null)
    {
        float t = 0.0f;
        while (t <= time)
        {
            float percentage = t / time;
            // Same loop as the GameObject version, writing the RectTransform's localScale
            // directly.
            rect.localScale = Vector3.Lerp(start, end, percentage);
            yield return null;
            t += Time.deltaTime;
        }
        rect.localScale = end;

        if (Callback != null)
        {
            Callback();
        }
    }

    public void MoveTo(GameObject obj, Vector3 start, Vector3 end, float time, Action Callback = null)
    {
        StartCoroutine(MovingTo(obj, start, end, time, Callback));
    }

    private IEnumerator MovingTo(GameObject obj, Vector3 start, Vector3 end, float time, Action Callback = null)
    {
        float t = 0.0f;
        while (t <= time)
        {
            float percentage = t / time;
            // Moves in the parent's space.
            obj.transform.localPosition = Vector3.Lerp(start, end, percentage);
            yield return null;
            t += Time.deltaTime;
        }
        obj.transform.localPosition = end;

        if (Callback != null)
        {
            Callback();
        }
    }


    public void MoveTo_Slerp(GameObject obj, Vector3 start, Vector3 end, float time, Action Callback = null)
    {
        StartCoroutine(MovingTo_Slerp(obj, start, end, time, Callback));
    }

    /// <summary>
    /// Interpolates from the object's current position rather than from start, so each frame covers
    /// a growing share of the remaining distance.
    /// </summary>
    private IEnumerator MovingTo_Slerp(GameObject obj, Vector3 start, Vector3 end, float time, Action Callback = null)
    {
        float t = 0.0f;
        while (t <= time)
        {
            float percentage = t / time;
            obj.transform.localPosition = Vector3.Lerp(obj.transform.localPosition, end, percentage);
            yield return null;
            t += Time.deltaTime;

            // A frame whose fraction exceeds 0.95, such as 0.96, ends the loop early and the
            // object jumps to end.
            if (percentage > 0.95f)
            {
                break;
            }
        }

        obj.transform.localPosition = end;

        if (Callback != null)
        {
            Callback();
        }
    }

    public void MoveTo_Slerp(RectTransform rect, Vector3 start, Vector3 end, float time, Action Callback = null)
    {
        StartCoroutine(MovingTo_Slerp(rect, start, end, time, Callback));
    }

    private IEnumerator MovingTo_Slerp(RectTransform rect, Vector3 start, Vector3 end, float time, Action Callback = null)
    {
        float t = 0.0f;
        while (t <= time)
        {
            float percentage = t / time;
            // anchoredPosition is a Vector2, so end's z is dropped when the result is assigned
            // back.
            rect.anchoredPosition = Vector3.Lerp(rect.anchoredPosition, end, percentage);
            yield return null;
            t += Time.deltaTime;

            if (percentage > 0.95f)
            {
                break;
            }
        }
        rect.anchoredPosition = end;

        if (Callback != null)
        {
            Callback();
        }
    }

    public void MoveTo(RectTransform rect, Vector3 start, Vector3 end, float time, Action Callback = null)
    {
        StartCoroutine(MovingTo(rect, start, end, time, Callback));
    }

    private IEnumerator MovingTo(RectTransform rect, Vector3 start, Vector3 end, float time, Action Callback = null)
    {
        float t = 0.0f;
        while (t <= time)
        {
            float percentage = t / time;
            rect.anchoredPosition = Vector3.Lerp(start, end, percentage);
            yield return null;
            t += Time.deltaTime;
        }
        rect.anchoredPosition = end;

        if (Callback != null)
        {
            Callback();
        }
    }

    public void RotateTo(GameObject obj, Vector3 start, Vector3 end, float time, Action Callback = null)
    {
        StartCoroutine(RotatingTo(obj, start, end, time, Callback));
    }

    private IEnumerator RotatingTo(GameObject obj, Vector3 start, Vector3 end, float time, Action Callback = null)
    {
        float t = 0.0f;
        while (t <= time)
        {
            float percentage = t / time;
            // Euler angles are lerped per component, so 0 to 360 on z makes a full turn rather
            // than taking the shortest rotation.
            obj.transform.localRotation = Quaternion.Euler(Vector3.Lerp(start, end, percentage));
            yield return null;
            t += Time.deltaTime;
        }
        obj.transform.localRotation = Quaternion.Euler(end);

        if (Callback != null)
        {
            Callback();
        }
    }

    public void CameraZoomInOut(Camera cam, float initialOrthoSize, float targetOrthoSize, float time, Action Callback = null)
    {
        StartCoroutine(CameraZoomingInOut(cam, initialOrthoSize, targetOrthoSize, time, Callback));
    }

    /// <summary>
    /// Zooms to targetOrthoSize over half of time and back to initialOrthoSize over the other half,
    /// so time 2 gives 1 s each way.
    /// </summary>
    private IEnumerator CameraZoomingInOut(Camera cam, float initialOrthoSize, float targetOrthoSize, float time, Action Callback = null)
    {
        float t = 0.0f;
        time = time / 2;

        while (t <= 1.0f)
        {
            // t is advanced before the first lerp, so the first frame already moves, and
            // Mathf.Lerp clamps t so an overshoot lands exactly on the target.
            t += Time.deltaTime / time;
            cam.orthographicSize = Mathf.Lerp(initialOrthoSize, targetOrthoSize, t);
            yield return null;
        }

        cam.orthographicSize = targetOrthoSize;

        t = 0.0f;
        while (t <= 1.0f)
        {
            // A destroyed camera compares equal to null in Unity, so the zoom-out stops early
            // instead of throwing, and the callback still runs.
            if (cam != null)
            {
                cam.orthographicSize = Mathf.Lerp(targetOrthoSize, initialOrthoSize, t);
            }
            else
            {
                break;
            }
            yield return null;
            t += Time.deltaTime / time;
        }

        if (cam != null)
        {
            cam.orthographicSize = initialOrthoSize;
        }

        if (Callback != null)
        {
            Callback();
        }
    }
}
