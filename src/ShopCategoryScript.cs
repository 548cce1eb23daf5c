/*
 * Fills a shop category's price labels and passes a chosen item to the ShopManager. The category
 * index picks the price table from GamePrefs, and every shown and charged price is halved while a
 * temporary event is active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using IxnoTec.Lib.Model;

public class ShopCategoryScript : MonoBehaviour
{
	public ShopManager Shop;
	public int CategoryIndex;
	public Sprite[] ItemIcons;
	public string[] ItemNames;
	public string[] ItemDescriptions;
	public int[] ItemPrices;
	public Transform ItemButtonsHolder;

	public void Init ()
	{
		// Only indices 0 (action boosters) and 1 (category boosters) have price tables; any other
		// index throws.
		switch (CategoryIndex) {
		case 0:
			ItemPrices = GamePrefs.BoostersPrices;
			break;
		case 1:
			ItemPrices = GamePrefs.CategoryBoostersPrices;
			break;
		default:
			throw new ArgumentOutOfRangeException("Wrong panel index");
		}
		int length = ItemIcons.Length;
		// One label per icon, so each price table needs at least as many entries as ItemIcons. The
		// label sits at child(i) / child(1) / child(0) of the holder.
		for (int i = 0; i < length; i++) 
		{
		    // The halving uses integer division, so 75 shows as 37.
		    ItemButtonsHolder.GetChild(i).GetChild(1).GetChild(0).GetComponent<Text>().text =
		        (TemporaryEventManager.Instance.GetCurrentEvent() != null
		            ? ItemPrices[i]/2
		            : ItemPrices[i]).ToString();
		}
	}

	public void ItemButtonPressed (int item_idx)
    {
	    // Sends the same halved price that the label shows, so the coin check and deduction match
	    // it.
	    Shop.SetPurchase(CategoryIndex, item_idx, ItemIcons[item_idx], ItemNames[item_idx], ItemDescriptions[item_idx], (TemporaryEventManager.Instance.GetCurrentEvent() != null ? ItemPrices[item_idx]/2 : ItemPrices[item_idx]));
	}

    public void CallForPurchase(int item_idx)
    {
        Shop.SetPurchase(CategoryIndex, item_idx, ItemIcons[item_idx], ItemNames[item_idx], ItemDescriptions[item_idx], (TemporaryEventManager.Instance.GetCurrentEvent() != null ? ItemPrices[item_idx] / 2 : ItemPrices[item_idx]));
    }
}
