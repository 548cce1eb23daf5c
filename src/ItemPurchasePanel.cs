/*
 * Shows the shop's purchase dialog for one item. Show fills the texts and images, stores the price
 * and calls UpdateMoney, which colors the coin count and swaps the buy button sprite by
 * affordability. The buy button, wired in Awake, hands the purchase to ShopManager and then flies
 * and shrinks a copy of the item image toward the home button, keeping the button disabled until
 * the shrink finishes. Hide clears every field and deactivates the panel and the animated image.
 */
using IxnoTec.Lib;
using IxnoTec.Lib.Util;
using Barebones.MasterServer;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Logic of purchasion panel in shop
/// </summary>
public class ItemPurchasePanel : MonoBehaviour
{
    [SerializeField] private Text _coins;
    [SerializeField] private Image _animatedItemImage;
    [SerializeField] private Transform _homeButton;
    [SerializeField] private Image _itemImage;
    [SerializeField] private Text _title;
    [SerializeField] private Text _description;
    [SerializeField] private Text _price;
    [SerializeField] private Color _allowableCollor;
    [SerializeField] private Color _unacceptableColor;
    [SerializeField] private Button _buyButton;
    [SerializeField] private Image _buyButtonImage;
    [SerializeField] private Sprite _allowableButton;
    [SerializeField] private Sprite _unacceptableButton;
    private const float ANIMATED_TIME = 0.5f;
    private Vector2 _animatedImageStartPos;
    private int _itemPrice;

    /// <summary>
    /// adding intearctableness to buy button
    /// </summary>
    public void Awake()
    {
        _buyButton.onClick.AddListener(OnBuyItem);
        // Captured once, so every purchase animation starts from the image's original local
        // position even after earlier moves.
        _animatedImageStartPos = _animatedItemImage.transform.localPosition;
    }
    /// <summary>
    /// Showing panel to this state
    /// </summary>
    /// <param name="image"></param>
    /// <param name="title"></param>
    /// <param name="description"></param>
    /// <param name="price"></param>
    public void Show(Sprite image, string title, string description, int price)
    {
        _itemImage.sprite = image;
        _title.text = title;
        _description.text = description;
        _price.text = price.ToString();
        _animatedItemImage.sprite = image;
        _coins.text = GamePrefs.Coins.ToString();
        // The stored price is what OnBuyItem and UpdateMoney compare against the coins.
        _itemPrice = price;

        UpdateMoney();
        SoundsManager.Instance.PlaySound("Menu Tap 2");

        gameObject.SetActive(true);
    }
    /// <summary>
    /// Hiding all
    /// </summary>
    public void Hide()
    {
        _animatedItemImage.sprite = null;
        _itemImage.sprite = null;
        _title.text = null;
        _description.text = null;
        _price.text = null;
        _coins.text = null;
        _buyButtonImage.sprite = null;
        gameObject.SetActive(false);
        _animatedItemImage.gameObject.SetActive(false);
    }
    /// <summary>
    /// Animating to home button
    /// </summary>
    void OnBuyItem()
    {
        // Without enough coins the press is ignored silently. The button stays interactable, and
        // only its sprite signals that the item is unaffordable.
        if (GamePrefs.Coins < _itemPrice)
            return;

        ShopManager.Instance.BuyItem();
        // Disabled for the 0.5 second animation and re-enabled in the scale callback, so repeated
        // presses cannot start more purchases meanwhile.
        _buyButton.interactable = false;

        MonoSingleton<TransformationManager>.Instance.Move(_animatedItemImage.transform, _animatedImageStartPos,
            transform.InverseTransformPoint(_homeButton.transform.position), ANIMATED_TIME, null, null);

        MonoSingleton<TransformationManager>.Instance.Scale(_animatedItemImage.transform, Vector2.one, Vector2.zero, ANIMATED_TIME, () =>
        {
            _buyButton.interactable = true;
        }, null);

        _animatedItemImage.gameObject.SetActive(true);
    }
    /// <summary>
    /// Updating all things about money
    /// </summary>
    public void UpdateMoney()
    {
        _coins.text = GamePrefs.Coins.ToString();
        // An equal amount counts as affordable, for example a price of 100 with 100 coins shows
        // the allowable color and sprite.
        if (_itemPrice <= GamePrefs.Coins)
        {
            _coins.color = _allowableCollor;
            _buyButtonImage.sprite = _allowableButton;
        }
        else
        {
            _coins.color = _unacceptableColor;
            _buyButtonImage.sprite = _unacceptableButton;
        }
    }
}
