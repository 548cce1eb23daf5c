using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages achievement resource loading, achievement logic and reward displaying
/// </summary>
public class AchievementsManager : MonoBehaviour
{
    public static AchievementsManager Instance;

    // Achievement image resources
    public List<Sprite> PlayedAchColor;
    public List<Sprite> PlayedAchShadow;
    public List<Sprite> AnswersAchColor;
    public List<Sprite> AnswersAchShadow;
    public List<Sprite> SuggestAchColor;
    public List<Sprite> SuggestAchShadow;
    public List<Sprite> CategoryAchColor;
    public List<Sprite> CategoryAchShadow;
    public List<Sprite> WordsAchColor;
    public List<Sprite> WordsAchShadow;
    public List<Sprite> FriendsAchColor;
    public List<Sprite> FriendsAchShadow;
    public List<Sprite> ShopAchColor;
    public List<Sprite> ShopAchShadow;

    // Concatenate the resource lists above
    private List<Sprite> FinalColor;
    private List<Sprite> FinalShadow;

    // Achievement description resource
    [Header("Descriptions")]
    public TextAsset DescriptionTextAsset;

    // Achievement descriptions
    private string[] descriptions;

    // Achievements completed at earlier check (false at game startup)
    private static bool[] earnedPrev;
    // Achievements completed at last check
    private static bool[] earnedCurr;
    // Indices of newly completed achievements
    private List<int> earnedNew;
    // Index of last displayed newly completed achievement
    private int displayIndex;

    // UI parent transforms
    [Header("Transforms")]
    public Transform[] AchievementHolders;
    public Transform AchievementPreviewWindow;
    public Transform AchievementRewardWindow;
    // Reward window contents
    private Transform rewardObject;
    private Animation rewardAnim;

    // The new achievement preview window
    public AchievementPrevieWindow PreviewWindow;
    // Achievement list item window
    public GameObject AchievementItemPrefab;
    // Content transform of the scroll list
    public RectTransform ScrollContent;
    // The row prefab that contains three achievements on each row
    public GameObject RowPrefab;

    private void Awake()
    {
        Instance = this;
    }
    
    public static void ResetEarned()
    {
        earnedPrev = null;
        earnedCurr = null;
    }

    public void Init()
    {
        FinalColor = new List<Sprite>();
        FinalColor.AddRange(PlayedAchColor);
        FinalColor.AddRange(AnswersAchColor);
        FinalColor.AddRange(SuggestAchColor);
        FinalColor.AddRange(CategoryAchColor);
        FinalColor.AddRange(WordsAchColor);
        FinalColor.AddRange(FriendsAchColor);
        FinalColor.AddRange(ShopAchColor);

        FinalShadow = new List<Sprite>();
        FinalShadow.AddRange(PlayedAchShadow);
        FinalShadow.AddRange(AnswersAchShadow);
        FinalShadow.AddRange(SuggestAchShadow);
        FinalShadow.AddRange(CategoryAchShadow);
        FinalShadow.AddRange(WordsAchShadow);
        FinalShadow.AddRange(FriendsAchShadow);
        FinalShadow.AddRange(ShopAchShadow);

        // Load achievement descriptions
        descriptions = DescriptionTextAsset.text.Split('\n');
        for (var i = 0; i < descriptions.Length; i++)
            descriptions[i] = descriptions[i].Trim();

        // Init reward window contents
        rewardObject = AchievementRewardWindow.GetChild(1).GetChild(0);
        rewardAnim = AchievementRewardWindow.GetChild(1).GetComponent<Animation>();

        // Initial achievement check

        // Is this the first time an achievement check is done?
        if (earnedPrev == null)
        {
            earnedCurr = CurrentEarned();
            earnedPrev = earnedCurr;
        }
        else
        {
            // No, roll previous over...
            earnedPrev = earnedCurr;
            // ...and check again
            earnedCurr = CurrentEarned();

            NewAchievements();
        }


        // Create the achievement scroll list
        GenerateAhievements();
    }

    public void ShowPreview(int index, Vector2 position)
    {
        PreviewWindow.Show(
            earnedCurr[index] ? FinalColor[index] : FinalShadow[index],
            descriptions[index * 3 + 1] + Environment.NewLine + descriptions[index * 3 + 2],
            Camera.main.WorldToViewportPoint(position)
        );
    }

    /// <summary>
    /// Creates the achievement scroll list
    /// </summary>
    private void GenerateAhievements()
    {
        RectTransform row = null;
        Vector2 anchoring = new Vector2(0.1f, 0.95f);

        var maxIndex = earnedCurr.Length - 20;
        for (int i = 0; i < maxIndex; i++)
        {
            // On each third achievement, a new row is instantiated
            if (i % 3 == 0)
            {
                // Create a new row
                row = Instantiate(RowPrefab, ScrollContent, false).GetComponent<RectTransform>();
                // Anchor row to top of scroll rect
                row.anchorMin = new Vector2(0, anchoring.x);
                row.anchorMax = new Vector2(1, anchoring.y);
                // Prepare ancoring for next row, shift downwards by subtracting vector1,1
                anchoring -= Vector2.one;
            }
            // Create the achievement item into row
            Instantiate(AchievementItemPrefab, row.transform, false)
                .GetComponent<AchievementsListItem>()
                .Init(  // arguments: index, image, description
                    i,
                    earnedCurr[i] ? FinalColor[i] : FinalShadow[i],
                    descriptions[i * 3 + 1] + Environment.NewLine + descriptions[i * 3 + 2]
                );
        }
    }

    /// <summary>
    /// Checks if an achievement has been achieved by checking information from GamePrefs class
    /// </summary>
    private bool[] CurrentEarned()
    {
        bool hasDuel1 = GamePrefs.DuelsPlayed >= 1;
        bool hasDuelWin1 = GamePrefs.DuelsWon >= 1;
        bool hasDuelWin5 = GamePrefs.DuelsWon >= 5;
        bool hasDuel10 = GamePrefs.DuelsPlayed >= 10;
        bool hasDuelWin10 = GamePrefs.DuelsWon >= 10;
        bool hasDuel25 = GamePrefs.DuelsPlayed >= 25;
        bool hasDuelWin25 = GamePrefs.DuelsWon >= 25;
        bool hasDuel50 = GamePrefs.DuelsPlayed >= 50;
        bool hasDuelWin50 = GamePrefs.DuelsWon >= 50;
        bool hasDuel100 = GamePrefs.DuelsPlayed >= 100;
        bool hasDuelWin100 = GamePrefs.DuelsWon >= 100;
        bool hasDuel250 = GamePrefs.DuelsPlayed >= 250;
        bool hasDuelWin250 = GamePrefs.DuelsWon >= 250;
        bool hasDuel500 = GamePrefs.DuelsPlayed >= 500;
        bool hasDuelWin500 = GamePrefs.DuelsWon >= 500;

        var categories = GamePrefs.CategoryAnswersDone;
        var corrects = GamePrefs.CategoryAnswersCorrect;
        int catMin = int.MaxValue;
        int corrTotal = 0;
        for (int i = 0; i < 12; i++)
        {
            catMin = Mathf.Min(catMin, categories[i]);
            corrTotal += corrects[i];
        }
        
        bool hasCorr100 = corrTotal >= 100;
        bool hasCorr250 = corrTotal >= 250;
        bool hasCorr500 = corrTotal >= 500;
        bool hasCorr1000 = corrTotal >= 1000;
        bool hasCorr2000 = corrTotal >= 2000;
        bool hasCatMin10 = catMin >= 10;
        bool hasCatMin50 = catMin >= 50;
        bool hasCatMin100 = catMin >= 100;

        var suggestions = GamePrefs.SuggestedQuestions;

        bool hasSugg1 = suggestions >= 1;
        bool hasSugg5 = suggestions >= 5;
        bool hasSugg25 = suggestions >= 25;
        bool hasSugg50 = suggestions >= 50;
        bool hasSugg100 = suggestions >= 100;
        bool hasSugg250 = suggestions >= 250;
        bool hasCatAl25 = categories[0] >= 25;
        bool hasCatAl100 = categories[0] >= 100;
        bool hasCatAl250 = categories[0] >= 250;
        bool hasCatBi25 = categories[1] >= 25;
        bool hasCatBi100 = categories[1] >= 100;
        bool hasCatBi250 = categories[1] >= 250;
        bool hasCatBo25 = categories[2] >= 25;
        bool hasCatBo100 = categories[2] >= 100;
        bool hasCatBo250 = categories[2] >= 250;
        bool hasCatCi25 = categories[3] >= 25;
        bool hasCatCi100 = categories[3] >= 100;
        bool hasCatCi250 = categories[3] >= 250;
        bool hasCatDo25 = categories[4] >= 25;
        bool hasCatDo100 = categories[4] >= 100;
        bool hasCatDo250 = categories[4] >= 250;
        bool hasCatBa25 = categories[5] >= 25;
        bool hasCatBa100 = categories[5] >= 100;
        bool hasCatBa250 = categories[5] >= 250;
        bool hasCatGe25 = categories[6] >= 25;
        bool hasCatGe100 = categories[6] >= 100;
        bool hasCatGe250 = categories[6] >= 250;
        bool hasCatED25 = categories[7] >= 25;
        bool hasCatED100 = categories[7] >= 100;
        bool hasCatED250 = categories[7] >= 250;
        bool hasCatGa25 = categories[8] >= 25;
        bool hasCatGa100 = categories[8] >= 100;
        bool hasCatGa250 = categories[8] >= 250;
        bool hasCatHu25 = categories[9] >= 25;
        bool hasCatHu100 = categories[9] >= 100;
        bool hasCatHu250 = categories[9] >= 250;
        bool hasCatMy25 = categories[10] >= 25;
        bool hasCatMy100 = categories[10] >= 100;
        bool hasCatMy250 = categories[10] >= 250;
        bool hasCatUs25 = categories[11] >= 25;
        bool hasCatUs100 = categories[11] >= 100;
        bool hasCatUs250 = categories[11] >= 250;

        var baikuPlays = GamePrefs.BaikohPlayed;
        var baikuWins = GamePrefs.BaikohEarned;

        bool hasBaiPlay1 = baikuPlays >= 1;
        bool hasBaiWin25 = baikuWins >= 25;
        bool hasBaiPlay10 = baikuPlays >= 10;
        bool hasBaiWin100 = baikuWins >= 100;
        bool hasBaiPlay25 = baikuPlays >= 25;
        bool hasBaiWin250 = baikuWins >= 250;
        bool hasBaiPlay50 = baikuPlays >= 50;
        bool hasBaiWin500 = baikuWins >= 500;
        bool hasBaiPlay100 = baikuPlays >= 100;
        bool hasBaiPlay250 = baikuPlays >= 250;

        bool hasShopAvatar = false;
        bool hasShopBg = false;
        bool hasShopAmulet = false;
        bool hasShopHeart = false;
        bool hasShopCat = false;
        bool hasShopNeko = false;
        bool hasShopCoins5000 = false;
        bool hasShopCoins20000 = false;
        bool hasShopCoins100000 = false;
        bool hasShopCoins250000 = false;
        bool hasSocialShare = false;
        bool hasSocialRate = false;

        return new bool[] {
            hasDuel1, // 1st
            hasDuelWin1, // 2nd
            hasDuelWin5, // 3rd
            hasDuel10, // 4th
            hasDuelWin10, // 5th
            hasDuel25, // 6th
            hasDuelWin25, // 7th
            hasDuel50, // 8th
            hasDuelWin50, // 9th
            hasDuel100, // 10th
            hasDuelWin100, // 11th
            hasDuel250, // 12th
            hasDuelWin250, // 13th
            hasDuel500, // 14th
            hasDuelWin500, // 15th
            //corr
            hasCorr100, // 1st
            hasCorr250, // 2nd
            hasCorr500, // 3rd
            hasCorr1000, // 4th
            hasCorr2000, // 5th
            hasCatMin10, // 6th
            hasCatMin50, // 7th
            hasCatMin100, // 8th
            // suggest
            hasSugg1, // 1st
            hasSugg5, // 2nd
            hasSugg25, // 3rd
            hasSugg50, // 4th
            hasSugg100, // 5th
            hasSugg250, // 6th
            // answers
            hasCatAl25, // 1st
            hasCatAl100, // 2nd
            hasCatAl250, // 3rd
            hasCatBi25, // 4th
            hasCatBi100, // 5th
            hasCatBi250, // 6th
            hasCatBo25, // 7th
            hasCatBo100, // 8th
            hasCatBo250, // 9th
            hasCatCi25, // 10th
            hasCatCi100, // 11th
            hasCatCi250, // 12th
            hasCatDo25, // 13th
            hasCatDo100, // 14th
            hasCatDo250, // 15th
            hasCatBa25, // 16th
            hasCatBa100, // 17th
            hasCatBa250, // 18th
            hasCatGe25, // 19th
            hasCatGe100, // 20th
            hasCatGe250, // 21st
            hasCatED25, // 22nd
            hasCatED100, // 23rd
            hasCatED250, // 24th
            hasCatGa25, // 25th
            hasCatGa100, // 26th
            hasCatGa250, // 27th
            hasCatHu25, // 28th
            hasCatHu100, // 29th
            hasCatHu250, // 30th
            hasCatMy25, // 31st
            hasCatMy100, // 32nd
            hasCatMy250, // 33rd
            hasCatUs25, // 34th
            hasCatUs100, // 35th
            hasCatUs250, // 36th
            hasBaiPlay1, // 37th
            hasBaiWin25, // 38th
            hasBaiPlay10, // 39th
            hasBaiWin100, // 40th
            hasBaiPlay25, // 41st
            hasBaiWin250, // 42nd
            hasBaiPlay50, // 43rd
            hasBaiWin500, // 44th
            hasBaiPlay100, // 45th
            hasBaiPlay250, // 46th
            // share
            hasSocialShare, // 1st
            hasSocialRate, // 2nd
            // shop
            hasShopAvatar, // 1st
            hasShopBg, // 2nd
            hasShopAmulet, // 3rd
            hasShopHeart, // 4th
            hasShopCat, // 5th
            hasShopNeko, // 6th
            hasShopCoins5000, // 7th
            hasShopCoins20000, // 8th
            hasShopCoins100000, // 9th
            hasShopCoins250000, // 10th
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
        };
    }

    /// <summary>
    /// Yields newly completed achievements from the check
    /// </summary>
    private void NewAchievements()
    {
        displayIndex = -1;
        earnedNew = new List<int>();
        for (int i = 0; i < earnedCurr.Length; i++)
        {
            // If current progress has this completed, but checking index i from the previous progress report has not...
            if (earnedCurr[i] && !earnedPrev[i])
                earnedNew.Add(i); // ...this is a new reward
        }

        RewardNext();
    }

    /// <summary>
    /// Displays a reward from the newly completed achivements
    /// </summary>
    public void RewardNext()
    {
        displayIndex++;

        // If there is a reward to display...
        if (displayIndex < earnedNew.Count)
        {
            int i = earnedNew[displayIndex];

            // Perform transition
            if (displayIndex > 0)
                rewardAnim.Play();

            AchievementRewardWindow.gameObject.SetActive(true);
            rewardObject.GetChild(0).GetComponent<Image>().sprite = FinalColor[i];
            rewardObject.GetChild(1).GetComponent<Text>().text = descriptions[i * 3 + 1] + Environment.NewLine + descriptions[i * 3 + 2];

        }
        else
        {
            // ...nothing more to display!
            AchievementRewardWindow.gameObject.SetActive(false);

        }
    }
}
