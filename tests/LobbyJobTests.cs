// The lobby, driven with the start's typed commands.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using IxnoTec.Client;
using IxnoTec.Client.Analytics;
using IxnoTec.Lib.ChameleonVariables;
using IxnoTec.Lib.Util;
using IxnoTec.Tutorial;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The lobby is driven through the typed commands. Most checks compare GamePrefs on the client
    /// with the master's user record, so a value kept on only one side fails.
    /// </summary>
    public class LobbyJobTests
    {
        /// <summary>
        /// True when an analytics event named "Tutorial." plus the given name was sent:
        /// Sent("ShopTutorialEnded") looks for "Tutorial.ShopTutorialEnded".
        /// </summary>
        private static bool Sent(string name) => Analytics.SentEvents.Any(e => e.Key == "Tutorial." + name);

        [Fact]
        public void SkippingTheLobbyTutorialGivesItsReward()
        {
            var game = Game.Veteran();
            // Skipping the lobby tutorial marks all six other tutorials as ended too. The event
            // name is checked exactly as it is sent, "TutorialScipped".
            Assert.True(GamePrefs.GameTutorialEnded && GamePrefs.AfterGameLobbyTutorialEnded && GamePrefs.ShopTutorialEnded
                && GamePrefs.HomeTutorialEnded && GamePrefs.NewQuestionTutorialEnded && GamePrefs.BaikohTutorialEnded);
            Assert.True(Sent("TutorialScipped"));
            // Look with a name limits the printout to that part of the screen, here the top bar.
            Assert.Contains("[text] Raccoons: 300", game.Look("Top Bar"));
            Assert.Equal(300, Game.User().Profile.Raccoons);
            // The reward for skipping, as the master holds it in the first nine booster counts:
            // one of index 0, two of index 3 and one of index 6. This sum of 4 is what later tests
            // build on.
            Assert.Equal(new[] { 1, 0, 0, 2, 0, 0, 1, 0, 0 }, Game.User().Boosters.Take(9));
            Assert.DoesNotContain("Skip Tutorial", game.Look("Tutorial"));
        }

        [Fact]
        public void LobbyTutorialWalksItsPartsToThePlayButton()
        {
            var game = Game.InLobby();
            game.Do("type Nickname Енот", "click Nickname OK", "wait 5");
            // Each part's Continue is waited for with 12 seconds and followed by 2 for it to
            // close. No Part 3 Continue is clicked; the Duel click comes between parts 2 and 4.
            game.Do("click Lobby Part 1 Continue", "wait 12", "click Lobby Part 2 Continue", "wait 2");
            game.Do("click Duel", "wait 12", "click Lobby Part 4 Continue", "wait 12");
            game.Do("click Start Button Booster", "click Start Slot 0", "wait 12", "click Lobby Part 5 Continue", "wait 2");
            game.Do("scroll Start Inventory Scroll 1 0", "wait 12", "click Lobby Part 6 Continue", "wait 2");
            game.Do("click Start Category 1 Booster", "click Start Slot 3", "wait 12", "click Lobby Part 7 Continue", "wait 2");
            // The tutorial ends with part 7, before Play is pressed, but its analytics event is
            // checked only after the game scene has started loading.
            Assert.True(GamePrefs.LobbyTutorialEnded);
            game.Do("click Play", "wait 3");
            Assert.True(Sent("LobbyTutorialEnded"));
            // Six slots, three action and three category; -1 marks an empty slot. Only slots 0 and
            // 3, filled during the tutorial, hold a booster.
            Assert.Equal(new[] { 0, -1, -1, 0, -1, -1 }, GamePrefs.Equipment);
            Assert.Equal("Game Scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ShopHomeAndNewQuestionTutorialsShowOnceOnTheirPanels()
        {
            var game = Game.Veteran();
            game.Do("click Reset Additional Tutorials");
            // The debug reset clears all three of these tutorials at once.
            Assert.False(GamePrefs.ShopTutorialEnded || GamePrefs.HomeTutorialEnded || GamePrefs.NewQuestionTutorialEnded);

            // Each tutorial appears once when its panel is first opened and is gone from the
            // tutorial area after its Continue.
            foreach (var (menu, part) in new[] { ("Menu Shop", "Shop Part"), ("Menu Home", "Home Part"), ("Menu New Question", "New Question Part") })
            {
                game.Do("click " + menu, "wait 12");
                Assert.Contains(part + " Continue", game.Look(part));
                game.Do("click " + part + " Continue", "wait 2");
                Assert.DoesNotContain(part, game.Look("Tutorial"));
            }
            Assert.True(GamePrefs.ShopTutorialEnded && GamePrefs.HomeTutorialEnded && GamePrefs.NewQuestionTutorialEnded);
            // The new-question tutorial reports its end as "AddingQuestionTutorialEnded", not
            // under its panel's name.
            Assert.True(Sent("ShopTutorialEnded") && Sent("HomeTutorialEnded") && Sent("AddingQuestionTutorialEnded"));
            // Closing a panel shows no tutorial.
            game.Do("click Reset Additional Tutorials", "click Menu New Question", "wait 12");
            Assert.DoesNotContain("New Question Part", game.Look("Tutorial"));
        }

        [Fact]
        public void AfterGameTutorialShowsAfterTheFirstDuel()
        {
            var game = Game.Veteran();
            // Only the after-game tutorial is reset. The name is set and the lobby is reloaded as
            // after a duel, and then its two parts are walked.
            game.Do("click Reset After Game Tutorial");
            GamePrefs.PlayerName = "Енот";
            game.ReloadLobby();
            game.Do("wait 12");
            game.Do("click After Game Part 1 Continue", "wait 12", "click After Game Part 2 Continue", "wait 2");
            Assert.True(GamePrefs.AfterGameLobbyTutorialEnded);
            Assert.True(Sent("AfterGameTutorialEnded"));
        }

        [Fact]
        public void DailyGiftIsGivenOnceADay()
        {
            var game = Game.Veteran();
            // Reloading the lobby grants the daily gift and stores its timer on the master. The
            // client's and the master's booster counts must then agree.
            game.ReloadLobby();
            Assert.Contains("Daily Gift OK", game.Look("Daily Gift"));
            var user = Game.User();
            Assert.NotEqual("", user.Profile.DailyBonusTimer);
            Assert.Equal(user.Boosters.Take(9), GamePrefs.ActionBoosters);
            // The 4 boosters from skipping the tutorial plus 2 from the gift make 6.
            Assert.Equal(4 + 2, GamePrefs.ActionBoosters.Sum());
            game.Do("click Daily Gift OK");

            game.ReloadLobby();
            // A second reload on the same day brings no gift, so the sum stays 6.
            Assert.DoesNotContain("Daily Gift OK", game.Look("Daily Gift"));
            Assert.Equal(6, GamePrefs.ActionBoosters.Sum());

            // The timestamp is in seconds, so this puts the last gift two days back. The next
            // reload gives another 2, making 8.
            user.Profile.DailyBonusTimer = (Utils.GetCurrentTimestamp() - 2 * 24 * 3600).ToString();
            game.ReloadLobby();
            Assert.Contains("Daily Gift OK", game.Look("Daily Gift"));
            Assert.Equal(user.Boosters.Take(9), GamePrefs.ActionBoosters);
            Assert.Equal(8, GamePrefs.ActionBoosters.Sum());
        }

        [Fact]
        public void NewsBoardShowsTheNewsOrItsFallback()
        {
            var game = Game.InLobby();
            // The master's news is shown on one line, with each line break printed as " / ". Empty
            // news shows the fallback text instead.
            Assert.Contains("[text] News: " + Game.Master.News.Replace("\n", " / "), game.Look("News Board"));
            Game.Master.News = "";
            game.ReloadLobby();
            Assert.Contains("Упс, новости убежали!", game.Look("News Board"));
        }

        [Fact]
        public void GlovesRegenerateAndCountDown()
        {
            var game = Game.Veteran();
            long now = Utils.GetCurrentTimestamp();
            GamePrefs.Gloves = new IntChameleon(2);
            // Starting from 2 gloves with the timer 3700 seconds back, the asserts expect 4 gloves
            // and the timer moved to 100 seconds back. The test allows 1 second either way for
            // time passing.
            GamePrefs.GlovesTimer = now - 3700;
            LobbyCurrenciesManager.Instance.UpdateCurrencies();
            game.Do("wait 1");
            Assert.Equal(4, GamePrefs.Gloves.Value);
            Assert.InRange(GamePrefs.GlovesTimer.Value, now - 101, now - 99);
            Assert.Contains("[text] Gloves: 4", game.Look("Top Bar"));
            Assert.Equal(4, Game.User().Profile.Gloves);

            GamePrefs.Gloves = new IntChameleon(0);
            // With no gloves left the top bar shows a minutes:seconds countdown. The pattern
            // accepts 59:0x or 58:5x for the second waited.
            GamePrefs.GlovesTimer = now - 60;
            LobbyCurrenciesManager.Instance.UpdateCurrencies();
            game.Do("wait 1");
            Assert.Matches(@"Gloves: (59:0\d|58:5\d)", game.Look("Top Bar"));

            // A timer 3.5 hours ahead is shown in hours, "3 ч", while the raccoon count is left as
            // it was.
            GamePrefs.GlovesTimer = now + 3 * 3600 + 1800;
            LobbyCurrenciesManager.Instance.UpdateCurrencies();
            game.Do("wait 1");
            Assert.Contains("Gloves: 3 ч", game.Look("Top Bar"));
            Assert.Contains("Raccoons: 300", game.Look("Top Bar"));
        }

        [Fact]
        public void LobbyCatShowsOneVersionWithAQuote()
        {
            var game = Game.Veteran();
            var cat = LobbyCatManager.Instance;
            // Exactly one of the cat versions may be active.
            var version = Assert.Single(cat.CatVersions, v => v.activeSelf);
            var quotes = cat.WelcomeQuotes.Concat(cat.RepeatableQuotes).ToList();
            // Indexes are into the welcome quotes followed by the repeatable ones. The first quote
            // shown must fall between 2 and 9, and the one shown after 61 seconds between 10 and
            // 36.
            Assert.InRange(quotes.FindIndex(q => q.activeSelf), 2, 9);
            var eyes = version.GetComponentsInChildren<Transform>().First(t => t.name == "Eyes");
            // Twelve seconds are sampled every half second. Over them the eyes must be seen both 4
            // units from the centre and back at it, and the mouth animation must have played.
            var away = Enumerable.Range(0, 24).Select(i => { game.Do("wait 0.5"); return Vector2.Distance(eyes.localPosition, Vector2.zero); }).ToList();
            Assert.Contains(away, d => Math.Abs(d - 4) < 0.01f);
            Assert.Contains(away, d => d < 0.01f);
            Assert.NotEmpty(version.GetComponentsInChildren<Animation>().First(a => a.name == "Mouth").played);
            game.Do("wait 61");
            Assert.InRange(quotes.FindIndex(q => q.activeSelf), 10, 36);
            Assert.NotEmpty(cat.QuotesHolder.GetComponent<Animation>().played);
        }

        [Fact]
        public void MenuPanelsEscapeAndQuitWindow()
        {
            var game = Game.Veteran();
            var menu = LobbyMenuManager.Instance;
            game.Do("click Menu Shop", "wait 1");
            // Panel animations are indexed by menu: 2 for the shop and 5 for the options.
            // Switching panels hides the open one to the left and shows the new one from the left.
            Assert.Equal("Panel Up", menu.MenuPanelAnims[2].played.Last());
            game.Do("click Menu Options", "wait 1");
            Assert.Equal("Panel Left Hide", menu.MenuPanelAnims[2].played.Last());
            Assert.Equal("Panel Left Show", menu.MenuPanelAnims[5].played.Last());
            // Escape first closes an open panel with its Down animation and does not open the quit
            // window.
            game.Do("key Escape", "wait 1");
            Assert.Equal("Panel Down", menu.MenuPanelAnims[5].played.Last());
            Assert.False(menu.QuitApplicationWindow.activeSelf);

            // With the start panel open, Escape closes only that panel and leaves the main screen.
            // Escape with nothing open shows the quit window.
            game.Do("click Duel", "key Escape");
            Assert.False(LobbyStartManager.Instance.StartPanel.activeSelf);
            Assert.Contains("[button] Duel", game.Look("Main"));
            game.Do("key Escape");
            Assert.True(menu.QuitApplicationWindow.activeSelf);
            game.Do("click Quit No");
            Assert.False(menu.QuitApplicationWindow.activeSelf);
            // Quit Yes is seen only as the engine's quit request flag.
            game.Do("click Quit", "click Quit Yes");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void ShopSellsABoosterForRaccoonsAtHalfPriceDuringAnEventAndRefusesWhenShort()
        {
            // The shipped resources with a sale running today.
            string shipped = Engine.ResourcesPath, resources = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            foreach (var file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(resources, Path.GetRelativePath(shipped, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            File.WriteAllText(Path.Combine(resources, "TemporaryEvents.json"), "{\"Array\": [{\"Name\": \"Распродажа\", \"Start\": \""
                + DateTime.Now.ToString("yyyy-MM-dd") + "\", \"End\": \"" + DateTime.Now.AddDays(2).ToString("yyyy-MM-dd") + "\"}]}");
            // The copied folder is used for this test only. The finally block points the engine
            // back at the shipped files and deletes the copy, so later tests never see the sale.
            Engine.ResourcesPath = resources;
            try
            {
                var game = Game.Veteran();
                // The sale halves the Bomb's price with integer division: a price of 75 would show
                // 37.
                int price = GamePrefs.BoostersPrices[3] / 2;
                Assert.Contains("Price: " + price, game.Look("Shop Item Bomb"));
                game.Do("click Shop Item Bomb");
                Assert.Contains("[text] Item Price: " + price, game.Look("Item Purchase"));
                game.Do("click Buy Item", "wait 1");
                // The Bomb is booster index 3. The veteran's 2 become 3 on the client and on the
                // master, and the raccoons drop by the halved price.
                Assert.Equal(3, GamePrefs.ActionBoosters[3]);
                Assert.Equal(300 - price, GamePrefs.Coins.Value);
                Assert.Equal((3, 300 - price), (Game.User().Boosters[3], Game.User().Profile.Raccoons));
                Assert.Contains("Raccoons: " + (300 - price), game.Look("Top Bar"));

                // One raccoon short of the price, the purchase is refused and the count stays at 3
                // on both sides.
                GamePrefs.Coins = new IntChameleon(price - 1);
                game.Do("click Shop Item Bomb", "click Buy Item", "wait 1");
                Assert.Equal(3, GamePrefs.ActionBoosters[3]);
                Assert.Equal(3, Game.User().Boosters[3]);
            }
            finally
            {
                Engine.ResourcesPath = shipped;
                Directory.Delete(resources, true);
            }
        }

        [Fact]
        public void RealMoneyItemsShowPricesAndAreAnsweredUnpaid()
        {
            var game = Game.Veteran();
            game.Do("click Shop Raccoons Tab");
            var products = game.Look();
            // A product button's quoted label must contain a digit, that is, a price from the
            // store.
            Assert.Matches(new Regex(@"\[button\] Product \S+ ""[^""]*\d"), products);
            string product = Regex.Match(products, @"\[button\] (Product \S+)").Groups[1].Value;
            game.Do("click " + product);
            string price = Regex.Match(game.Look("External Purchase"), @"External Price: (.+)").Groups[1].Value;
            Assert.NotEmpty(price);
            // With no payment approver, left null by Game.Reset, the store answers with a failed
            // purchase and no raccoons change.
            game.Do("click Buy External", "wait 1");
            Assert.Contains("OnPurchaseFailed", game.Log.ToString());
            Assert.Equal(300, GamePrefs.Coins.Value);

            // An approved payment still yields a receipt that is rejected as invalid, so the
            // master records no purchase and the raccoons stay at 300.
            UnityEngine.Purchasing.StandInStore.PaymentApprover = id => true;
            game.Do("click Buy External", "wait 1");
            Assert.Contains("Invalid receipt, not unlocking content", game.Log.ToString());
            Assert.Empty(Game.Master.Purchases);
            Assert.Equal(300, Game.User().Profile.Raccoons);

            // The lobby loaded again (after a duel) shows the prices of the store set up before.
            game.ReloadLobby();
            game.Do("click Shop Raccoons Tab");
            Assert.Matches(new Regex(@"\[button\] Product \S+ ""[^""]*\d"), game.Look());
        }

        [Fact]
        public void InventoryEquipsBoostersIntoSlotsByTier()
        {
            var game = Game.Veteran();
            var home = HomeManager.Instance.HomeInventory;
            game.Do("click Menu Home", "click Home Inventory Tab", "wait 1");

            // Button (index 0, tier 0) fits every action slot; Bomb (index 3, tier 0) too; SuperBomb (5) only slot 2.
            game.Do("click Home Button Booster");
            // IsSelected marks the slots offered to the picked booster. Button is offered the
            // three action slots and none of the category slots.
            Assert.Equal(new[] { true, true, true, false, false, false }, home.EquipmentSlots.Select(s => s.IsSelected()));
            game.Do("click Home Slot 1");
            // Equipping is seen in GamePrefs and in the start panel's matching slot, which share
            // the choice.
            Assert.Equal(0, GamePrefs.Equipment[1]);
            Assert.Equal(0, LobbyStartManager.Instance.StartInventory.EquipmentSlots[1].BoosterIndex);

            // Clicking a filled slot again with no booster picked empties it back to -1.
            game.Do("click Home Slot 1");
            Assert.Equal(-1, GamePrefs.Equipment[1]);

            // A SuperBomb is given directly, and UpdateAmounts is needed for the inventory to see
            // the new count before it is picked.
            GamePrefs.ActionBoosters[5] = 1;
            home.UpdateAmounts();
            game.Do("click Home SuperBomb Booster");
            Assert.Equal(new[] { false, false, true, false, false, false }, home.EquipmentSlots.Select(s => s.IsSelected()));
            game.Do("click Home Slot 2");
            Assert.Equal(5, GamePrefs.Equipment[2]);

            game.Do("click Home Slot 3");
            // A category slot offers every category booster the player has, that is, each one with
            // an amount above 0.
            Assert.Equal(home.EquipmentLists[1].list.Count(b => b.Amount > 0), home.EquipmentLists[1].list.Count(b => b.IsSelected()));
            Assert.DoesNotContain(home.EquipmentLists[0].list, b => b.IsSelected()); // a category slot offers no action booster
            game.Do("click Home Slot 3");

            // Taking the last SuperBomb away and refreshing empties slot 2. A booster with none
            // left then opens the purchase window instead.
            GamePrefs.ActionBoosters[5] = 0;
            home.UpdateAmounts();
            Assert.Equal(-1, GamePrefs.Equipment[2]);
            game.Do("click Home SuperBomb Booster", "wait 1");
            Assert.Contains("SuperBomb", game.Look("Item Purchase"));
        }

        [Fact]
        public void AchievementsAreListedAndNewOnesShown()
        {
            var game = Game.Veteran();
            game.Do("click Menu Home", "click Home Achievements Tab", "wait 1");
            string list = game.Look("Achievements");
            // The achievements tab must list at least 60 achievement buttons.
            Assert.True(Regex.Matches(list, @"\[button\] .*Achievement").Count >= 60);

            // One duel played and won makes the next lobby load show the reward window. Two Next
            // clicks and a second's wait close it.
            GamePrefs.DuelsPlayed = 1;
            GamePrefs.DuelsWon = 1;
            game.ReloadLobby();
            Assert.True(AchievementsManager.Instance.AchievementRewardWindow.gameObject.activeInHierarchy);
            game.Do("click Achievement Reward Next", "click Achievement Reward Next", "wait 1");
            Assert.False(AchievementsManager.Instance.AchievementRewardWindow.gameObject.activeInHierarchy);

            // Clicking an achievement in the list opens its preview with a description.
            game.Do("click Menu Home", "click Home Achievements Tab", "click Achievement", "wait 1");
            Assert.True(AchievementsManager.Instance.AchievementPreviewWindow.gameObject.activeInHierarchy);
            Assert.Matches(@"Preview Description: \S", game.Look("Achievement Preview"));
        }
    
        [Fact]
        public void AvatarsAreListedByPriceBoughtAndEquipped()
        {
            var game = Game.Veteran();
            var avatars = AvatarManager.Instance;
            // Avatars are looked up by name; their ids here are 1, 2 and 4.
            Assert.Equal((1, 2, 4), (avatars.GetAvatar("Лев Романов").Id, avatars.GetAvatar("Незнакомец").Id, avatars.GetAvatar("Кот").Id));
            // Avatar lists are grouped by price and printed as comma-joined names. After Кот is
            // bought it moves into the first group with Незнакомец, and Лиса stays alone.
            Assert.Equal(new[] { "Незнакомец", "Кот,Лиса", "Сова,Панда", "Тигр" },
                avatars.GetAvatarLists().Select(l => string.Join(",", l.Select(a => a.Name))));

            GamePrefs.Coins = new IntChameleon(600);
            Game.User().Profile.Raccoons = 600;
            game.Do("click Menu Home", "click Home Avatars Tab");
            LobbyAvatarManager.Instance.SetAvatarPurchase(1);
            Assert.Contains("Avatar Name: Кот", game.Look("Avatar Purchase"));
            game.Do("click Buy Avatar", "wait 1");
            // Кот costs 500, halved while a temporary event runs: 600 leaves 350 during an event,
            // otherwise 100.
            Assert.Equal(600 - 500 / (TemporaryEventManager.Instance.GetCurrentEvent() != null ? 2 : 1), GamePrefs.Coins.Value);
            Assert.Contains(4, Game.User().Avatars);
            Assert.Equal(new[] { "Незнакомец,Кот", "Лиса", "Сова,Панда", "Тигр" },
                avatars.GetAvatarLists().Select(l => string.Join(",", l.Select(a => a.Name))));

            game.Do("click Equip Avatar", "wait 1");
            // Equipping sets the current avatar on the client and on the master to Кот's id, 4.
            Assert.Equal((4, 4), (GamePrefs.CurrentAvatar, Game.User().Profile.AvatarId));

            GamePrefs.Coins = new IntChameleon(10);
            LobbyAvatarManager.Instance.SetAvatarPurchase(2);
            // With 10 raccoons the next avatar's buy button is printed as disabled.
            Assert.Matches(@"\[button\] Buy Avatar[^\n]*\(disabled\)", game.Look("Avatar Purchase"));
        }

        [Fact]
        public void ProfileShowsTheStatistics()
        {
            var game = Game.Veteran();
            var stats = Game.User().Statistics;
            // The statistics are changed on the master only. Logging out and in again loads them
            // into the profile.
            stats.DuelsPlayed = 10;
            stats.DuelsWon = 4;
            stats.SuggestedQuestionsCount = 2;
            stats.CategoryAnswersDone["0"] = "10";
            stats.CategoryAnswersCorrect["0"] = "9";
            stats.CategoryAnswersDone["3"] = "4";
            stats.CategoryAnswersCorrect["3"] = "1";
            game.Do("click Log Out", "wait 2", "click Google Login", "wait 3");
            game.Do("click Menu Home", "click Home Profile Tab");
            string profile = game.Look("Profile");
            // The expected values follow from the numbers set above. 6 = 10 played − 4 won.
            // Correct answers are 9 + 1 = 10 and incorrect ones (10 − 9) + (4 − 1) = 4. The best
            // category rate is 9/10 = 90% and the worst 1/4 = 25%.
            foreach (var line in new[] { "QUESTIONS_ANSWERED: 10", "QUESTION_WIN: 4", "QUESTION_LOOSE: 6", "TOTAL_CORRECT: 10", "TOTAL_INCORRECT: 4",
                "SUGGESTED_QUESTIONS: 2", "MAX_MENT: 90%", "MIN_MENT: 25%" })
                Assert.True(profile.Contains("Stat " + line), profile);
        }

        [Fact]
        public void OptionsTogglesUserIdAndLinks()
        {
            var game = Game.Veteran();
            Assert.Contains("ID: " + GamePrefs.UserId, game.Look("Options"));
            game.Do("toggle Sound", "toggle Vibration", "toggle Notifications");
            // Each toggle turns its option off, and Sound is written to PlayerPrefs as 0.
            Assert.False(GamePrefs.Sound || GamePrefs.Vibration || GamePrefs.Notifications);
            Assert.Equal(0, PlayerPrefs.GetInt("Sound", 1));
            // Turning vibration back on logs a vibration. The link buttons only log the address
            // they would open.
            game.Do("toggle Vibration");
            Assert.True(GamePrefs.Vibration);
            Assert.Contains("[vibrate]", game.Log.ToString());
            game.Do("click Privacy Policy", "click Rate");
            Assert.Contains("[open url] https://docs.google.com/document/d/", game.Log.ToString());
            Assert.Contains("[open url] market://details?id=", game.Log.ToString());
        }

        [Fact]
        public void SuggestedQuestionIsValidatedConfirmedAndSent()
        {
            var game = Game.Veteran();
            // The four answers are typed as "2" to "5". Sending stays disabled until a right
            // answer is chosen.
            game.Do("type Question Text Сколько лап у кота?");
            for (int i = 1; i <= 4; i++)
                game.Do("type Answer " + i + " Text " + (i + 1));
            Assert.Contains("Send Question \"Отправить\" (disabled)", game.Look("New Question"));
            game.Do("click Answer 3 Correct");
            Assert.DoesNotContain("(disabled)", game.Look("Send Question"));

            // An answer of 51 characters disables sending, and so does a 151-character question.
            // Each is put back before the next check.
            game.Do("type Answer 2 Text " + new string('a', 51));
            Assert.Contains("(disabled)", game.Look("Send Question"));
            game.Do("type Answer 2 Text 3", "type Question Text " + new string('?', 151));
            Assert.Contains("(disabled)", game.Look("Send Question"));
            // The scroll position is written with the invariant culture so that it always has a
            // decimal point. The next line expects 3/13 of the way to show the category at index
            // 3.
            game.Do("type Question Text Сколько лап у кота?", "scroll Categories " + (3f / 13).ToString(System.Globalization.CultureInfo.InvariantCulture) + " 0");
            string category = CategoriesStore.GetAllNames()[3];
            Assert.Contains("Category Name: " + category, game.Look("New Question"));

            game.Do("click Send Question");
            Assert.Contains("Confirm Send", game.Look("Send Confirm"));
            game.Do("click Confirm Send", "wait 1");
            var sent = Assert.Single(Game.Master.ProposedQuestions);
            // Answer 3 was chosen as right, so the master stores 0-based index 2 with the answers
            // as typed.
            Assert.Equal(("Сколько лап у кота?", 2, CategoriesStore.GetIdByName(category)), (sent.QuestionDescription, (int)sent.RightAnswerIndex, sent.CategoryId));
            Assert.Equal(new[] { "2", "3", "4", "5" }, sent.Answers);
            Assert.Contains("Response OK", game.Look("Send Response"));
            // A send the master accepts shows the response and clears the form.
            Assert.Contains("[input] Question Text = \"\"", game.Look("New Question"));

            // The statistics a finished duel sends keep the master's count of suggestions.
            UserDatabaseRequestManager.SendUserStats();
            game.Do("wait 1");
            Assert.Equal(1, Game.User().Statistics.SuggestedQuestionsCount);

            // The next question needs its own right answer.
            game.Do("type Question Text Сколько ушей у кота?");
            for (int i = 1; i <= 4; i++)
                game.Do("type Answer " + i + " Text " + i);
            Assert.Contains("(disabled)", game.Look("Send Question"));
            // A send the master refuses keeps the form.
            Game.Master.Users.Remove(GamePrefs.UserId, out var user);
            // Response OK closes the earlier send's response before this send. Answer 2 chosen as
            // right is stored as index 1.
            game.Do("click Answer 2 Correct", "click Response OK", "click Send Question", "click Confirm Send", "wait 1");
            Assert.DoesNotContain("Response OK", game.Look("New Question"));
            Assert.Contains("[input] Question Text = \"Сколько ушей у кота?\"", game.Look("New Question"));
            Game.Master.Users.Add(GamePrefs.UserId, user);
            game.Do("click Send Question", "click Confirm Send", "wait 1");
            Assert.Equal(1, Game.Master.ProposedQuestions[1].RightAnswerIndex);

            // A lobby built before the categories arrive, as a start in "Lobby Scene".
            CategoriesStore.Init(null);
            game.ReloadLobby();
            Assert.DoesNotContain("SuggestQuestionManager", game.Log.ToString());
        }

        [Fact]
        public void RewardedAdGivesAGlove()
        {
            var game = Game.Veteran();
            game.Do("click Watch Ad", "wait 1");
            // The veteran's 5 gloves become 6 after the ad, on the client, on the master and in
            // the top bar.
            Assert.Equal((6, 6), (GamePrefs.Gloves.Value, Game.User().Profile.Gloves));
            Assert.Contains("Gloves: 6", game.Look("Top Bar"));
        }

        [Fact]
        public void TutorialDebugPanelResetsTheTutorials()
        {
            var game = Game.Veteran();
            // Resetting only the Baikoh tutorial brings its first part back on the next Baikoh
            // round.
            game.Do("click Reset Baikoh Tutorial", "click Baikoh", "click Start Baikoh", "wait 12");
            Assert.Contains("[button] Baikoh Part 1 Continue", game.Look());
            game.ReloadLobby();
            // After Reset All Tutorials and a reload, the lobby offers Skip Tutorial again.
            game.Do("click Reset All Tutorials");
            game.ReloadLobby();
            game.Do("wait 5");
            Assert.Contains("Skip Tutorial", game.Look("Tutorial"));
        }
    }
}
