using Soomla.Store;
using Unity.Lang;
using UnityApp.HouseAd;
using UnityApp.StoreAd;
using UnityEngine;

public class DontDestroy : MonoBehaviour 
{
    public static DontDestroy instance;

	public bool reset;
    public bool freeVC;

	/// <summary>
	/// The first instance lives across scenes and starts house ads and the store once; copies from
	/// later scene loads destroy themselves.
	/// </summary>
	void Awake()
    {
        if(instance==null)
        {
            instance=this;
            DontDestroyOnLoad(this.gameObject);
            HouseAd.Initialize(gameObject,false);
            SoomlaStore.Initialize(new StoreAssets());
            _ = Singleton<IStoreEvents>.Instance;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

	void Start()
	{
		// Debug toggles: reset wipes all prefs and freeVC grants 1000 "vc" on each launch.
		if(reset)
			PlayerPrefs.DeleteAll();

        if(freeVC)
            IStore.Give("vc",1000);
	}
}
