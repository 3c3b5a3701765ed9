/*
 * Sets one RectTransform's scale and anchored position once at Start, choosing among three
 * inspector presets by the main camera's aspect ratio (width over height).
 */
using UnityEngine;

public class ForceResize : MonoBehaviour 
{
    public RectTransform rect;

    Camera cam;

    public Vector3 scaleIPhone4;
    public Vector3 ancorIPhone4;

    public Vector3 scaleIPhone5;
    public Vector3 ancorIPhone5;

    public Vector3 scaleIPad;
    public Vector3 ancorIPad;

    float iPhone_4_Aspect=0.6666667f;
    float iPhone_5_Aspect=0.5633803f;
    float iPhone_6_Aspect=0.5622189f;
    float iPhone_6_Plus_Aspect=0.5625f;
    float iPad_Aspect=0.75f;

    float android_16_9_Aspect=0.5625f;
    float android_4_3_Aspect=0.75f;
    float android_3_2_Aspect=0.6666667f;
    float android_8_5_Aspect=0.625f;
    float android_5_3_Aspect=0.6f;

    void Awake()
    {
        cam=Camera.main;
    }

    void Start() 
    {
        // The checks run in order and the first match wins: 16:9 uses the iPhone 5 preset, 4:3 the
        // iPad preset, and 3:2 the iPhone 4 preset. Any other aspect leaves the rect unchanged.
        if(Approximately(cam.aspect,android_16_9_Aspect))
        {
            rect.localScale=scaleIPhone5;
            rect.anchoredPosition=ancorIPhone5;
        }
        else if(Approximately(cam.aspect,android_4_3_Aspect))
        {
            rect.localScale=scaleIPad;
            rect.anchoredPosition=ancorIPad;
        }
        else if(Approximately(cam.aspect,android_3_2_Aspect))
        {
            rect.localScale=scaleIPhone4;
            rect.anchoredPosition=ancorIPhone4;
        }
    }

    /// <summary>
    /// With a 0.05 tolerance, nearby ratios share a preset. For example, 0.6 (5:3) is 0.0375 from
    /// 0.5625 and gets the 16:9 preset, while 0.625 (8:5) is 0.042 from 0.667 and gets the 3:2
    /// preset.
    /// </summary>
    bool Approximately(float a,float b)
    {
        float diff=Mathf.Abs(a-b);
        if(diff>0.05f)
            return false;

        return true;
    }
}
