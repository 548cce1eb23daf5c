/*
 * Drives the home screen. Awake registers the static instance and caches the snap components of
 * the two scroll rects. Init fills the nickname field and the profile statistics from GamePrefs,
 * then initializes achievements and the avatar manager. UpdateStatistics sums the per-category
 * answer counts and finds the categories with the highest and lowest correct ratio, showing their
 * shop icons. The inventory and equipment scroll handlers move the two scroll rects to matching
 * pages and share scrollBlock as a one-second lock. TopButtonPressed switches which sub-panel is
 * visible.
 */
using System;
using Barebones.MasterServer;
using IxnoTec.Client;
using IxnoTec.Lib;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Contains all logic of home screen of the game
/// </summary>
public class HomeManager : MonoBehaviour
{
    /// <summary>
    /// Static reference to current instance
    /// </summary>
    public static HomeManager Instance;
    /// <summary>
    /// Array of top buttons highlighting
    /// </summary>
    public Image[] TopButtonCircles;
    /// <summary>
    /// Array of objects of panels under top buttons
    /// </summary>
    public GameObject[] SubPanels;
    /// <summary>
    /// Array of statistics texts
    /// </summary>
    public Text[] StatisticsTexts;
    /// <summary>
    /// Array of statistics images
    /// </summary>
    public Image[] StatisticsImages;

    [Header("Inventory")]
    public InventoryManager HomeInventory;
    public ScrollRect InventoryScroll;
    public ScrollRect EquipmentScroll;
    private ScrollSnapRect InventoryScrollSnap;
    private ScrollSnapRect EquipmentScrollSnap;
    /// <summary>
    /// Set when one scroll handler moves the other scroll rect and cleared by UnlockScroll one
    /// second later, so the scroll events from that lerp return early instead of driving the first
    /// scroll rect back.
    /// </summary>
    private bool scrollBlock = false;

    [Header("Name & Avatar")]
    public InputField NicknameInputField;

    /// <summary>
    /// Reference to current instance initialization, scrollrects deffinition
    /// </summary>
    private void Awake()
    {
        Instance = this;
        // Both scroll rects must carry a ScrollSnapRect on the same object, because the scroll
        // handlers call LerpToPosition on these cached references.
        InventoryScrollSnap = InventoryScroll.GetComponent<ScrollSnapRect>();
        EquipmentScrollSnap = EquipmentScroll.GetComponent<ScrollSnapRect>();
    }
    /// <summary>
    /// Initialization everything
    /// </summary>
    public void Init()
    {
        SetNickname(GamePrefs.PlayerName);
        UpdateStatistics();
        AchievementsManager.Instance.Init();
        // Relies on the fourth child of this object holding the LobbyAvatarManager, so reordering
        // the hierarchy breaks avatar initialization.
        transform.GetChild(3).GetComponent<LobbyAvatarManager>().Init();
    }

    /// <summary>
    ///  Updates information in profile
    /// </summary>
    public void UpdateStatistics()
    {
        StatisticsTexts[(int)StatisticsElements.QUESTIONS_ANSWERED].text = GamePrefs.DuelsPlayed.ToString();
        StatisticsTexts[(int)StatisticsElements.QUESTION_WIN].text = GamePrefs.DuelsWon.ToString();
        // Losses are derived rather than stored, for example 10 played and 6 won shows 4.
        StatisticsTexts[(int)StatisticsElements.QUESTION_LOOSE].text = (GamePrefs.DuelsPlayed - GamePrefs.DuelsWon).ToString();

        int[] doneAns = GamePrefs.CategoryAnswersDone;
        int[] correctAns = GamePrefs.CategoryAnswersCorrect;

        int totalDone = 0;
        int totalCorrect = 0;

        // The starting values lie outside the 0 to 1 ratio range, so the first category with any
        // answers sets both the maximum and the minimum.
        float maxment = -1;
        float minment = 2;

        int maxidx = 0;
        int minidx = 0;

        // Indexes correctAns with the same i, so CategoryAnswersCorrect must be at least as long
        // as CategoryAnswersDone.
        for (int i = 0; i < doneAns.Length; i++)
        {
            totalDone += doneAns[i];
            totalCorrect += correctAns[i];

            // Categories with no answers are skipped, which avoids division by zero and keeps them
            // out of the best and worst picks.
            if (doneAns[i] > 0)
            {
                float ment = (float)correctAns[i] / (float)doneAns[i];

                // Ties keep the earlier category because both comparisons are strict. For done
                // {4,0,5} and correct {3,0,5}, the ratios are 0.75, skipped, 1.0, so the best is
                // index 2 and the worst is index 0.
                if (ment > maxment)
                {
                    maxidx = i;
                    maxment = ment;
                }
                if (ment < minment)
                {
                    minidx = i;
                    minment = ment;
                }
            }

        }

        StatisticsTexts[(int)StatisticsElements.TOTAL_CORRECT].text = totalCorrect.ToString();
        StatisticsTexts[(int)StatisticsElements.TOTAL_INCORRECT].text = (totalDone - totalCorrect).ToString();
        // With nothing answered, the best and worst images and texts are left untouched.
        if (totalDone > 0)
        {

            // Category icons come from the shop's category panel by category index, so its icon
            // order must match the order of the answer arrays.
            var categoryPanel = ShopManager.Instance.ItemCategoryPanels[(int)BoosterButtonType.Category].GetComponent<ShopCategoryScript>();
            StatisticsImages[(int)BestCategories.MAX_MENT].gameObject.SetActive(true);
            StatisticsImages[(int)BestCategories.MAX_MENT].sprite = categoryPanel.ItemIcons[maxidx];
            // The int cast truncates, so a ratio of 2/3 shows as 66%.
            StatisticsTexts[(int)StatisticsElements.MAX_MENT].text = (int)(maxment * 100) + "%";

            StatisticsImages[(int)BestCategories.MIN_MENT].gameObject.SetActive(true);
            StatisticsImages[(int)BestCategories.MIN_MENT].sprite = categoryPanel.ItemIcons[minidx];
            StatisticsTexts[(int)StatisticsElements.MIN_MENT].text = (int)(minment * 100) + "%";
        }

        StatisticsTexts[(int)StatisticsElements.SUGGESTED_QUESTIONS].text = GamePrefs.SuggestedQuestions.ToString();
    }
    /// <summary>
    /// Updating nickname
    /// </summary>
    public void UpdateNickname()
    {
        // An empty field keeps the previous name, but the user is still sent to the server.
        if (!String.IsNullOrEmpty(NicknameInputField.text))
            GamePrefs.PlayerName = NicknameInputField.text;

        UserDatabaseRequestManager.SendUser();
    }
    /// <summary>
    /// Setting nickname to input field
    /// </summary>
    /// <param name="txt"></param>
    public void SetNickname(string txt)
    {
        NicknameInputField.text = txt;
    }
    /// <summary>
    /// Update on inventory scroll
    /// </summary>
    public void UpdateInventoryScroll()
    {
        if (scrollBlock)
            return;

        // The two scroll rects are in sync when the inventory is in its upper half exactly when
        // the equipment scroll is in its left half. Otherwise the other scroll rect is moved and
        // any booster selection is cleared.
        var isUpperPanelsVisible = InventoryScroll.verticalNormalizedPosition >= 0.5f;
        var isMiddlePanelVisible = EquipmentScroll.horizontalNormalizedPosition <= 0.5f;

        if (isUpperPanelsVisible != isMiddlePanelVisible)
        {
            EquipmentScrollSnap.LerpToPosition(isUpperPanelsVisible ? 0 : 1);
            HomeInventory.ResetSelections();

            scrollBlock = true;
            // Invoke looks up the method by name, so renaming UnlockScroll silently leaves the
            // lock on.
            Invoke("UnlockScroll", 1);
        }
    }
    /// <summary>
    /// Update on equipment scroll
    /// </summary>
    public void UpdateEquipmentScroll()
    {
        if (scrollBlock)
            return;

        var isUpperPanelsVisible = InventoryScroll.verticalNormalizedPosition >= 0.5f;
        var isMiddlePanelVisible = EquipmentScroll.horizontalNormalizedPosition <= 0.5f;

        if (isUpperPanelsVisible != isMiddlePanelVisible)
        {
            InventoryScrollSnap.LerpToPosition(isMiddlePanelVisible ? 4 : 1);
            HomeInventory.ResetSelections();

            scrollBlock = true;
            Invoke("UnlockScroll", 1);
        }
    }
    /// <summary>
    /// Unblocking scroll
    /// </summary>
    void UnlockScroll()
    {
        scrollBlock = false;
    }

    /// <summary>
    /// Press on top navigation button
    /// </summary>
    /// <param name="idx"></param>
    public void TopButtonPressed(int idx)
    {
        // Pressing the tab that is already highlighted does nothing and plays no sound.
        if (TopButtonCircles[idx].enabled)
            return;

        // SubPanels is indexed in parallel with TopButtonCircles and must be at least as long.
        for (int i = 0; i < TopButtonCircles.Length; i++)
        {
            TopButtonCircles[i].enabled = false;
            SubPanels[i].SetActive(false);
        }

        TopButtonCircles[idx].enabled = true;
        SubPanels[idx].SetActive(true);
        SoundsManager.Instance.PlaySound("Menu Tap 2");
    }
}
/// <summary>
/// Boosterbutton holder
/// </summary>
[Serializable]
public class BoosterButtonHolder
{
    /// <summary>
    /// A wrapper class so that each inner list can be serialized and edited in the Unity inspector,
    /// which does not serialize nested lists directly.
    /// </summary>
    public System.Collections.Generic.List<BoosterButtonScript> list;
}
