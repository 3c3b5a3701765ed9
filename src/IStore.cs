/*
 * Static helpers over the Soomla store inventory for buying, granting, balance checks and
 * restoring purchases. IsPurchased reads a locally stored count through Utils.GetInt, not the
 * store. A purchase that throws hides the progress bar and shows a localized error popup.
 */
using UnityEngine;
using System;
using Unity.Lang;
using Soomla.Store;
 

public class IStore : MonoBehaviour {

    public static bool IsPurchased(string id){
		return Utils.GetInt(id) >= 1;
	}
    public static void Buy(string id)
    {
        try
        {
            StoreInventory.BuyItem(id);
        }
        catch (Exception e)
        {
            Debug.Log("Problem " + e);
            Notification.Notify.HideProgressBar();
            Notification.Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.oops)), Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.there_was_a_problem_during_purchase)), Notification.TYPE.ERROR);
        }
	}

	public static void Give(string id, int amount){
		StoreInventory.GiveItem(id,amount);
	}

	public static int GetBalance(string id){
		try{
			// Any exception from the store reads as a balance of 0.
			return StoreInventory.GetItemBalance(id);
		}catch{
			return 0;
		}
	}
	public static void Restore(){
		// The restore event handlers are set up before the restore starts.
		Singleton<IStoreEvents>.Instance.InitializeRestoreTransactionEvents ();
		SoomlaStore.RestoreTransactions();
	}
}
