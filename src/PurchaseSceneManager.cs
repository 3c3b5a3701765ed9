/*
 * Builds the character shop: Start creates one card for each
 * PurchaseManager.instance.purchaseableItems entry under the holder and keeps the "vc" balance
 * label current through StoreEvents. It also hides the remove-ad button once ".removead" is owned.
 * The cards call back into the public methods to clear every card's video button or select marker
 * and to slide the holder toward the last chosen player's cell. Those methods read playerData, so
 * they need Start to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

public class PurchaseSceneManager : MonoBehaviour
{

    public static PurchaseSceneManager instance;

    [SerializeField] private Text currencyInfo;

    [SerializeField] private GameObject restorePurchaseButton;
    public GameObject removeAdButton;

    [SerializeField] private GameObject characterHolder;
    private RectTransform characterHolderRect;
    private GridLayoutGroup characterHolderGrid;
    private Vector3 characterHolderInitPos;

    public GameObject[] playerItems;
    public PlayerData[] playerData;


    void Awake()
    {
        // The first instance stays set; later copies leave it unchanged and are not destroyed.
        instance = instance == null ? this : instance;
    }

    void OnEnable()
    {
        // This is paired with the removal in OnDisable, so a disabled screen stops getting balance
        // events.
        StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;
    }

    void Start()
    {
        playerItems = new GameObject[PurchaseManager.instance.purchaseableItems.Length];
        playerData = new PlayerData[PurchaseManager.instance.purchaseableItems.Length];

        characterHolderRect = characterHolder.GetComponent<RectTransform>();
        characterHolderInitPos = characterHolderRect.anchoredPosition;
        characterHolderGrid = characterHolder.GetComponent<GridLayoutGroup>();

        currencyInfo.text = IStore.GetBalance("vc").ToString();

        CheckToHideRemoveAd();
        InstantiateCharacters();

        // The target x is 1100 minus one cell width per index, so 200-wide cells with index 3 give
        // x = 500; y keeps its starting value.
        characterHolderRect.anchoredPosition = new Vector2(1100 - characterHolderGrid.cellSize.x * PurchaseManager.instance.GetLastPlayerIndex(), characterHolderInitPos.y);
    }

    void OnDisable()
    {
        StoreEvents.OnCurrencyBalanceChanged -= OnCurrencyBalanceChanged;
    }

    void OnCurrencyBalanceChanged(VirtualCurrency currency, int balance, int amountAdded)
    {
        // The event arguments are ignored and the balance is read again.
        currencyInfo.text = IStore.GetBalance("vc").ToString();
    }

    void CheckToHideRemoveAd()
    {
        if (IStore.IsPurchased(".removead"))
        {
            removeAdButton.SetActive(false);
        }
    }

    void InstantiateCharacters()
    {
        int count = PurchaseManager.instance.purchaseableItems.Length;
        for (int i = 0; i < count; i++)
        {
            GameObject obj = Instantiate(PurchaseManager.instance.purchaseableItems[i]) as GameObject;
            // PurchaseManager.instance.playerData needs at least as many entries as
            // purchaseableItems, or this index goes out of range.
            obj.name = PurchaseManager.instance.playerData[i].name;
            obj.transform.SetParent(characterHolder.transform);
            obj.transform.localScale = MyVectors.V3_one;
            playerItems[i] = obj;
            // This is null if the prefab has no PlayerData, and then the Deselect loops throw.
            playerData[i] = obj.GetComponent<PlayerData>();
        }
    }

    public void DeselectAllWatchVideo()
    {
        int count = playerData.Length;
        for (int i = 0; i < count; i++)
        {
            playerData[i].watchVideoGO.SetActive(false);
        }
    }

    public void DeselectAllPlayer()
    {
        int count = playerData.Length;
        for (int i = 0; i < count; i++)
        {
            playerData[i].selectGO.SetActive(false);
        }
    }

    public void SetHolderPosition()
    {
        int index = PurchaseManager.instance.GetLastPlayerIndex();

        // Uses the same target as Start, but passes the current and target positions with 0.2 to
        // Helper.instance.MoveTo_Slerp instead of setting the position at once.
        Helper.instance.MoveTo_Slerp(characterHolderRect, characterHolderRect.anchoredPosition, new Vector2(1100 - characterHolderGrid.cellSize.x * index, characterHolderInitPos.y), 0.2f, null);
    }

    /// <summary>
    /// A public form of the same check, for callers outside this class.
    /// </summary>
    public void CheckToHideRemoveAdButton()
    {
        if (IStore.IsPurchased(".removead"))
        {
            removeAdButton.SetActive(false);
        }
    }

}
