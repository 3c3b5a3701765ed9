/*
 * Receives OneSignal push notifications and turns those carrying a virtual currency amount into a
 * reward popup. The popup shows at once when the configured scene is loaded outside gameplay and
 * tutorial; otherwise the notification is marked pending for later. Title, message and amount sit
 * in static fields that PushNotification reads and clears. The handler also tags the player as
 * beginner, average or expert by comparing a high score with two serialized thresholds.
 */
using System.Collections.Generic;
using com.ralvetro;
using com.ralvetro.services.PushNotificationService;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace com.ralvetro.services.PushNotificationService {
	public class PushNotificationHandler : MonoBehaviour {

		#region Constant variable
		//Normal notification message data
		private const string KEY_VIRTUAL_CURRENCY = "virtualCurrency";

		private const string KEY_COME_BACK = "comeback";
		private const string KEY_TITLE = "title";

		//Tags
		private const string playerType = "playerType";
		private const string beginner = "beginner";
		private const string average = "average";
		private const string expert = "expert";

		//Default Title
		public const string defaultNotificationTitle = "CONGRATULATIONS !";
		#endregion

		#region Singleton Implementation
		public static PushNotificationHandler Instance;
		#endregion

		#region Variable
		[SerializeField] private string oneSignalId_Android;
		[SerializeField] private string oneSignalId_Iphone;
		[SerializeField] private string googleAppId;

		[SerializeField] private string SCENE_TO_SHOW_PN;

		[SerializeField] private int averageScoreThreshold;
		[SerializeField] private int expertScoreThreshold;

		public static string message = string.Empty;
		public static string title = string.Empty;
		public static int amount = 0;
		public static bool titleFromServerAvailable = false;
		public static bool isPushNotificationPending = false;
		private Dictionary<string, object> additionalData;
		#endregion

		#region Singleton Implementation
		private void Awake() {
			Instance = (Instance == null) ? this : Instance;
		}
		#endregion

		#region MonoBehaviour Functions
		void Start () {
			Init ();
		}

		#endregion

		#region Init
		void Init() {
			// Received and opened notifications go through the same processing. In-focus display
			// is set to None, so OneSignal itself shows nothing while the app is open.
			OneSignal.StartInit(oneSignalId_Android, googleAppId)
				.HandleNotificationOpened(HandleNotificationOpened)
				.HandleNotificationReceived(HandleNotificationReceived)
				.InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None)
				.Settings(new Dictionary<string, bool>() {{ "kOSSettingsAutoPrompt", true }})
				.EndInit();
		}
		#endregion

		#region PN Handlers
		void HandleNotificationReceived(OSNotification notification) {

			OSNotificationPayload payload = notification.payload;
			ProcessNotification (payload);
		}
		void HandleNotificationOpened(OSNotificationOpenedResult result) {

			OSNotificationPayload payload = result.notification.payload;
			ProcessNotification (payload);
		}

		void ProcessNotification(OSNotificationPayload payload) {
			additionalData = payload.additionalData;

			if(additionalData == null)
				return;

			if (additionalData.ContainsKey(KEY_VIRTUAL_CURRENCY)) {
				// An empty or missing title falls back to the default.
				title = !string.IsNullOrEmpty(payload.title) ? payload.title : defaultNotificationTitle;
				message = payload.body;

				// The amount arrives as a string, so "50" becomes 50. A value that is not numeric
				// makes int.Parse throw.
				amount = int.Parse((string)additionalData[KEY_VIRTUAL_CURRENCY]);

				// When the popup cannot show now, the pending flag lets
				// PushNotification.CheckToShow or GameManager.GameOver act on it later.
				if (IsToShowNow() && PushNotification.Instance != null) {
					PushNotification.Instance.ShowNotification ();
				} else {
					isPushNotificationPending = true;
				}
			}
			// additionalData refers to the payload's own dictionary, so clearing it empties the
			// payload's data as well.
			additionalData.Clear ();
		}
		#endregion

		#region Tagging
		public void SetPlayerExpertise(int highScore) {
			// Tiers are checked from the top down: with thresholds 100 and 50, a score of 120 is
			// expert, 70 is average and 30 is beginner. The upper tiers delete the tag before
			// sending it again.
			if (highScore >= expertScoreThreshold) {
				OneSignal.DeleteTag (playerType);
				OneSignal.SendTag (playerType, expert);
			} else if (highScore >= averageScoreThreshold) {
				OneSignal.DeleteTag (playerType);
				OneSignal.SendTag (playerType, average);
			} else {
				OneSignal.SendTag (playerType, beginner);
			}
		}
		#endregion

		#region Debug for debugging
		void DebugForError() {
			OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.DEBUG, OneSignal.LOG_LEVEL.DEBUG);
		}
		#endregion

		#region Reset Variable
		public static void ResetVariables() {
			message = string.Empty;
			title = string.Empty;
			amount = 0;
		}
		#endregion

		#region Show
		public static bool IsToShowNow() {
			// Returns true only when the loaded scene's name matches SCENE_TO_SHOW_PN and neither
			// gameplay nor the tutorial is running. It reads the serialized scene name through the
			// singleton instance.
			return Application.loadedLevelName == Instance.SCENE_TO_SHOW_PN && !GlobalData.isInGamePlay && !GlobalData.isInTutorial ? true : false;
		}
		#endregion
	}
}
