// Jobs 8-22 and 29: the lobby, driven with the start's typed commands.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using IxnoTec.Client.Analytics;
using IxnoTec.Lib.СhameleonVariables;
using IxnoTec.Lib.Util;
using IxnoTec.Tutorial;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

namespace Tests
{
    public class LobbyJobTests
    {
        private static bool Sent(string name) => Analytics.SentEvents.Any(e => e.Key == "Tutorial." + name);

        [Fact]
        public void SkippingTheLobbyTutorialGivesItsReward()
        {
            var game = Game.Veteran();
            Assert.True(GamePrefs.GameTutorialEnded && GamePrefs.AfterGameLobbyTutorialEnded && GamePrefs.ShopTutorialEnded
                && GamePrefs.HomeTutorialEnded && GamePrefs.NewQuestionTutorialEnded && GamePrefs.BaikohTutorialEnded);
            Assert.True(Sent("TutorialScipped"));
            Assert.Contains("[text] Raccoons: 300", game.Look("Top Bar"));
            Assert.Equal(300, Game.User().Profile.Raccoons);
            Assert.Equal(new[] { 1, 0, 0, 2, 0, 0, 1, 0, 0 }, Game.User().Boosters.Take(9));
            Assert.DoesNotContain("Skip Tutorial", game.Look("Tutorial"));
        }

        [Fact]
        public void LobbyTutorialWalksItsPartsToThePlayButton()
        {
            var game = Game.InLobby();
            game.Do("type Nickname Енот", "click Nickname OK", "wait 5");
            game.Do("click Lobby Part 1 Continue", "wait 12", "click Lobby Part 2 Continue", "wait 2");
            game.Do("click Duel", "wait 12", "click Lobby Part 4 Continue", "wait 12");
            game.Do("click Lobby Part 5 Continue", "wait 12", "click Lobby Part 6 Continue", "wait 12", "click Lobby Part 7 Continue", "wait 2");
            Assert.True(GamePrefs.LobbyTutorialEnded);
            game.Do("click Play", "wait 3");
            Assert.True(Sent("LobbyTutorialEnded"));
            Assert.Equal("Game Scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ShopHomeAndNewQuestionTutorialsShowOnceOnTheirPanels()
        {
            var game = Game.Veteran();
            game.Do("click Reset Additional Tutorials");
            Assert.False(GamePrefs.ShopTutorialEnded || GamePrefs.HomeTutorialEnded || GamePrefs.NewQuestionTutorialEnded);

            foreach (var (menu, part) in new[] { ("Menu Shop", "Shop Part"), ("Menu Home", "Home Part"), ("Menu New Question", "New Question Part") })
            {
                game.Do("click " + menu, "wait 12");
                Assert.Contains(part + " Continue", game.Look(part));
                game.Do("click " + part + " Continue", "wait 2");
                Assert.DoesNotContain(part, game.Look("Tutorial"));
            }
            Assert.True(GamePrefs.ShopTutorialEnded && GamePrefs.HomeTutorialEnded && GamePrefs.NewQuestionTutorialEnded);
            Assert.True(Sent("ShopTutorialEnded") && Sent("HomeTutorialEnded") && Sent("AddingQuestionTutorialEnded"));
        }

        [Fact]
        public void AfterGameTutorialShowsAfterTheFirstDuel()
        {
            var game = Game.Veteran();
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
            game.ReloadLobby();
            Assert.Contains("Daily Gift OK", game.Look("Daily Gift"));
            var user = Game.User();
            Assert.NotEqual("", user.Profile.DailyBonusTimer);
            Assert.Equal(user.Boosters.Take(9), GamePrefs.ActionBoosters);
            Assert.InRange(GamePrefs.ActionBoosters.Sum(), 5, 6);
            game.Do("click Daily Gift OK");

            game.ReloadLobby();
            Assert.DoesNotContain("Daily Gift OK", game.Look("Daily Gift"));
            Assert.Equal(user.Boosters.Take(9), GamePrefs.ActionBoosters);
        }

        [Fact]
        public void NewsBoardShowsTheNewsOrItsFallback()
        {
            var game = Game.InLobby();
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
            GamePrefs.Gloves = new IntСhameleon(2);
            GamePrefs.GlovesTimer = now - 3700;
            LobbyCurrenciesManager.Instance.UpdateCurrencies();
            game.Do("wait 1");
            Assert.Equal(4, GamePrefs.Gloves.Value);
            Assert.InRange(GamePrefs.GlovesTimer.Value, now - 101, now - 99);
            Assert.Contains("[text] Gloves: 4", game.Look("Top Bar"));
            Assert.Equal(4, Game.User().Profile.Gloves);

            GamePrefs.Gloves = new IntСhameleon(0);
            GamePrefs.GlovesTimer = now - 60;
            LobbyCurrenciesManager.Instance.UpdateCurrencies();
            game.Do("wait 1");
            Assert.Matches(@"Gloves: (59:0\d|58:5\d)", game.Look("Top Bar"));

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
            Assert.Single(cat.CatVersions, v => v.activeSelf);
            var quotes = cat.WelcomeQuotes.Concat(cat.RepeatableQuotes).ToList();
            int active = quotes.FindIndex(q => q.activeSelf);
            Assert.InRange(active, 2, 9);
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
            Assert.Equal("Panel Up", menu.MenuPanelAnims[2].played.Last());
            game.Do("click Menu Options", "wait 1");
            Assert.Equal("Panel Left Hide", menu.MenuPanelAnims[2].played.Last());
            Assert.Equal("Panel Left Show", menu.MenuPanelAnims[5].played.Last());
            game.Do("key Escape", "wait 1");
            Assert.Equal("Panel Down", menu.MenuPanelAnims[5].played.Last());
            Assert.False(menu.QuitApplicationWindow.activeSelf);

            game.Do("key Escape");
            Assert.True(menu.QuitApplicationWindow.activeSelf);
            game.Do("click Quit No");
            Assert.False(menu.QuitApplicationWindow.activeSelf);
            game.Do("click Quit", "click Quit Yes");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void ShopSellsABoosterForRaccoonsAndRefusesWhenShort()
        {
            var game = Game.Veteran();
            int price = GamePrefs.BoostersPrices[3] / (TemporaryEventManager.Instance.GetCurrentEvent() != null ? 2 : 1);
            game.Do("click Shop Item Bomb");
            Assert.Contains("[text] Item Price: " + price, game.Look("Item Purchase"));
            game.Do("click Buy Item", "wait 1");
            Assert.Equal(3, GamePrefs.ActionBoosters[3]);
            Assert.Equal(300 - price, GamePrefs.Coins.Value);
            Assert.Equal((3, 300 - price), (Game.User().Boosters[3], Game.User().Profile.Raccoons));
            Assert.Contains("Raccoons: " + (300 - price), game.Look("Top Bar"));

            GamePrefs.Coins = new IntСhameleon(price - 1);
            game.Do("click Shop Item Bomb", "click Buy Item", "wait 1");
            Assert.Equal(3, GamePrefs.ActionBoosters[3]);
            Assert.Equal(3, Game.User().Boosters[3]);
        }

        [Fact]
        public void RealMoneyItemsShowPricesAndAreAnsweredUnpaid()
        {
            var game = Game.Veteran();
            game.Do("click Shop Raccoons Tab");
            var products = game.Look();
            Assert.Matches(new Regex(@"\[button\] Product \S+ ""[^""]*\d"), products);
            string product = Regex.Match(products, @"\[button\] (Product \S+)").Groups[1].Value;
            game.Do("click " + product);
            string price = Regex.Match(game.Look("External Purchase"), @"External Price: (.+)").Groups[1].Value;
            Assert.NotEmpty(price);
            game.Do("click Buy External", "wait 1");
            Assert.Contains("OnPurchaseFailed", game.Log.ToString());
            Assert.Equal(300, GamePrefs.Coins.Value);

            UnityEngine.Purchasing.StandInStore.PaymentApprover = id => true;
            game.Do("click Buy External", "wait 1");
            Assert.Contains("Invalid receipt, not unlocking content", game.Log.ToString());
            Assert.Empty(Game.Master.Purchases);
            Assert.Equal(300, Game.User().Profile.Raccoons);
        }

        [Fact]
        public void InventoryEquipsBoostersIntoSlotsByTier()
        {
            var game = Game.Veteran();
            var home = HomeManager.Instance.HomeInventory;
            game.Do("click Menu Home", "click Home Inventory Tab", "wait 1");

            // Button (index 0, tier 0) fits every action slot; Bomb (index 3, tier 0) too; SuperBomb (5) only slot 2.
            game.Do("click Home Inventory Button Booster");
            Assert.Equal(new[] { true, true, true, false, false, false }, home.EquipmentSlots.Select(s => s.IsSelected()));
            game.Do("click Home Inventory Slot 1");
            Assert.Equal(0, GamePrefs.Equipment[1]);
            Assert.Equal(0, LobbyStartManager.Instance.StartInventory.EquipmentSlots[1].BoosterIndex);

            game.Do("click Home Inventory Button Booster", "click Home Inventory Slot 1");
            Assert.Equal(-1, GamePrefs.Equipment[1]);

            GamePrefs.ActionBoosters[5] = 1;
            home.UpdateAmounts();
            game.Do("click Home Inventory SuperBomb Booster");
            Assert.Equal(new[] { false, false, true, false, false, false }, home.EquipmentSlots.Select(s => s.IsSelected()));
            game.Do("click Home Inventory Slot 2");
            Assert.Equal(5, GamePrefs.Equipment[2]);

            game.Do("click Home Inventory Slot 3");
            Assert.Equal(home.EquipmentLists[1].list.Count(b => b.Amount > 0), home.EquipmentLists[1].list.Count(b => b.IsSelected()));
            game.Do("click Home Inventory Slot 3");

            GamePrefs.ActionBoosters[5] = 0;
            home.UpdateAmounts();
            Assert.Equal(-1, GamePrefs.Equipment[2]);
            game.Do("click Home Inventory SuperBomb Booster", "wait 1");
            Assert.Contains("SuperBomb", game.Look("Item Purchase"));
        }

        [Fact]
        public void AchievementsAreListedAndNewOnesShown()
        {
            var game = Game.Veteran();
            game.Do("click Menu Home", "click Home Achievements Tab", "wait 1");
            string list = game.Look("Achievements");
            Assert.True(Regex.Matches(list, @"\[button\] .*Achievement").Count >= 60);

            GamePrefs.DuelsPlayed = 1;
            GamePrefs.DuelsWon = 1;
            game.ReloadLobby();
            Assert.True(AchievementsManager.Instance.AchievementRewardWindow.gameObject.activeInHierarchy);
            game.Do("click Achievement Reward Next", "click Achievement Reward Next", "wait 1");
            Assert.False(AchievementsManager.Instance.AchievementRewardWindow.gameObject.activeInHierarchy);

            game.Do("click Menu Home", "click Home Achievements Tab", "click Achievement", "wait 1");
            Assert.True(AchievementsManager.Instance.AchievementPreviewWindow.gameObject.activeInHierarchy);
            Assert.Matches(@"Preview Description: \S", game.Look("Achievement Preview"));
        }
    }
}
