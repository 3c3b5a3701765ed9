/*
 * Shakes a UI element: it scales the element up by 1.2, jiggles it horizontally for time seconds,
 * puts it back at its start position, then scales it back down. isRunnning blocks a second shake
 * until the scale-down callback clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Shaker : MonoBehaviour {
    public static Shaker instance;
    public GameObject objectToShake;

    public float speed = 20f;
    public float amount = 2f;
    public float time = 0.5f;
    bool isRunnning;
    void Awake()
    {
        // Keeps the first instance that awakes; later ones leave the static reference unchanged.
        instance = instance == null ? this : instance;
    }
    public void Shake()
    {
        if(!isRunnning)
        StartCoroutine(Shaking());
    }
   IEnumerator Shaking()
    {
        isRunnning = true;
        Vector3 originalScale = objectToShake.transform.localScale;
        // Each scale step lasts time/4, so 0.125 seconds with the defaults.
        Helper.instance.ScaleTo(objectToShake, originalScale, originalScale*1.2f, time/4);
        var rect = objectToShake.GetComponent<RectTransform>();
        Vector3 initPos = rect.anchoredPosition;
        float t = 0f;
        while (t <= time)
        {
            var nextPos = rect.anchoredPosition;
            // Each frame adds sin(Time.time·speed·amount)·2 to the current x, so the offset builds
            // up over time; with the defaults the sine runs at 40 radians per second.
            nextPos.x += Mathf.Sin(Time.time * speed * amount) * 2f;
            rect.anchoredPosition = nextPos;
            yield return null;
            t += Time.deltaTime;
        }
        // Restoring the saved position removes whatever drift the jiggle built up.
        rect.anchoredPosition = initPos;

        Helper.instance.ScaleTo(objectToShake, originalScale*1.2f, originalScale,time/4,()=> {
            isRunnning = false;
        });
    }
}
