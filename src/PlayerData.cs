/*
 * Runs one character card in the shop: Start sets the lock, price and select markers from the
 * store's purchase state and PurchaseManager's last player index. A tap selects an owned
 * character, buys one if the "vc" balance covers the price, or else shakes and may offer a video
 * ad that grants the character when the ad finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

public class PlayerData : MonoBehaviour
{

    public new string name;
    public string storeId;
    public int index;
    public int price;
    public Sprite sprite;
    public GameObject priceGO;
    public GameObject watchVideoGO;
    public GameObject lockGO;
    public GameObject selectGO;

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset; it fills these fields
    /// from children named Image, Name, Price, WatchVideo, Lock and Select, and a missing child
    /// makes it throw.
    /// </summary>
    void Reset()
    {
        name = gameObject.name;
        storeId = gameObject.name;
        index = GetId(name);
        price = 100;

        sprite = transform.FindChild("Image").GetComponent<Image>().sprite;
        transform.FindChild("Name").GetComponent<Text>().text = name;

        priceGO = transform.FindChild("Price").gameObject;
        priceGO.GetComponent<Text>().text = price.ToString();

        watchVideoGO = transform.FindChild("WatchVideo").gameObject;
        lockGO = transform.FindChild("Lock").gameObject;
        lockGO.GetComponent<Image>().sprite = sprite;
        selectGO = transform.FindChild("Select").gameObject;
    }

    void Start()
    {
        transform.FindChild("Name").GetComponent<Text>().text = name;
        priceGO.GetComponent<Text>().text = price.ToString();

        transform.GetComponent<Button>().onClick.AddListener(Buy);
        watchVideoGO.GetComponent<Button>().onClick.AddListener(WatchVideoForPlayer);

        watchVideoGO.SetActive(false);

        if (IStore.IsPurchased(storeId))
        {
            lockGO.SetActive(false);
            priceGO.SetActive(false);
        }

        // Only the card whose index matches the last chosen player keeps its select marker shown.
        if (index != PurchaseManager.instance.GetLastPlayerIndex())
        {
            selectGO.SetActive(false);
        }
    }

    public void Buy()
    {
        if (IStore.IsPurchased(storeId))
        {
            PurchaseManager.instance.SelectPlayer(this);
            // Invoke finds SelectPlayer by its name string and runs it after 0.1 seconds, so
            // renaming that method stops this call from working.
            Invoke("SelectPlayer", 0.1f);
            lockGO.SetActive(false);
        }
        else if (IsCurrencyAvailable())
        {
            IStore.Buy(storeId);
            PurchaseManager.instance.SelectPlayer(this);
            lockGO.SetActive(false);
            priceGO.SetActive(false);
            Invoke("SelectPlayer", 0.1f);
            SoundManager.instance.PlaySound(SoundManager.instance.sound_Celebration);
        }
        else
        {
            // The character is not owned and the balance is too low, so every card's video button
            // is hidden first and only this card can show one.
            Shaker.instance.Shake();
            PurchaseSceneManager.instance.DeselectAllWatchVideo();

            if (IsVideoAdAvailable())
            {
                watchVideoGO.SetActive(true);
            }
            SoundManager.instance.PlaySound(SoundManager.instance.sound_NotEnoughRuby);
        }
    }

    bool IsCurrencyAvailable()
    {
        // For example, a balance of 100 with a price of 100 returns true, and a balance of 99
        // returns false.
        return IStore.GetBalance("vc") >= price ? true : false;
    }

    bool IsVideoAdAvailable()
    {
        return (AdExpert.instance.IsVideoAvailable() && !IStore.IsPurchased(".removead")) ? true : false;
    }

    int GetId(string name)
    {
        var charsToTrim = new char[] { 'c', 'h', 'a', 'r' };
        // Trim strips any of these four characters from both ends, so "char12" becomes "12" and
        // then 12; a name that is still not numeric makes int.Parse throw.
        return int.Parse(name.Trim(charsToTrim));
    }

    void SelectPlayer()
    {
        PurchaseSceneManager.instance.DeselectAllPlayer();
        selectGO.SetActive(true);
        PurchaseSceneManager.instance.SetHolderPosition();
    }

    void WatchVideoForPlayer()
    {
        watchVideoGO.SetActive(false);
        // GivePlayer runs one second after the ad callback fires; if the callback never fires,
        // nothing is granted.
        AdExpert.instance.ShowVideoAd(() => Invoke("GivePlayer", 1));
    }

    void GivePlayer()
    {
        // Grants one unit through the store instead of charging the balance, then repeats the
        // purchase branch's selection steps.
        IStore.Give(storeId, 1);
        PurchaseManager.instance.SelectPlayer(this);
        lockGO.SetActive(false);
        priceGO.SetActive(false);
        PurchaseSceneManager.instance.SetHolderPosition();
        Invoke("SelectPlayer", 0.1f);
        SoundManager.instance.PlaySound(SoundManager.instance.sound_Celebration);
    }

}
