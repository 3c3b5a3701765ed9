/*
 * When a scene starts, this plays any video or interstitial ad that an earlier step left pending
 * and shows the revival button if a periodic video revival is waiting. The first scene loaded for
 * a revival skips all of this.
 */
using UnityEngine;

public class AdServer : MonoBehaviour {

	public GameObject revivalButton;

	//-------------------

	private string gameName = "Pogo - ";

	/// <summary>
	/// The button is hidden on every enable, so it appears only when Start finds a pending periodic
	/// revival.
	/// </summary>
	void OnEnable() {
		revivalButton.SetActive (false);
	}

	// Use this for initialization
	void Start () {

		// The flag is cleared here, so only the one load that ExpertRevival triggers is spared the
		// ads.
		if (GlobalData.isRevivalScene) {
			GlobalData.isRevivalScene = false;
			return;
		}

		if (AdExpert.isVideoAdPending) {
			if (AdExpert.debug) {
				Debug.Log (gameName + "AdServer - Video Ad Pending.. Showing Video Ad");
			}

			if (AdExpert.instance.IsVideoAvailable ()) {
				AdExpert.instance.ShowVideoAd ();
			} else {
				if (AdExpert.debug) {
					Debug.Log (gameName + "AdServer - Error : No Video Available");
				}
			}
		}

		if (AdExpert.IsInterstitialAdPending) {
			if (AdExpert.debug) {
				Debug.Log (gameName + "AdServer - Interstitial Ad Pending.. Showing Interstitial Ad");
			}

			if (AdExpert.instance.IsInterstitialAvailable ()) {
				AdExpert.instance.ShowInterstitialAd ();
			} else {
				if (AdExpert.debug) {
					Debug.Log (gameName + "AdServer - Error : No Interstitial Available");
				}
			}
		}

		if (AdExpert.IsPeriodicVideoRevivalPending) {
			revivalButton.SetActive (true);
		}
	}
}
