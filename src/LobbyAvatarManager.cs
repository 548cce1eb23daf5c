using System.Collections.Generic;
using Barebones.MasterServer;
using IxnoTec.Client;
using IxnoTec.Lib;
using IxnoTec.Protocol;
using IxnoTec.Server.Modules;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Logic of avatar choosing in lobby
/// </summary>
public class LobbyAvatarManager : MonoBehaviour
{
    /// <summary>
    /// Current instance refernece
    /// </summary>
    public static LobbyAvatarManager Instance;
    /// <summary>
    /// Current avatar
    /// </summary>
    public Image CurrentAvatar;
    /// <summary>
    /// All avatars list
    /// </summary>
    private List<AvatarInfo> avatarsList;
    /// <summary>
    /// current avatar from list
    /// </summary>
    private AvatarInfo currentAvatar;
    /// <summary>
    /// Scolled Content
    /// </summary>
    public Transform ScrollContent;
    /// <summary>
    /// Text of each category
    /// </summary>
    private Transform textRow;
    /// <summary>
    /// row with avatars
    /// </summary>
    private Transform avatarRow;
    /// <summary>
    /// separator between each category
    /// </summary>
    private Transform separator;

    /// <summary>
    /// Panel of avatar purchase
    /// </summary>
    public GameObject PurchasePanel;
    /// <summary>
    /// coins in purchase panel
    /// </summary>
    public Transform CoinsPanel;
    /// <summary>
    /// purchase button for specific avatar
    /// </summary>
    public Transform PurchaseVersion;
    /// <summary>
    /// switching to newly purchased avatar
    /// </summary>
    public Transform EquipVersion;
    /// <summary>
    /// Coins at purchase
    /// </summary>
    private Text coinsText;
    /// <summary>
    /// Price of avatar
    /// </summary>
    private Text priceText;
    /// <summary>
    /// colors of text if not enough coins
    /// </summary>
    public Color[] CoinTextColors;
    /// <summary>
    /// purchase button
    /// </summary>
    private Button purchaseButton;
    /// <summary>
    /// purchase button image
    /// </summary>
    private Image purchaseButtonImage;
    /// <summary>
    /// Sprites of button
    /// </summary>
    public Sprite[] PurchaseButtonSprites;
    /// <summary>
    /// avatar on the specific purchase window
    /// </summary>
    public Image AvatarImage;
    /// <summary>
    /// Avatar name
    /// </summary>
    public Text AvatarText;

    /// <summary>
    /// Initializing all things
    /// </summary>
    public void Init()
    {
        Instance = this;

        textRow = ScrollContent.GetChild(2);
        avatarRow = ScrollContent.GetChild(3);
        separator = ScrollContent.GetChild(4);

        SetAvatar(AvatarManager.Instance.GetAvatar(GamePrefs.CurrentAvatar));

        List<List<AvatarInfo>> avatarLists = AvatarManager.Instance.GetAvatarLists();

        avatarsList = new List<AvatarInfo>();
        for (int i = 0; i < avatarLists.Count; i++)
        {
            avatarsList.AddRange(avatarLists[i]);
        }

        int rowIdx = 1;
        int collLen = avatarLists[0].Count;

        int avatarCount = 0;

        Transform avRow;
        {
            Transform tmp;
            for (int i = 0; i < collLen;) //First avatars, no text
            {
                avRow = Instantiate(avatarRow, ScrollContent);
                SetScrollRow(avRow, rowIdx);
                for (int j = 0; j < 4; j++)
                {
                    int _i = i;
                    tmp = avRow.GetChild(j);
                    tmp.gameObject.SetActive(true);
                    tmp.GetComponent<Image>().sprite = avatarsList[_i].Image;
                    tmp.GetComponent<Button>().onClick.AddListener(() => SetAvatarPurchase(_i));

                    if (++i == collLen)
                    {
                        RectTransform rect = avRow.GetComponent<RectTransform>();

                        rect.anchorMin += Vector2.right * (0.125f * (3 - (j)));
                        rect.anchorMax += Vector2.right * (0.125f * (3 - (j)));

                        break;
                    }
                }
                rowIdx++;
            }
        }

        avatarCount += collLen;

        if (avatarLists.Count > 1)
        {
            SetScrollRow(textRow, rowIdx++);
        }

        for (int l = 1; l < avatarLists.Count; l++)
        {
            if (l != 1)
            {
                SetScrollRow(Instantiate(separator, ScrollContent), rowIdx++);
            }

            collLen = avatarLists[l].Count;
            for (int i = 0; i < collLen;)
            {
                avRow = Instantiate(avatarRow, ScrollContent);
                SetScrollRow(avRow, rowIdx);
                for (int j = 0; j < 4; j++)
                {
                    int _i = avatarCount + i;
                    Transform tmp = avRow.GetChild(j);
                    tmp.gameObject.SetActive(true);
                    tmp.GetComponent<Image>().sprite = avatarsList[_i].Image;
                    tmp.GetComponent<Button>().onClick.AddListener(() => SetAvatarPurchase(_i));

                    if (++i == collLen)
                    {
                        RectTransform rect = avRow.GetComponent<RectTransform>();

                        rect.anchorMin += Vector2.right * (0.125f * (3 - (j)));
                        rect.anchorMax += Vector2.right * (0.125f * (3 - (j)));
                        break;
                    }
                }
                rowIdx++;
            }
            avatarCount += collLen;
        }

        ScrollContent.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1 - 0.25f * rowIdx);
        ScrollContent.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1 - 1f / rowIdx);
        ScrollContent.GetChild(0).GetComponent<RectTransform>().anchorMin = new Vector2(0, -rowIdx + 1);

        coinsText = CoinsPanel.GetChild(0).GetComponent<Text>();
        priceText = PurchaseVersion.GetChild(1).GetComponent<Text>();
        purchaseButton = PurchaseVersion.GetChild(3).GetComponent<Button>();
        purchaseButtonImage = purchaseButton.GetComponent<Image>();
    }
    /// <summary>
    /// Relocating lobby avatar row with recttransform
    /// </summary>
    /// <param name="T"></param>
    /// <param name="idx"></param>
    private void SetScrollRow(Transform T, int idx)
    {
        T.gameObject.SetActive(true);
        RectTransform rect = T.GetComponent<RectTransform>();
        rect.anchorMin = new Vector2(0, -idx);
        rect.anchorMax = new Vector2(1, -idx + 1);
    }
    /// <summary>
    /// Setting current avatar idx in prefs
    /// </summary>
    /// <param name="avatar"></param>
    private void SetAvatar(AvatarInfo avatar)
    {
        if (GamePrefs.CurrentAvatar != avatar.Id)
        {
            GamePrefs.CurrentAvatar = avatar.Id;
            UserDatabaseRequestManager.SendUser();
        }
        CurrentAvatar.sprite = avatar.Image;
    }
    /// <summary>
    /// shortcut for setting purchase
    /// </summary>
    /// <param name="idx"></param>
    public void SetAvatarPurchase(int idx)
    {
        SetAvatarPurchase(avatarsList[idx]);
    }
    /// <summary>
    /// Setting avatar purchase window
    /// </summary>
    /// <param name="avatar"></param>
    private void SetAvatarPurchase(AvatarInfo avatar)
    {
        currentAvatar = avatar;

        AvatarImage.sprite = avatar.Image;
        AvatarText.text = avatar.Name;

        PurchasePanel.SetActive(true);

        int price = avatar.Price;
        if (price > 0 && MonoSingleton<TemporaryEventManager>.Instance.GetCurrentEvent() != null)
        {
            price /= 2;
        }

        bool isPurchased = GamePrefs.AvailableAvatars.Contains(avatar.Id);

        CoinsPanel.gameObject.SetActive(!isPurchased);
        PurchaseVersion.gameObject.SetActive(!isPurchased);
        EquipVersion.gameObject.SetActive(isPurchased);

        if (!isPurchased)
        {
            bool IsCan = price <= GamePrefs.Coins;

            coinsText.text = GamePrefs.Coins.ToString();
            coinsText.color = CoinTextColors[IsCan ? 0 : 1];
            priceText.text = price.ToString();

            purchaseButton.interactable = IsCan;
            purchaseButtonImage.sprite = PurchaseButtonSprites[IsCan ? 0 : 1];
        }

        SoundsManager.Instance.PlaySound("Menu Tap 2");
    }
    /// <summary>
    /// Sending avatar purchase request
    /// </summary>
    public void PurchaseAvatar()
    {
        int price = currentAvatar.Price;
        if (price > 0 && MonoSingleton<TemporaryEventManager>.Instance.GetCurrentEvent() != null)
        {
            price /= 2;
        }

        if (GamePrefs.Coins < price)
            return;

        Msf.Client.UserModule.PurchaseAvatar(GamePrefs.UserId, currentAvatar.Id, OnAvatarPurchased);
    }
    /// <summary>
    /// Callback for purchasıng
    /// </summary>
    /// <param name="error"></param>
    void OnAvatarPurchased(string error)
    {
        if (!string.IsNullOrEmpty(error))
        {
            Debug.LogError(error);
            return;
        }

        GamePrefs.AvailableAvatars.Add(currentAvatar.Id);
        int price = currentAvatar.Price;
        if (price > 0 && MonoSingleton<TemporaryEventManager>.Instance.GetCurrentEvent() != null)
        {
            price /= 2;
        }
        GamePrefs.Coins -= price;

        LobbyCurrenciesManager.Instance.UpdateCurrencies();

        SoundsManager.Instance.PlaySound("Shop Purchase");
        SetAvatarPurchase(currentAvatar);
    }
    /// <summary>
    /// Sends equip request
    /// </summary>
    public void EquipAvatar()
    {
        Msf.Client.UserModule.EquipAvatar(GamePrefs.UserId, currentAvatar.Id, OnAvatarEquipped);
    }
    /// <summary>
    /// Callback for equipping
    /// </summary>
    /// <param name="user"></param>
    /// <param name="error"></param>
    void OnAvatarEquipped(UserPacket user, string error)
    {
        if (!string.IsNullOrEmpty(error))
        {
            Debug.LogError(error);
            return;
        }
        SetAvatar(currentAvatar);
    }
}
