/*
 * Runs the booster inventory UI. EquipmentLists[0] holds nine action boosters and
 * EquipmentLists[1] holds twelve category boosters. EquipmentSlots holds six equipped slots: 0 to
 * 2 take action boosters and 3 to 5 take category boosters. Press handlers change selectType and
 * selectIdx, write changed equipment to GamePrefs.Equipment through SetEquipment, and end with
 * SetSelections to repaint highlights and colors. SetEquipment also updates the paired
 * AnotherInventory, so both views show the same equipped slots while each keeps its own selection.
 * Init or UpdateAmounts must run before any press, because they fill amounts and slot indices.
 */
using Barebones.MasterServer;
using IxnoTec.Lib;
using UnityEngine;

public class InventoryManager : MonoBehaviour
{
    /// <summary>
    /// Must be assigned. Inventories includes it, and SetEquipment dereferences its slots and
    /// sprites.
    /// </summary>
    public InventoryManager AnotherInventory;
    /// <summary>
    /// We splitted scroll on 2 part, so we have 2 lists of buttons
    /// </summary>
    public System.Collections.Generic.List<BoosterButtonHolder> EquipmentLists;
    /// <summary>
    /// Panel of equipped things
    /// </summary>
    public System.Collections.Generic.List<BoosterButtonScript> EquipmentSlots;
    /// <summary>
    /// Currently selected object
    /// </summary>
    BoosterButtonType selectType;
    /// <summary>
    /// current selection index
    /// </summary>
    int selectIdx;

    /// <summary>
    /// PrimaryColor marks the side holding the selection, and SecondaryColor marks the side being
    /// offered as targets.
    /// </summary>
    [Header("Selection Colors")]
    public Color PrimaryColor;
    public Color SecondaryColor;

    /// <summary>
    /// Builds a fresh two-element list on each access, with this inventory first and the paired one
    /// second.
    /// </summary>
    private System.Collections.Generic.List<InventoryManager> Inventories
    {
        get
        {
            System.Collections.Generic.List<InventoryManager> list = new System.Collections.Generic.List<InventoryManager>();
            list.Add(this);
            list.Add(AnotherInventory);
            return list;
        }
    }

    /// <summary>
    /// Initializing our storage
    /// </summary>
    public void Init()
    {
        // selectIdx depends on selectType. It is a booster index within list 0 or 1 for Action or
        // Category, a slot index from 0 to 5 for Equipment, and -1 for None.
        selectType = BoosterButtonType.None;
        selectIdx = -1;
        UpdateAmounts();
    }
    /// <summary>
    /// Updating amount of things we have in inventory
    /// </summary>
    public void UpdateAmounts()
    {
        int[] boosters = GamePrefs.ActionBoosters;
        // The fixed counts 9 and 12 require the GamePrefs booster arrays and both button lists to
        // have at least that many entries.
        for (int i = 0; i < 9; i++)
        {
            EquipmentLists[0].list[i].Amount = boosters[i];
            EquipmentLists[0].list[i].SetBooster(null, boosters[i]);
            // A booster with no stock gets a 0.75 cover to look dimmed but stays pressable, so it
            // can open the store.
            EquipmentLists[0].list[i].SetCoverAlpha(boosters[i] <= 0 ? 0.75f : 0);
        }

        boosters = GamePrefs.CategoryBoosters;
        for (int i = 0; i < 12; i++)
        {
            EquipmentLists[1].list[i].Amount = boosters[i];
            EquipmentLists[1].list[i].SetBooster(null, boosters[i]);
            EquipmentLists[1].list[i].SetCoverAlpha(boosters[i] <= 0 ? 0.75f : 0);
        }

        var equipment = GamePrefs.Equipment;
        // Slots 0 to 2 look up the action list and slots 3 to 5 look up the category list. An
        // equipped booster with no stock is cleared and saved. For example, equipment[4] = 7 with
        // no category booster 7 left empties slot 4 and writes -1 to prefs.
        for (int i = 0; i < 6; i++)
        {
            if (equipment[i] > -1)
            {
                if (EquipmentLists[i < 3 ? 0 : 1].list[equipment[i]].Amount <= 0)
                {
                    SetEquipment(i, -1, true);
                    continue;
                }
            }

            // Other slots are redrawn from prefs without writing them back.
            SetEquipment(i, equipment[i], false);
        }
        SetSelections();
    }
    /// <summary>
    /// Reseting selections
    /// </summary>
    public void ResetSelections()
    {
        selectType = BoosterButtonType.None;
        selectIdx = -1;
        SetSelections();
    }

    /// <summary>
    /// On button Pressed
    /// </summary>
    /// <param name="button"></param>
    public void UpperBoosterPressed(BoosterButtonScript button)
    {
        // A highlighted upper button is either the current selection, which is then deselected, or
        // a candidate offered for the selected slot in Equipment mode.
        if (button.IsSelected())
        {
            if (selectType == BoosterButtonType.Action || selectType == BoosterButtonType.Category)
            {
                selectType = BoosterButtonType.None;
                selectIdx = -1;
            }
            else if (button.BoosterIndex == EquipmentSlots[selectIdx].BoosterIndex)
            {
                // In Equipment mode, pressing the booster that the selected slot already holds
                // empties the slot, and any other highlighted booster replaces it. The slot stays
                // selected afterwards.
                SetEquipment(selectIdx, -1, true);
            }
            else
            {
                SetEquipment(selectIdx, button.BoosterIndex, true);
            }
        }
        else
        {
            // With stock, the booster becomes the selection. Without stock, the store purchase
            // flow opens for that booster instead.
            if (button.Amount > 0)
            {
                selectType = button.Type;
                selectIdx = button.BoosterIndex;
            }
            else
            {
                //Opening a store page
                ShopManager.Instance.CallForPurchase(button.Type, button.BoosterIndex);
            }
        }
        SetSelections();
    }
    /// <summary>
    /// On button pressed
    /// </summary>
    /// <param name="button"></param>
    public void LowerBoosterPressed(BoosterButtonScript button)
    {
        // With a booster selected, a highlighted slot receives it or, if it already holds that
        // booster, is emptied. A slot that is not highlighted becomes the new selection instead.
        if (selectType == BoosterButtonType.Action || selectType == BoosterButtonType.Category)
        {
            if (button.IsSelected())
            {
                if (button.BoosterIndex == selectIdx)
                {
                    SetEquipment(button.SlotIndex, -1, true);
                }
                else
                {
                    SetEquipment(button.SlotIndex, selectIdx, true);
                }
            }
            else
            {
                selectType = BoosterButtonType.Equipment;
                selectIdx = button.SlotIndex;
            }
        }
        else
        {
            if (button.IsSelected())
            {
                selectType = BoosterButtonType.None;
                selectIdx = -1;
            }
            else
            {
                selectType = BoosterButtonType.Equipment;
                selectIdx = button.SlotIndex;
            }
        }

        SetSelections();
    }

    /// <summary>
    /// Setting equipment index for specific panel
    /// </summary>
    /// <param name="slotIndex"></param>
    /// <param name="boosterIndex"></param>
    /// <param name="prefs"></param>
    void SetEquipment(int slotIndex, int boosterIndex, bool prefs = false)
    {
        // An index of -1 leaves amount at 0, so an empty slot gets a full cover and a null sprite
        // from BoosterSprite.
        int amount = 0;
        if (boosterIndex != -1)
            amount = slotIndex >= 3 ? GamePrefs.CategoryBoosters[boosterIndex] : GamePrefs.ActionBoosters[boosterIndex];

        // Unlike the upper lists, an equipped slot without stock is fully covered rather than
        // dimmed.
        float alpha = amount <= 0 ? 1f : 0f;
        for (int i = 0; i < Inventories.Count; i++)
        {
            var newEquipment = Inventories[i].EquipmentSlots[slotIndex];
            newEquipment.BoosterIndex = boosterIndex;
            // The sprite is taken from each inventory's own list, and -1 is passed as the amount
            // for slots.
            newEquipment.SetBooster(Inventories[i].BoosterSprite(slotIndex < 3, boosterIndex), -1);
            newEquipment.SetCoverAlpha(alpha);
        }

        // Passing prefs as false only redraws, which UpdateAmounts uses to restore saved equipment
        // without rewriting it.
        if (prefs)
        {
            // Editing one element and assigning the array back keeps the other five slots as they
            // were.
            var editedEq = GamePrefs.Equipment;
            editedEq[slotIndex] = boosterIndex;
            GamePrefs.Equipment = editedEq;
        }
    }
    /// <summary>
    /// Setting selections for specific panel
    /// </summary>
    void SetSelections()
    {
        // Colors change only for a booster or slot selection. With None, the previous colors stay
        // until the next selection.
        if (selectType == BoosterButtonType.Action || selectType == BoosterButtonType.Category)
        {
            SetColors(PrimaryColor, SecondaryColor);
        }
        else if (selectType == BoosterButtonType.Equipment)
        {
            SetColors(SecondaryColor, PrimaryColor);
        }

        SetUpperSelections();
        SetLowerSelections();
    }

    /// <summary>
    /// Setting upper selections
    /// </summary>
    void SetUpperSelections()
    {
        // Every highlight is cleared first, so the branches below only switch on the ones that
        // apply.
        for (int i = 0; i < 9; i++)
            EquipmentLists[0].list[i].SetSelection(false);
        for (int i = 0; i < 12; i++)
            EquipmentLists[1].list[i].SetSelection(false);

        if (selectIdx == -1)
            return;

        if (selectType == BoosterButtonType.Action)
        {
            EquipmentLists[0].list[selectIdx].SetSelection(true);
        }
        else if (selectType == BoosterButtonType.Category)
        {
            EquipmentLists[1].list[selectIdx].SetSelection(true);
        }
        else if (selectType == BoosterButtonType.Equipment)
        {
            int selection = -1;
            {
                BoosterButtonScript tmp;
                for (int i = 0; i < 9; i++)
                {
                    tmp = EquipmentLists[0].list[i];
                    // An action slot is offered the stocked action boosters whose index mod 3 is 0
                    // or equals the slot. For slot 1 that is indices 0, 1, 3, 4, 6 and 7, and for
                    // slot 0 it is 0, 3 and 6. A category slot is offered every stocked category
                    // booster.
                    tmp.SetSelection(selectIdx < 3 && tmp.Amount > 0 && (i % 3 == 0 || i % 3 == selectIdx));
                }

                for (int i = 0; i < 12; i++)
                {
                    tmp = EquipmentLists[1].list[i];
                    tmp.SetSelection(selectIdx >= 3 && tmp.Amount > 0);
                }
            }
            // Boosters equipped in other slots are unhighlighted, but the selected slot's own
            // booster stays highlighted so pressing it empties the slot.
            for (int i = 0; i < 3; i++)
            {
                if (selectIdx != i && (selection = EquipmentSlots[i].BoosterIndex) != -1)
                {
                    EquipmentLists[0].list[selection].SetSelection(false);
                }
            }
            for (int i = 3; i < 6; i++)
            {
                if (selectIdx != i && (selection = EquipmentSlots[i].BoosterIndex) != -1)
                {
                    EquipmentLists[1].list[selection].SetSelection(false);
                }
            }
        }
    }
    /// <summary>
    /// Setting lower selections
    /// </summary>
    void SetLowerSelections()
    {
        for (int i = 0; i < EquipmentSlots.Count; i++)
            EquipmentSlots[i].SetSelection(false);

        if (selectIdx == -1)
            return;

        // For a selected booster, the slot that already holds it is highlighted, otherwise every
        // slot that can take it.
        if (selectType == BoosterButtonType.Action || selectType == BoosterButtonType.Category)
        {
            int slotIndex = -1;
            if (selectType == BoosterButtonType.Action)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (EquipmentSlots[i].BoosterIndex == selectIdx)
                        slotIndex = i;
                }
                if (slotIndex == -1)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        // Mirrors the rule in SetUpperSelections. Booster 4 has 4 mod 3 = 1 and so
                        // fits only slot 1, while booster 3 has 3 mod 3 = 0 and fits all three
                        // action slots.
                        EquipmentSlots[i].SetSelection(selectIdx % 3 == i || selectIdx % 3 == 0);
                    }
                }
                else
                {
                    EquipmentSlots[slotIndex].SetSelection(true);
                }
            }
            else
            { //BoosterButtonType.Category
                for (int i = 3; i < 6; i++)
                {
                    if (EquipmentSlots[i].BoosterIndex == selectIdx)
                        slotIndex = i;
                }
                if (slotIndex == -1)
                {
                    for (int i = 3; i < 6; i++)
                    {
                        // Any category slot can take any category booster.
                        EquipmentSlots[i].SetSelection(true);
                    }
                }
                else
                {
                    EquipmentSlots[slotIndex].SetSelection(true);
                }
            }
        }
        else if (selectType == BoosterButtonType.Equipment)
        {
            EquipmentSlots[selectIdx].SetSelection(true);
        }
    }

    void SetColors(Color upper, Color lower)
    {
        for (int i = 0; i < 9; i++)
        {
            // Only buttons active in the hierarchy are recolored, so inactive ones keep their old
            // color until a later call finds them active.
            if (EquipmentLists[0].list[i].gameObject.activeInHierarchy)
                EquipmentLists[0].list[i].SetSelectionColor(upper);
        }
        for (int i = 0; i < 12; i++)
        {
            if (EquipmentLists[1].list[i].gameObject.activeInHierarchy)
                EquipmentLists[1].list[i].SetSelectionColor(upper);
        }

        for (int i = 0; i < 6; i++)
        {
            if (EquipmentSlots[i].gameObject.activeInHierarchy)
                EquipmentSlots[i].SetSelectionColor(lower);
        }
    }
    /// <summary>
    /// Getting current sprite of specific booster button
    /// </summary>
    /// <param name="isAction"></param>
    /// <param name="idx"></param>
    /// <returns></returns>
    public Sprite BoosterSprite(bool isAction, int idx)
    {
        // Slot index -1 means empty, which yields no sprite. Otherwise isAction chooses the action
        // list over the category list.
        if (idx == -1)
            return null;

        return isAction ? EquipmentLists[0].list[idx].ObjectImage.sprite : EquipmentLists[1].list[idx].ObjectImage.sprite;
    }

}
