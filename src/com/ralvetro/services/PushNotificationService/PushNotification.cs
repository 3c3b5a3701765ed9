/*
 * Shows the reward popup for a push notification that carries virtual currency. On start it hides
 * everything, then half a second later shows a pending notification if the handler says this scene
 * qualifies. Showing grants the currency, scales the box in with an overshoot and fades in the
 * overlay; hiding reverses that and clears the handler's data. Scale and fade run as separate
 * coroutines whose optional callbacks chain the steps.
 */
using System.Collections;
using com.ralvetro.services.PushNotificationService;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

namespace com.ralvetro.services.PushNotificationService {
	public class PushNotification : MonoBehaviour {

		#region Variables
		/// <summary>
		/// Set when the popup is shown and cleared when it is hidden.
		/// </summary>
		public static bool isNotificationPopUpOpen = false;

		[SerializeField] private Text UITitle;
		[SerializeField] private Text UIMessage;
		[SerializeField] private GameObject components, giftBox, background;
		[SerializeField] private RectTransform componentRect;
		[SerializeField] private Image blackLayerRend, lightRend;
		
		private Color invisibleColor = new Color(0,0,0,0), visibleColor = new Color(1,1,1,1);
		private Vector3 zeroScale = Vector3.zero, oneScale = Vector3.one;
		#endregion

		#region Singleton Implementation
		public static PushNotification Instance = null;
		void Awake () {
			Instance = (Instance == null) ? this : Instance;
		}
		#endregion

		#region MonoBehaviour Functions
		void Start () {
			DisableComponent ();
			// Invoke takes the method name as a string, so renaming CheckToShow silently stops the
			// call.
			Invoke ("CheckToShow", 0.5f);
		}
		#endregion

		void DisableComponent() {
			components.SetActive (false);
			giftBox.SetActive (false);
			componentRect.transform.localScale = Vector3.zero;
			background.SetActive (false);
			blackLayerRend.color = invisibleColor;
			lightRend.color = invisibleColor;
		}

		void CheckToShow() {
			if (PushNotificationHandler.isPushNotificationPending && PushNotificationHandler.IsToShowNow ()) {
				// The flag is cleared before showing, so the same notification does not show again
				// on a later scene start.
				PushNotificationHandler.isPushNotificationPending = false;
				ShowNotification ();
			}
		}

		public void ShowNotification() {
			components.SetActive (true);
			giftBox.SetActive (false);
			background.SetActive (true);
			giftBox.SetActive (true);

			// The currency is granted as soon as the popup appears, before the player closes it.
			GiveVirtualCurrency ();

			UITitle.text = PushNotificationHandler.title;
			UIMessage.text = PushNotificationHandler.message;
			OpenPopUpBox ();
			isNotificationPopUpOpen = true;
		}

		public void HideNotification() {
			ClosePopUpBox ();
			// Clears the title, message and amount so a later popup starts empty.
			PushNotificationHandler.ResetVariables ();
			isNotificationPopUpOpen = false;
		}

		#region Pop Up
		void OpenPopUpBox() {
			// Scales from 0 to 1.2 in 0.2 seconds, then settles to 1 in 0.1 seconds, while the
			// overlay fades in over 0.3 seconds.
			DoPopUp (componentRect, zeroScale, oneScale * 1.2f, 0.2f, delegate(){
				DoPopUp (componentRect, oneScale * 1.2f, oneScale, 0.1f);
			});
			DoFade (invisibleColor, visibleColor, 0.3f);
		}

		void ClosePopUpBox() {
			// Reverses the opening: it grows to 1.2, shrinks to 0, then deactivates the
			// components. The background is turned off only when the 0.3-second fade ends.
			DoPopUp (componentRect, oneScale, oneScale * 1.2f, 0.1f, delegate(){
				DoPopUp (componentRect, oneScale * 1.2f, zeroScale, 0.2f, delegate(){
					components.SetActive (false);
					giftBox.SetActive (false);
				});
			});
			DoFade (visibleColor, invisibleColor, 0.3f, delegate(){
				background.SetActive (false);
			});
		}

		void DoPopUp(RectTransform rect, Vector3 from, Vector3 to, float time, System.Action callback = null) {
			StartCoroutine (DoingPopUp(rect, from, to, time, callback));
		}

		IEnumerator DoingPopUp(RectTransform rect, Vector3 from, Vector3 to, float time, System.Action callback = null) {
			rect.transform.localScale = from;
			float t = 0f;
			// Progress is elapsed time over duration. The loop can end with t past the duration,
			// so the target scale is assigned after it.
			while (t <= time) {
				float percentage = t / time;
				rect.transform.localScale = Vector3.Lerp (from, to, percentage);
				yield return 0;
				t += Time.deltaTime;
			}
			rect.transform.localScale = to;

			if (callback != null)
				callback ();
		}
		#endregion

		#region Fade
		void DoFade(Color startColor, Color endColor, float time, System.Action callback = null) {
			StartCoroutine (DoingFade(startColor, endColor, time, callback));
		}

		IEnumerator DoingFade(Color startColor, Color endColor, float time, System.Action callback = null) {
			float t = 0f;
			while (t <= time) {
				float percentage = t / time;
				// Both overlay images get the same colour, so they fade together.
				blackLayerRend.color = Color.Lerp (startColor, endColor, percentage);
				lightRend.color = Color.Lerp (startColor, endColor, percentage);
				yield return 0;
				t += Time.deltaTime;
			}
			blackLayerRend.color = endColor;
			lightRend.color = endColor;

			if (callback != null)
				callback ();
		}
		#endregion

		#region Virtual Currency Award
		void GiveVirtualCurrency() {
			// A zero or negative amount grants nothing.
			if(PushNotificationHandler.amount > 0)
				CurrencyManager.instance.GiveVirtualCurrency(PushNotificationHandler.amount);
		}
		#endregion
	}
}
