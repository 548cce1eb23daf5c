/*
 * Runs the in-game shop for coins and the store purchases for real money. A coin purchase goes
 * SetPurchase, then the purchase panel, then BuyItem, and the server reply reaches
 * OnBoosterPurchased, which updates local counts. A store purchase arrives in OnItemPurchased. It
 * maps the product id to amounts and saves it on the server, and OnPurchasedItemSaved copies the
 * returned user state into GamePrefs. Init must run before purchases, since it builds the
 * categories and starts store purchasing.
 */
using System;
using static Barebones.MasterServer.Msf;
using UnityEngine;
using IxnoTec.Lib.Model;
using IxnoTec.Lib.ChameleonVariables;
using IxnoTec.Client;
using IxnoTec.Client.Purchase;
using IxnoTec.Protocol;
using IxnoTec.Server.Modules;
using UnityEngine.Purchasing;

public class ShopManager : MonoBehaviour
{
	public static ShopManager Instance;

    public GameObject[] CategoryCircles;
	public GameObject[] ItemCategoryPanels;
	public InventoryManager[] Inventories;
    [SerializeField] private ItemPurchasePanel ItemPurchasePanel;
    [SerializeField] private ItemExternalPurchasePanel ItemExternalPurchasePanel;
    [SerializeField] private Purchuser _iap;

	private ShopCategoryScript[] shopCategories;
	/// <summary>
	/// Item chosen last through SetPurchase, read back when the server answers.
	/// </summary>
	private int currCat;
	private int currItem;
	private int currPrice;
	private PurchaseButton[] _externalMarketItems;

	void Awake ()
	{
		Instance = this;
        // The true argument also collects buttons on inactive objects.
        _externalMarketItems = GetComponentsInChildren<PurchaseButton>(true);
        _iap = _iap ?? GetComponent<Purchuser>();
    }

	public void Init ()
	{
		// Only the first two category panels carry a ShopCategoryScript.
		shopCategories = new ShopCategoryScript[]
	    {
	        ItemCategoryPanels[0].GetComponent<ShopCategoryScript>(),
	        ItemCategoryPanels[1].GetComponent<ShopCategoryScript>()
	    };
		shopCategories[0].Init();
		shopCategories[1].Init();
		LobbyCurrenciesManager.Instance.UpdateCurrencies ();
        foreach (var item in _externalMarketItems)
        {
            item.Init(BuyExternalItem);
        }
        // Store buttons are wired to BuyExternalItem before purchasing is started with
        // OnItemPurchased as the result handler.
        _iap.InitializePurchasing(_externalMarketItems, OnItemPurchased);
	}

	public void CategoryButtonPressed (int index)
	{
		// Toggles four circles and panels, so both arrays need at least four entries.
		for (int i = 0; i < 4; ++i) 
		{
			CategoryCircles [i].SetActive (i == index);
			ItemCategoryPanels [i].SetActive (i == index);
		}
		SoundsManager.Instance.PlaySound ("Menu Tap 2");
	}

	public void SetPurchase (int cat_idx, int item_idx, Sprite icon, string name, string description, int price)
	{
		currCat = cat_idx;
		currItem = item_idx;
		currPrice = price;
		ItemPurchasePanel.Show (icon, name, description, price);
	}

    public void CallForPurchase(BoosterButtonType itemType, int itemIdx)
    {
        switch (itemType)
        {
            case BoosterButtonType.Action:
                shopCategories[0].CallForPurchase(itemIdx);
                break;
            case BoosterButtonType.Category:
                shopCategories[1].CallForPurchase(itemIdx);
                break;
        }
    }

	public void BuyItem()
	{
		if (GamePrefs.Coins < currPrice)
			return;
	    // Booster ids run nine per category from 1: category 0 item 0 is 1, category 1 item 2 is
	    // 12.
	    Client.UserModule.PurchaseBooster(GamePrefs.UserId, currCat*9 + currItem + 1, OnBoosterPurchased);
	}

    public void BuyExternalItem(Sprite sprite, string id)
    {
        Product product = _iap.GetById(id);
        ItemExternalPurchasePanel.Show(sprite, id, product.metadata.localizedTitle, product.metadata.localizedDescription, product.metadata.localizedPriceString, _iap.BuyProductID);
    }
    
	private void OnBoosterPurchased (string error)
    {
        if (!string.IsNullOrEmpty(error))
        {
            Debug.LogError(error);
            return;
        }
        // Counts and coins change only after the server confirms, then are sent and shown again.
        if (currCat == 0)
			++GamePrefs.ActionBoosters [currItem];
		else if (currCat == 1)
			++GamePrefs.CategoryBoosters [currItem];
		GamePrefs.Coins -= currPrice;
	    UserDatabaseRequestManager.SendUser();
	    UserDatabaseRequestManager.SendUserInventory();
		LobbyCurrenciesManager.Instance.UpdateCurrencies ();
		LobbyStartManager.Instance.UpdatePlayButton ();
		ItemPurchasePanel.UpdateMoney ();
		UpdateInventories ();
		SoundsManager.Instance.PlaySound ("Shop Purchase");
	}

	public void UpdateInventories ()
	{
		Inventories [0].UpdateAmounts ();
		Inventories [1].UpdateAmounts ();
	}

    private void OnItemPurchased(PurchaseEventArgs args)
    {
        // Products without a receipt are ignored; the receipt supplies the store and transaction
        // id sent to the server.
        if (!args.purchasedProduct.hasReceipt)
            return;

        var json =JsonUtility.FromJson<PurchaseReceipt>(args.purchasedProduct.receipt);
        // A fixed prefix is stripped from the product id, and the rest picks the reward below.
        string itemName = args.purchasedProduct.definition.id.Replace("ixnotec.", string.Empty);
        int gloves = 0, raccoons = 0;
        bool glovesTimerBool = false, baikohTimerBool = false;
        switch(itemName)
        {
            case "gloves5":
                gloves = 5;
                break;
            case "gloves10":
                gloves = 10;
                break;
            case "gloves30":
                gloves = 30;
                break;
            case "gloves50":
                gloves = 50;
                break;
            case "glovesgold":
                // These two products carry no amount; they only set a flag for the server to
                // extend the matching timer.
                glovesTimerBool = true;
                break;
            case "raccoons250":
                raccoons = 250;
                break;
            case "raccoons500":
                raccoons = 500;
                break;
            case "raccoons1000":
                raccoons = 1000;
                break;
            case "raccoons2000":
                raccoons = 2000;
                break;
            case "raccoons3000":
                raccoons = 3000;
                break;
            case "cubegold":
                baikohTimerBool = true;
                break;
            default:
                // Unknown products are logged and never saved.
                Debug.LogError("Unknown item to purchase");
                return;
        }

        Client.UserModule.SavePurchaseAndUpdateCurrencies(
            GamePrefs.UserId,
            args.purchasedProduct.definition.id,
            json.Store, json.TransactionID,
            OnPurchasedItemSaved,
            raccoons, gloves, glovesTimerBool, baikohTimerBool
            );
    }

    private void OnPurchasedItemSaved(UserPacket user, string error)
    {
        if (error != null)
        {
            Debug.LogError(error);
            return;
        }

        // Local values are replaced by the server's, not added to.
        GamePrefs.Gloves = new IntChameleon(user.Gloves);
        GamePrefs.Coins = new IntChameleon(user.Raccoons);

        GamePrefs.PlayerName = user.Username;
        GamePrefs.CurrentAvatar = user.AvatarId;

        // Timers arrive as strings; an empty one becomes null, and a non-numeric one makes
        // Convert.ToInt64 throw.
        if (!string.IsNullOrEmpty(user.GlovesTimer))
        {
            GamePrefs.GlovesTimer = Convert.ToInt64(user.GlovesTimer);
        }
        else
            GamePrefs.GlovesTimer = null;

        if (!string.IsNullOrEmpty(user.BaikohTimer))
            GamePrefs.BaikohTimer = Convert.ToInt64(user.BaikohTimer);
        else
            GamePrefs.BaikohTimer = null;

        if (!string.IsNullOrEmpty(user.DailyBonusTimer))
            GamePrefs.DailyBonusTimer = Convert.ToInt64(user.DailyBonusTimer);
        else
            GamePrefs.DailyBonusTimer = null;

        // A gloves timer in the future makes this show the gold countdown.
        LobbyCurrenciesManager.Instance.UpdateCurrencies();
        SoundsManager.Instance.PlaySound("Shop Purchase");
    }
}
