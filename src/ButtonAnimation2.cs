/*
 * Gives a button press-and-release feedback by scaling two child RectTransforms together. Pressing
 * shrinks them to 90% of their starting scale. Releasing grows them to 110% and then returns them
 * to the start. Each step is a coroutine that lerps both rects over 0.1 seconds and can chain the
 * next step through its callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonAnimation2: MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    Vector3 originalScale;
    Vector3 minimizedScale;
    Vector3 maximizedScale;

    float minimizeRatio=0.9f;
    float maximizeRatio=1.1f;

    public RectTransform rect1; // image object
    public RectTransform rect2; // lock object

    void Reset()
    {
        rect1=gameObject.transform.FindChild("Image").GetComponent<RectTransform>();
        rect2=gameObject.transform.FindChild("Lock").GetComponent<RectTransform>();

        // The button's own transition is switched off so that only this scaling animates the
        // press.
        GetComponent<Button>().transition=Selectable.Transition.None;
    }

    void Start()
    {
        // Both rects take their targets from rect1's starting scale. For example, a scale of 1
        // gives 0.9 when pressed and 1.1 at the release peak.
        originalScale=rect1.localScale;
        minimizedScale=originalScale*minimizeRatio;
        maximizedScale=originalScale*maximizeRatio;
    }

    public void OnPointerDown(PointerEventData eventData) 
	{
        DoScale(originalScale,minimizedScale,0.1f);
	}

	public void OnPointerUp(PointerEventData eventData) 
	{
        DoScale(minimizedScale,maximizedScale,0.1f,()=>
        {
            DoScale(maximizedScale,originalScale,0.1f);
        });
	}

    public void DoScale(Vector3 startScale,Vector3 endScale,float time,Action Callback=null)
    {
        StartCoroutine(DoingScale(startScale,endScale,time,Callback));
    }

    IEnumerator DoingScale(Vector3 startScale,Vector3 endScale,float time,Action Callback=null)
    {
        float p=0;
        float t=0;
        // The first frame shows p=0 because t only advances after the yield. After the loop, the
        // end scale is set exactly, since p rarely lands on 1.
        while(t<=time)
        {
            p=t/time;
            rect1.localScale=Vector3.Lerp(startScale,endScale,p);
            rect2.localScale=Vector3.Lerp(startScale,endScale,p);
            yield return null;
            t+=Time.deltaTime;
        }
        rect1.localScale=endScale;
        rect2.localScale=endScale;

        if(Callback!=null)
        {
            Callback();
        }
    }
}
