/*
 * Slides a menu holder in and out over a dimming black layer, and exposes a static instance and
 * isOpen for other scripts. Opening activates both objects and fades the layer to
 * alphaTransparency. It also moves the holder from x=-1000, past its rest, to x=50 and then back
 * to 0. Closing runs the same steps in reverse and deactivates both objects when the fade ends.
 * isBusy drops any open or close request until the current slide's final callback clears it.
 * MyVectors holds shared read-only vector constants.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MoreMenu : MonoBehaviour 
{
	[SerializeField] GameObject blackLayer;
	[SerializeField] Image blackLayerImage;
	[SerializeField] RectTransform holder;

	[Range(0,1)]
	[SerializeField] float alphaTransparency;

	/// <summary>
	/// Turns true as opening starts and false only when the close fade finishes.
	/// </summary>
	public static bool isOpen;
	Color hiddenColor;
	Color visibleColor;
	
	/// <summary>
	/// These are anchoredPosition targets: the holder overshoots to x=50 before settling at 0.
	/// </summary>
	Vector3 hiddenPos=new Vector3(-1000,0,0);
	Vector3 middlePos=new Vector3(50,0,0);
	Vector3 visiblePos=new Vector3(0,0,0);
	bool isBusy=false;

	void Reset()
    {
        blackLayer=transform.FindChild("BlackLayer").gameObject;
        blackLayerImage=blackLayer.GetComponent<Image>();
        holder=transform.FindChild("Holder").GetComponent<RectTransform>();
    }

	void Awake()
	{
		// The first MoreMenu to wake becomes instance; later ones are not reachable through it.
		instance=instance==null?this:instance;
	}

	void Start() 
	{
		holder.gameObject.SetActive(false);
		blackLayer.SetActive(false);
		// isOpen is static, so this resets any value left over from a previous scene.
		isOpen=false;
		isBusy=false;
		holder.anchoredPosition=hiddenPos;
		hiddenColor=new Color(0,0,0,0);
		// hiddenColor is fully transparent black; visibleColor uses the inspector alpha in the
		// 0..1 range.
		visibleColor=new Color(0,0,0,alphaTransparency);
	}

	public static MoreMenu instance=null;
	
	#region OPEN
	public void OpenPopup()
	{
		// Requests made during a slide are dropped, not queued.
		if(isBusy)
			return;
		
		isBusy=true;
		isOpen=true;
		blackLayer.SetActive(true);
		holder.gameObject.SetActive(true);

		// The fade and the two-step slide run as parallel coroutines. Only the slide's last step
		// clears isBusy.
		StartCoroutine(FadeIn(hiddenColor,visibleColor,0.45f));
		StartCoroutine(MoveTo(hiddenPos,middlePos,0.3f,()=>
		{
			StartCoroutine(MoveTo(middlePos,visiblePos,0.15f,()=>
			{
				isBusy=false;
			}));
		}));
	}
	#endregion

	#region CLOSE
	public void ClosePopup()
	{
		if(isBusy)
			return;
		
		isBusy=true;

		StartCoroutine(FadeOut(visibleColor,hiddenColor,0.45f));
		StartCoroutine(MoveTo(visiblePos,middlePos,0.15f,()=>
		{
			StartCoroutine(MoveTo(middlePos,hiddenPos,0.3f,()=>
			{
				isBusy=false;
			}));
		}));
	}
	#endregion

	IEnumerator MoveTo(Vector3 from,Vector3 to,float time=0.2f,Action callback=null)
	{
		float t=0;

		// Each frame, t grows by deltaTime/time, and the position moves fraction t of the
		// remaining distance, so the motion eases out. For example, time=0.3 at 60 fps adds about
		// 0.056 per frame. The loop breaks once t passes 0.95, and the target is then set exactly
		// before the callback.
		while(t<=1)
		{
			t+=Time.deltaTime/time;
			holder.anchoredPosition=Vector3.Lerp(holder.anchoredPosition,to,t);
			yield return null;

            if(t>0.95f)
                break;
		}

        holder.anchoredPosition=to;
		if(callback!=null)
			callback();
	}

	IEnumerator FadeIn(Color startColor,Color endColor,float time,Action callback=null)
	{
		float t=0;
		while(t<=1)
		{
			t+=Time.deltaTime/time;
			// Uses the same stepping as MoveTo, applied to the layer color.
			blackLayerImage.color=Color.Lerp(blackLayerImage.color,endColor,t);
			yield return null;

            if(t>0.95f)
                break;
		}

        blackLayerImage.color=endColor;
		if(callback!=null)
			callback();
	}

	IEnumerator FadeOut(Color startColor,Color endColor,float time)
	{
		float t=0;
		while(t<=1)
		{
			t+=Time.deltaTime/time;
			blackLayerImage.color=Color.Lerp(blackLayerImage.color,endColor,t);
			yield return null;

            // FadeOut stops past 0.98, then snaps to the end color, hides both objects and clears
            // isOpen, so the menu counts as open until the fade is done.
            if(t>0.98f)
                break;
		}

		blackLayerImage.color=endColor;

		blackLayer.SetActive(false);
		holder.gameObject.SetActive(false);
		isOpen=false;
	}
}

/// <summary>
/// Shared read-only vectors. The uniform ones scale V3_ONE; for example, V3_one_point_five is
/// (1.5,1.5,1.5).
/// </summary>
public static class MyVectors
{
        public static readonly Vector3 V3_ONE   =new Vector3(1,1,1);
        public static readonly Vector3 V3_ZERO  =new Vector3(0,0,0);
        public static readonly Vector2 V2_ONE   =new Vector2(1,1);
        public static readonly Vector2 V2_ZERO  =new Vector2(0,0);

        public static readonly Vector3 V3_zero  =V3_ZERO;
        public static readonly Vector3 V3_one   =V3_ONE;
        public static readonly Vector3 V3_two   =V3_ONE*2;
        public static readonly Vector3 V3_left  =Vector3.left;
        public static readonly Vector3 V3_right =Vector3.right;
        public static readonly Vector3 V3_up    =Vector3.up;
        public static readonly Vector3 V3_down  =Vector3.down;

        public static readonly Vector3 V3_zero_point_one    =V3_ONE*0.1f;
        public static readonly Vector3 V3_zero_point_two    =V3_ONE*0.2f;
        public static readonly Vector3 V3_zero_point_three  =V3_ONE*0.3f;
        public static readonly Vector3 V3_zero_point_four   =V3_ONE*0.4f;
        public static readonly Vector3 V3_zero_point_five   =V3_ONE*0.5f;
        public static readonly Vector3 V3_zero_point_six    =V3_ONE*0.6f;
        public static readonly Vector3 V3_zero_point_seven  =V3_ONE*0.7f;
        public static readonly Vector3 V3_zero_point_eight  =V3_ONE*0.8f;
        public static readonly Vector3 V3_zero_point_nine   =V3_ONE*0.9f;

        public static readonly Vector3 V3_one_point_one     =V3_ONE*1.1f;
        public static readonly Vector3 V3_one_point_two     =V3_ONE*1.2f;
        public static readonly Vector3 V3_one_point_three   =V3_ONE*1.3f;
        public static readonly Vector3 V3_one_point_four    =V3_ONE*1.4f;
        public static readonly Vector3 V3_one_point_five    =V3_ONE*1.5f;

        /// <summary>
        /// V2 values assigned to Vector3 fields get z=0.
        /// </summary>
        public static readonly Vector3 V2_zero  =V2_ZERO;
        public static readonly Vector3 V2_one   =V2_ONE;
        public static readonly Vector3 V2_left  =Vector2.left;
        public static readonly Vector3 V2_right =Vector2.right;
        public static readonly Vector3 V2_up    =Vector2.up;
        public static readonly Vector3 V2_down  =Vector2.down;

        public static readonly Vector3 V2_zero_point_one    =V2_ONE*0.1f;
        public static readonly Vector3 V2_zero_point_two    =V2_ONE*0.2f;
        public static readonly Vector3 V2_zero_point_three  =V2_ONE*0.3f;
        public static readonly Vector3 V2_zero_point_four   =V2_ONE*0.4f;
        public static readonly Vector3 V2_zero_point_five   =V2_ONE*0.5f;

        public static readonly Vector3 V2_one_point_one     =V2_ONE*1.1f;
        public static readonly Vector3 V2_one_point_two     =V2_ONE*1.2f;
        public static readonly Vector3 V2_one_point_three   =V2_ONE*1.3f;
        public static readonly Vector3 V2_one_point_four    =V2_ONE*1.4f;
        public static readonly Vector3 V2_one_point_five    =V2_ONE*1.5f;
}
