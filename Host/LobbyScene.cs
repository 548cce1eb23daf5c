// Part of the start (Host/): builds "Lobby Scene" in code - the lobby's managers, its panels (start, shop, home,
// new question, options), the popups, the lobby cat, the tutorial with its 13 parts and the tutorial reset panel
// (TutorialDebugPanel), with every button, toggle, input and scroll wired as the scene would wire it.
// Menu panels stay active: Unity slides them in and out by animation, which only records the clip's name here.
using System;
using System.Collections.Generic;
using System.Linq;
using IxnoTec.Client;
using IxnoTec.Client.MainMenu;
using IxnoTec.Client.Purchase;
using IxnoTec.Tutorial;
using UnityEngine;
using UnityEngine.Events;
using static Host.SceneKit;
using UI = UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the lobby: scene-wide managers first, then canvas panels with their managers, popups
    /// and the tutorial, and LobbySceneManager last. Buttons that call lobby read the variable only
    /// when clicked.
    /// </summary>
    public static class LobbyScene
    {
        /// <summary>
        /// Action booster names in EquipmentList order. Index i here is booster index i in both
        /// inventories, shop tab 0 and the daily gift sprites.
        /// </summary>
        private static readonly string[] ActionBoosters = Enum.GetNames(typeof(EquipmentList));
        /// <summary>
        /// Category 1 to Category 12, used for the category booster lists, shop tab 1 and the new
        /// question icons.
        /// </summary>
        private static readonly string[] CategoryBoosters = Enumerable.Range(1, 12).Select(i => "Category " + i).ToArray();
        private static readonly Color Basic = Color.white;
        /// <summary>
        /// Green tint used as the inventories' primary color and the selected suggested answer.
        /// </summary>
        private static readonly Color Marked = new Color(0.4f, 0.8f, 0.4f);
        /// <summary>
        /// Red tint used for the refused coin text and the item panel's unacceptable color.
        /// </summary>
        private static readonly Color Refused = new Color(0.9f, 0.3f, 0.3f);

        public static void Build()
        {
            MainCamera();
            Add<MatchDataScript>(Obj("Match Data", null, false), m =>
            {
                // Six booster slots per side, as many as the equipment slots each inventory
                // builds.
                m.PlayerBoosters = new int[6];
                m.OpponentBoosters = new int[6];
            });
            Add<QuizRoomConnector>(Obj("Room Connector", null, false));
            Add<QuizCreateGame>(Obj("Create Game", null, false));
            Add<AvatarManager>(Obj("Avatar Manager", null, false), m => m.AvatarsStore = Resources.Load<AvatarsStore>("AvatarsStore"));
            // The buttons call the scene manager, made last so that its Awake finds the other managers awake.
            LobbySceneManager lobby = null;
            var canvas = Add<Canvas>("Canvas", null).transform;

            // Currencies and the rewarded ad
            var top = Obj("Top Bar", canvas).transform;
            var raccoonIcon = Image("Raccoon Icon", top, "Raccoon");
            var glovesIcon = Image("Gloves Icon", top, "Glove");
            // Currency texts, the glove icon and its two sprites are set by field name on the
            // manager that lives on the top bar.
            var currencies = Add<LobbyCurrenciesManager>(top.gameObject);
            Set(currencies, "RaccoonsText", Text("Raccoons", top));
            Set(currencies, "GlovesText", Text("Gloves", top));
            Set(currencies, "GlovesImage", glovesIcon);
            // Plain glove first, gold glove second.
            Set(currencies, "GloveSprites", new[] { Sprite("Glove"), Sprite("Gold Glove") });
            // The ad controller is added to the top bar, and its ShowRewardedAd becomes the
            // button's action.
            Button("Watch Ad", top, Add<AdvertisementsController>(top.gameObject).ShowRewardedAd);

            // Main screen: duel, start panel with its inventory, Baikoh, news, the cat
            var main = Obj("Main", canvas).transform;
            // The start manager lives on Main: Duel calls Enable and Start Back calls Disable.
            var start = Add<LobbyStartManager>(main.gameObject);
            var duel = Button("Duel", main, start.Enable, "Дуэль");
            var startPanel = Obj("Start Panel", main, true, false).transform;
            // The lambda reads lobby only when clicked; until the end of Build, lobby is null.
            var play = Button("Play", startPanel, () => lobby.StartButtonPressed(), "Играть");
            Button("Start Back", startPanel, start.Disable);
            var bottomScroll = Scroll("Start Inventory Scroll", startPanel, true, false);
            // Two positions: the actions page, then the categories page.
            Add<ScrollSnapRect>(bottomScroll.gameObject, s => s.PositionsMatrix = new Vector2(2, 1));
            // Every scroll move lets the start manager refresh the inventory pages.
            bottomScroll.onValueChanged.AddListener(_ => start.UpdateInventoryScroll());
            var startActions = Obj("Start Actions", bottomScroll.content);
            var startCategories = Obj("Start Categories", bottomScroll.content, true, false);
            // Start inventory with action and category boosters on the two pages and six equipment
            // slots under Start Slots.
            var startInventory = Inventory("Start", startPanel, startActions.transform, startCategories.transform, Obj("Start Slots", startPanel).transform);
            // InventoryManager.Init (no selection) has no caller in the scripts: the buttons that show an inventory call it.
            duel.onClick.AddListener(startInventory.Init);
            start.StartInventory = startInventory;
            start.InventoryPanels = new[] { startActions, startCategories };
            start.PlayButton = play;
            start.DuelButton = duel.gameObject;
            start.StartPanel = startPanel.gameObject;
            start.BottomScroll = bottomScroll;
            // Calls lobby at click time; the same button is later given to lobby as BaikohButton.
            var baikohButton = Button("Baikoh", main, () => lobby.SetBaikohPanelActive(true), "Байкох");

            var news = Obj("News Board", main);
            var board = Add<NewsBoard>(news);
            // Text and loader are set by field name.
            Set(board, "_boardText", Text("News", news.transform));
            Set(board, "_loader", Image("News Loader", news.transform).gameObject);

            var cat = Obj("Lobby Cat", main).transform;
            var quotes = Obj("Quotes", cat);
            Add<Animation>(quotes);
            Add<LobbyCatManager>(cat.gameObject, m =>
            {
                // Cat 0 and Cat 1 are sitting versions with eyes and face animations; Cat 2 has
                // neither.
                m.CatVersions = new[] { CatVersion("Cat 0", cat, true), CatVersion("Cat 1", cat, true), CatVersion("Cat 2", cat, false) };
                m.QuotesHolder = Rect(quotes);
                // Welcome quotes are Quote 1 to Quote 10. The repeatable ones start at 10 + 1 and
                // run 27 long, Quote 11 to Quote 37.
                m.WelcomeQuotes = Quotes(quotes.transform, 0, 10);
                m.RepeatableQuotes = Quotes(quotes.transform, 10, 27);
            });

            // Shop: booster tabs, real-money tabs, and the two purchase popups
            var shopObject = Obj("Shop", canvas);
            Add<Animation>(shopObject);
            var shop = Add<ShopManager>(shopObject);
            // The purchaser shares the shop object and is given to the shop by field name; Restore
            // Purchases calls it directly.
            var iap = Add<Purchuser>(shopObject);
            Set(shop, "_iap", iap);
            Button("Restore Purchases", shopObject.transform, iap.RestorePurchases);
            string[] tabs = { "Boosters", "Categories", "Gloves", "Raccoons" };
            shop.CategoryCircles = new GameObject[tabs.Length];
            shop.ItemCategoryPanels = new GameObject[tabs.Length];
            // One tab button, circle and panel per name, indexed like the tabs array; only tab 0
            // passes true for its circle and panel.
            for (int i = 0; i < tabs.Length; i++)
            {
                // Copied on each pass so that each tab button passes its own index.
                int tab = i;
                var tabButton = Button("Shop " + tabs[i] + " Tab", shopObject.transform, () => shop.CategoryButtonPressed(tab), tabs[i]);
                shop.CategoryCircles[i] = Obj("Circle", tabButton.transform, true, i == 0);
                shop.ItemCategoryPanels[i] = Obj("Shop " + tabs[i], shopObject.transform, true, i == 0);
            }
            // Tabs 0 and 1 list boosters through ShopCategoryScript; tabs 2 and 3 list store
            // products.
            ShopCategory(shop, 0, ActionBoosters);
            ShopCategory(shop, 1, CategoryBoosters);
            foreach (var id in new[] { "gloves5", "gloves10", "gloves30", "gloves50", "glovesgold", "cubegold" })
                Product(shop.ItemCategoryPanels[2].transform, id);
            foreach (var id in new[] { "raccoons250", "raccoons500", "raccoons1000", "raccoons2000", "raccoons3000" })
                Product(shop.ItemCategoryPanels[3].transform, id);

            // Home: profile (0), inventory (1), achievements (2), avatars (3, HomeManager's child 3), its tabs
            var homeObject = Obj("Home", canvas);
            Add<Animation>(homeObject);
            var profile = Obj("Profile", homeObject.transform).transform;
            var inventoryPanel = Obj("Inventory", homeObject.transform, true, false).transform;
            var achievementsPanel = Obj("Achievements", homeObject.transform, true, false).transform;
            var avatarsPanel = Obj("Avatars", homeObject.transform, true, false).transform;
            var homeTabs = Obj("Home Tabs", homeObject.transform).transform;
            var home = Add<HomeManager>(homeObject);
            var achievements = Add<AchievementsManager>(homeObject);

            // The callback calls UpdateNickname and ignores the argument it receives.
            home.NicknameInputField = Input("Profile Nickname", profile, _ => home.UpdateNickname());
            var profileAvatar = Image("Profile Avatar", profile);
            // One text per StatisticsElements value and one image per BestCategories name, in enum
            // order.
            home.StatisticsTexts = Enum.GetValues(typeof(StatisticsElements)).Cast<StatisticsElements>()
                .Select(s => Text("Stat " + s, profile)).ToArray();
            home.StatisticsImages = Enum.GetNames(typeof(BestCategories))
                .Select(n => Add<UI.Image>("Best " + n, profile, null, false)).ToArray();

            var inventoryScroll = Scroll("Home Inventory Scroll", inventoryPanel, false, true);
            // One column of five positions, starting at index 4.
            Add<ScrollSnapRect>(inventoryScroll.gameObject, s => { s.PositionsMatrix = new Vector2(1, 5); s.StartIndex = 4; });
            inventoryScroll.onValueChanged.AddListener(_ => home.UpdateInventoryScroll());
            var equipmentScroll = Scroll("Home Equipment Scroll", inventoryPanel, true, false);
            // Two pages, as on the start panel.
            Add<ScrollSnapRect>(equipmentScroll.gameObject, s => s.PositionsMatrix = new Vector2(2, 1));
            equipmentScroll.onValueChanged.AddListener(_ => home.UpdateEquipmentScroll());
            // Home inventory with its boosters in the vertical scroll and its six slots in the
            // equipment scroll content.
            var homeInventory = Inventory("Home", inventoryPanel, Obj("Home Actions", inventoryScroll.content).transform,
                Obj("Home Categories", inventoryScroll.content).transform, equipmentScroll.content);
            home.HomeInventory = homeInventory;
            home.InventoryScroll = inventoryScroll;
            home.EquipmentScroll = equipmentScroll;
            // Each inventory points at the other, and the shop holds both.
            startInventory.AnotherInventory = homeInventory;
            homeInventory.AnotherInventory = startInventory;
            shop.Inventories = new[] { startInventory, homeInventory };

            string[] homeTabNames = { "Profile", "Inventory", "Achievements", "Avatars" };
            // Sub-panels in tab order, so tab index i selects panel i.
            home.SubPanels = new[] { profile.gameObject, inventoryPanel.gameObject, achievementsPanel.gameObject, avatarsPanel.gameObject };
            home.TopButtonCircles = new UI.Image[homeTabNames.Length];
            for (int i = 0; i < homeTabNames.Length; i++)
            {
                int tab = i;
                var tabButton = Button("Home " + homeTabNames[i] + " Tab", homeTabs, () => home.TopButtonPressed(tab), homeTabNames[i]);
                home.TopButtonCircles[i] = Image("Circle", tabButton.transform);
                // Only the first tab's circle starts enabled.
                home.TopButtonCircles[i].enabled = i == 0;
                // As Duel does for the start inventory, the Inventory tab runs Init on the home
                // inventory.
                if (i == 1)
                    tabButton.onClick.AddListener(homeInventory.Init);
            }

            // Template for one achievement entry with its button, description and image; rows use
            // the Achievement Row template.
            var achievementItem = Prefab("Achievement Item");
            Add<AchievementsListItem>(achievementItem, item =>
            {
                item.ShowButton = Button("Achievement", achievementItem.transform);
                item.Description = Text("Description", achievementItem.transform);
                item.Image = Image("Image", achievementItem.transform);
            });
            achievements.AchievementItemPrefab = achievementItem;
            achievements.RowPrefab = Prefab("Achievement Row");
            achievements.ScrollContent = Scroll("Achievements Scroll", achievementsPanel).content;
            // Resources.Load gives null if no such TextAsset exists.
            achievements.DescriptionTextAsset = Resources.Load<TextAsset>("AchievementDescriptions");
            // Each list loads through Sprites below, so "Duels Achievement" with 15 yields Duels
            // Achievement 1 to Duels Achievement 15. Each color list has the same count as its
            // shadow list.
            achievements.PlayedAchColor = Sprites("Duels Achievement", 15);
            achievements.PlayedAchShadow = Sprites("Duels Achievement Shadow", 15);
            achievements.AnswersAchColor = Sprites("Answers Achievement", 8);
            achievements.AnswersAchShadow = Sprites("Answers Achievement Shadow", 8);
            achievements.SuggestAchColor = Sprites("Suggest Achievement", 6);
            achievements.SuggestAchShadow = Sprites("Suggest Achievement Shadow", 6);
            achievements.CategoryAchColor = Sprites("Category Achievement", 36);
            achievements.CategoryAchShadow = Sprites("Category Achievement Shadow", 36);
            achievements.WordsAchColor = Sprites("Words Achievement", 10);
            achievements.WordsAchShadow = Sprites("Words Achievement Shadow", 10);
            achievements.FriendsAchColor = Sprites("Friends Achievement", 2);
            achievements.FriendsAchShadow = Sprites("Friends Achievement Shadow", 2);
            achievements.ShopAchColor = Sprites("Shop Achievement", 10);
            achievements.ShopAchShadow = Sprites("Shop Achievement Shadow", 10);

            // The avatar scroll content: background (0), top (1), the templates it clones: text row (2), row (3), separator (4)
            var avatarsContent = Scroll("Avatars Scroll", avatarsPanel).content;
            Obj("Avatars Background", avatarsContent);
            Obj("Avatars Top", avatarsContent);
            Obj("Avatars For Sale", avatarsContent, true, false);
            var avatarRow = Obj("Avatar Row", avatarsContent, true, false).transform;
            // The row template holds four buttons, Avatar 0 to Avatar 3.
            for (int j = 0; j < 4; j++)
                Button("Avatar " + j, avatarRow, null, null, false);
            Obj("Avatars Separator", avatarsContent, true, false);
            var avatars = Add<LobbyAvatarManager>(avatarsPanel.gameObject, m =>
            {
                m.CurrentAvatar = profileAvatar;
                m.ScrollContent = avatarsContent;
                // Basic then Refused for coin text, and the enabled then disabled buy sprite.
                m.CoinTextColors = new[] { Basic, Refused };
                m.PurchaseButtonSprites = new[] { Sprite("Buy"), Sprite("Buy Disabled") };
            });

            // New question
            var questionObject = Obj("New Question", canvas);
            Add<Animation>(questionObject);
            // One icon sprite per category name, in CategoryBoosters order.
            var question = Add<SuggestQuestionManager>(questionObject, m => m.IconSprites = CategoryBoosters.Select(n => Sprite(n)).ToArray());
            var categoriesScroll = Scroll("Categories", questionObject.transform, true, false);
            // The manager updates on every scroll move.
            categoriesScroll.onValueChanged.AddListener(_ => question.UpdateScroll());
            Set(question, "_categoriesScroll", categoriesScroll);
            // Three images named Category Left, Category Center and Category Right.
            Set(question, "_categoriesIcons", new[] { "Left", "Center", "Right" }.Select(n => Image("Category " + n, categoriesScroll.content)).ToArray());
            Set(question, "_categoryText", Text("Category Name", questionObject.transform));
            Set(question, "_questionDesctiptionInputField", Input("Question Text", questionObject.transform));
            // Four answers, Answer 1 to Answer 4, each built by Answer below.
            Set(question, "_answers", Enumerable.Range(1, 4).Select(i => Answer("Answer " + i, questionObject.transform)).ToArray());
            Set(question, "_basicColor", Basic);
            Set(question, "_selectedColor", Marked);
            var send = Button("Send Question", questionObject.transform, null, "Отправить");
            // Send starts non-interactable and gets no click action here.
            send.interactable = false;
            Set(question, "_sendButton", send);
            var confirm = Obj("Send Confirm", questionObject.transform, true, false);
            // Yes sends the question; No only deactivates the confirm window.
            Button("Confirm Send", confirm.transform, question.SendQuestion, "Да");
            Button("Cancel Send", confirm.transform, () => confirm.SetActive(false), "Нет");
            Set(question, "_confirmWindow", confirm);
            var response = Obj("Send Response", questionObject.transform, true, false);
            // OK deactivates the response window.
            Button("Response OK", response.transform, () => response.SetActive(false), "OK");
            Set(question, "_responseWindow", response);

            // Options with the tutorial reset panel
            var optionsObject = Obj("Options", canvas);
            Add<Animation>(optionsObject);
            var options = Add<OptionsManager>(optionsObject);
            var o = optionsObject.transform;
            // Three toggles, each passing true and a handler on the options manager.
            options.toggles = new[]
            {
                Toggle("Sound", o, true, options.SoundOptionChange),
                Toggle("Vibration", o, true, options.VibrationOptionChange),
                Toggle("Notifications", o, true, options.NotificationOptionChange)
            };
            options.UserId = Text("User Id", o);
            Button("About", o, options.AboutApp);
            Button("Our Games", o, options.OurGames);
            Button("Privacy Policy", o, options.PrivacyPolicy);
            Button("Rate", o, options.Estimate);
            Button("Log Out", o, options.Logout);
            Button("Quit", o, options.QuitApplication);
            var debugObject = Obj("Tutorial Debug", o);
            var debug = Add<TutorialDebugPanel>(debugObject);
            // Each reset button calls one method on the debug panel.
            Button("Reset All Tutorials", debugObject.transform, debug.ResetAll);
            Button("Reset Game Tutorial", debugObject.transform, debug.ResetGameTutorial);
            Button("Reset After Game Tutorial", debugObject.transform, debug.ResetAfterGameTutorial);
            Button("Reset Baikoh Tutorial", debugObject.transform, debug.ResetBaikohTutorial);
            Button("Reset Additional Tutorials", debugObject.transform, debug.ResetAdditionalTutorials);

            // Bottom menu: the buttons pass the panel's index (2 shop, 3 home, 4 new question, 5 options; 1, friends, has no panel here)
            var menuObject = Obj("Bottom Menu", canvas);
            var menu = Add<LobbyMenuManager>(menuObject);
            // Six entries indexed like the bottom buttons. Entries 0 and 1 are null and the loop
            // starts at 2, so those array slots stay null.
            var menuPanels = new[] { null, null, shopObject, homeObject, questionObject, optionsObject };
            string[] menuNames = { null, null, "Menu Shop", "Menu Home", "Menu New Question", "Menu Options" };
            menu.BottomButtonImages = new UI.Image[menuPanels.Length];
            menu.BottomActiveSprites = new Sprite[menuPanels.Length];
            menu.BottomInactiveSprites = new Sprite[menuPanels.Length];
            menu.MenuPanelAnims = new Animation[menuPanels.Length];
            for (int i = 2; i < menuPanels.Length; i++)
            {
                int panel = i;
                // Copied on each pass so each button reports its own panel index; its Image is
                // kept in BottomButtonImages.
                menu.BottomButtonImages[i] = Button(menuNames[i], menuObject.transform, () => menu.BottomButtonPressed(panel)).GetComponent<UI.Image>();
                // Sprite names such as "Menu Shop Active" and "Menu Shop".
                menu.BottomActiveSprites[i] = Sprite(menuNames[i] + " Active");
                menu.BottomInactiveSprites[i] = Sprite(menuNames[i]);
                // Reads the Animation added to each panel earlier, so the panels must be built
                // before this loop.
                menu.MenuPanelAnims[i] = menuPanels[i].GetComponent<Animation>();
            }
            var quitWindow = Obj("Quit Window", canvas, true, false);
            // Yes quits through the menu manager; No deactivates the window.
            Button("Quit Yes", quitWindow.transform, menu.QuitApplication, "Да");
            Button("Quit No", quitWindow.transform, () => quitWindow.SetActive(false), "Нет");
            menu.QuitApplicationWindow = quitWindow;

            // Popups
            var itemObject = Obj("Item Purchase", canvas, true, false);
            var item = Add<ItemPurchasePanel>(itemObject);
            var it = itemObject.transform;
            var buyItem = Button("Buy Item", it, null, "Купить");
            Set(item, "_coins", Text("Item Coins", it));
            Set(item, "_animatedItemImage", Add<UI.Image>("Flying Item", it, null, false));
            // The Home bottom button's transform, from index 3, which the loop above filled, so
            // this line must come after it.
            Set(item, "_homeButton", menu.BottomButtonImages[3].transform);
            Set(item, "_itemImage", Image("Item Image", it));
            Set(item, "_title", Text("Item Title", it));
            Set(item, "_description", Text("Item Description", it));
            Set(item, "_price", Text("Item Price", it));
            // Colors and buy sprites for the two price states, Basic and Refused.
            Set(item, "_allowableCollor", Basic);
            Set(item, "_unacceptableColor", Refused);
            Set(item, "_buyButton", buyItem);
            Set(item, "_buyButtonImage", buyItem.GetComponent<UI.Image>());
            Set(item, "_allowableButton", Sprite("Buy"));
            Set(item, "_unacceptableButton", Sprite("Buy Disabled"));
            Button("Close Item Purchase", it, item.Hide);
            // The shop gets this panel by field name.
            Set(shop, "ItemPurchasePanel", item);

            var externalObject = Obj("External Purchase", canvas, true, false);
            var external = Add<ItemExternalPurchasePanel>(externalObject);
            var et = externalObject.transform;
            var coinsPanel = Obj("External Coins Panel", et);
            Set(external, "_coinsPanel", coinsPanel);
            // The coins text sits inside its own panel, which is also stored.
            Set(external, "_coins", Text("External Coins", coinsPanel.transform));
            Set(external, "_itemImage", Image("External Image", et));
            Set(external, "_title", Text("External Title", et));
            Set(external, "_description", Text("External Description", et));
            Set(external, "_price", Text("External Price", et));
            Set(external, "_buyButton", Button("Buy External", et, null, "Купить"));
            Button("Close External Purchase", et, external.Hide);
            Set(shop, "ItemExternalPurchasePanel", external);

            var avatarObject = Obj("Avatar Purchase", canvas, true, false);
            var at = avatarObject.transform;
            // The avatar manager is given the popup, coin panel, buy and equip versions, image and
            // name.
            avatars.PurchasePanel = avatarObject;
            avatars.CoinsPanel = Obj("Avatar Coins Panel", at).transform;
            Text("Avatar Coins", avatars.CoinsPanel);
            avatars.PurchaseVersion = Obj("Avatar Buy Version", at).transform;
            Image("Price Background", avatars.PurchaseVersion);
            Text("Avatar Price", avatars.PurchaseVersion);
            Image("Price Icon", avatars.PurchaseVersion, "Raccoon");
            // Buy and Equip call the avatar manager directly.
            Button("Buy Avatar", avatars.PurchaseVersion, avatars.PurchaseAvatar, "Купить");
            avatars.EquipVersion = Obj("Avatar Equip Version", at).transform;
            Button("Equip Avatar", avatars.EquipVersion, avatars.EquipAvatar, "Выбрать");
            avatars.AvatarImage = Image("Avatar Image", at);
            avatars.AvatarText = Text("Avatar Name", at);
            Button("Close Avatar Purchase", at, () => avatarObject.SetActive(false));

            var previewObject = Obj("Achievement Preview", canvas, true, false);
            var preview = Add<AchievementPrevieWindow>(previewObject);
            // The close button doubles as the preview's Background image.
            preview.Background = Button("Close Achievement Preview", previewObject.transform, preview.Hide).GetComponent<UI.Image>();
            var container = Obj("Preview Container", previewObject.transform);
            preview.Container = Rect(container);
            preview.PreviewImage = Image("Preview Image", container.transform);
            preview.DescriptionText = Text("Preview Description", container.transform);
            // The achievements manager gets both the script and its transform.
            achievements.PreviewWindow = preview;
            achievements.AchievementPreviewWindow = previewObject.transform;

            // The new achievement window: its child 1 animates child 1/0, which holds the image and the text
            var rewardObject = Obj("Achievement Reward", canvas, true, false);
            // OK calls RewardNext on the achievements manager.
            Button("Achievement Reward Next", rewardObject.transform, achievements.RewardNext, "OK");
            var rewardHolder = Obj("Reward Holder", rewardObject.transform);
            Add<Animation>(rewardHolder);
            var reward = Obj("Reward", rewardHolder.transform).transform;
            Image("Reward Image", reward);
            Text("Reward Text", reward);
            achievements.AchievementRewardWindow = rewardObject.transform;

            var giftObject = Obj("Daily Gift", canvas, true, false);
            var gift = Add<DailyGiftPanel>(giftObject);
            // Two gift images; the sprites follow ActionBoosters order, one per action booster.
            Set(gift, "_gifts", new[] { Image("Gift 1", giftObject.transform), Image("Gift 2", giftObject.transform) });
            Set(gift, "_sprites", ActionBoosters.Select(n => Sprite(n)).ToArray());
            Button("Daily Gift OK", giftObject.transform, () => giftObject.SetActive(false), "OK");

            var nicknamePanel = Obj("Nickname Panel", canvas, true, false);
            var nickname = Input("Nickname", nicknamePanel.transform);
            // OK calls lobby at click time.
            Button("Nickname OK", nicknamePanel.transform, () => lobby.ConfirmNickname(), "OK");

            var baikohConfirm = Obj("Baikoh Confirm", canvas, true, false);
            // Play calls StartBaikoh; Cancel passes false to hide the confirm panel.
            Button("Start Baikoh", baikohConfirm.transform, () => lobby.StartBaikoh(), "Играть");
            Button("Cancel Baikoh", baikohConfirm.transform, () => lobby.SetBaikohPanelActive(false), "Отмена");

            var searchObject = Obj("Opponent Search Manager", canvas);
            var search = Add<OpponentSearchManager>(searchObject);
            search.SearchUI = Obj("Opponent Search", searchObject.transform, true, false);
            search.SearchText = Text("Search Status", search.SearchUI.transform, "Поиск противника");
            // Cancel stops the search.
            search.CancelButton = Button("Cancel Search", search.SearchUI.transform, search.StopOpponentSearch, "Отмена");

            // Handed to lobby as UIBlock.
            var uiBlock = Obj("UI Block", canvas, true, false);

            // Built after the top bar and Play button exist, because tutorial parts point at them.
            Tutorial(canvas, play, Rect(raccoonIcon), Rect(glovesIcon));

            // Created after every object it is given.
            lobby = Add<LobbySceneManager>(Obj("Lobby Scene Manager", null, false), m =>
            {
                m.StartPanel = startPanel.gameObject;
                m.NicknamePanel = nicknamePanel;
                m.NicknameInputField = nickname;
                m.UIBlock = uiBlock;
                m.BaikohConfirmPanel = baikohConfirm;
                m.BaikohButton = baikohButton;
            });
            // The daily gift panel is set by field name.
            Set(lobby, "_dailyGiftPanel", gift);
        }

        // The tutorial holds its parts in the order TutorialController indexes them: lobby 0-7, after the
        // first game 8-9, shop 10, home 11, new question 12. The parts and the mask stay hidden until shown.
        private static void Tutorial(Transform canvas, UI.Button play, RectTransform raccoonIcon, RectTransform glovesIcon)
        {
            // One mask is shared by every part that uses one.
            var tutorialObject = Obj("Tutorial", canvas);
            var tutorial = Add<TutorialController>(tutorialObject);
            var t = tutorialObject.transform;
            var mask = Mask(t);
            // The parts receive next or stop: parts 0-8 receive next, the last four receive stop,
            // and the skip button also calls stop.
            UnityAction next = tutorial.NextPart, stop = tutorial.StopTutorial;
            Set(tutorial, "_parts", new AbstractTutorialPart[]
            {
                Part<LobbyPart1>("Lobby Part 1", t, next, (p, k) =>
                {
                    p.Cat = k.Cat; p.CatEndPoint = k.CatEndPoint; p.Cloud = k.Cloud; p.ButtonContinue = k.Continue;
                    // Lobby Part 1 adds a skip button that calls StopTutorial.
                    p.ButtonCancel = Button("Skip Tutorial", k.Part, stop, "Пропустить", false).gameObject;
                }),
                Part<LobbyPart2>("Lobby Part 2", t, next, (p, k) => { p.Cloud = k.Cloud; p.ContinueButton = k.Continue; p.BackgroundButton = k.Tap; }),
                Part<LobbyPart3>("Lobby Part 3", t, next, (p, k) => { p.MaskManager = mask; p.Arrow = k.Arrow; }),
                Part<LobbyPart4>("Lobby Part 4", t, next, (p, k) =>
                {
                    p.Cat = k.Cat; p.CatEndPoint = k.CatEndPoint; p.Cloud = k.Cloud; p.ContinueButton = k.Continue; p.BackgroundButton = k.Tap;
                }),
                Part<LobbyPart5>("Lobby Part 5", t, next, (p, k) =>
                {
                    // Parts 5 and 7 use two arrows, Part 6 one.
                    p.Manager = mask; p.Cat = k.Cat; p.CatEndPoint = k.CatEndPoint; p.Cloud = k.Cloud; p.Background = k.Background;
                    p.ContinueButton = k.Continue; p.Arrow1 = k.Arrow; p.Arrow2 = k.Arrow2; p.BackgroundButton = k.Tap;
                }),
                Part<LobbyPart6>("Lobby Part 6", t, next, (p, k) =>
                {
                    p.Manager = mask; p.Cat = k.Cat; p.CatEndPoint = k.CatEndPoint; p.Cloud = k.Cloud; p.Background = k.Background;
                    p.ContinueButton = k.Continue; p.Arrow = k.Arrow; p.BackgroundButton = k.Tap;
                }),
                Part<LobbyPart7>("Lobby Part 7", t, next, (p, k) =>
                {
                    p.Manager = mask; p.Cat = k.Cat; p.CatEndPoint = k.CatEndPoint; p.Cloud = k.Cloud; p.Background = k.Background;
                    p.ContinueButton = k.Continue; p.Arrow1 = k.Arrow; p.Arrow2 = k.Arrow2; p.BackgroundButton = k.Tap;
                }),
                Part<LobbyPart8>("Lobby Part 8", t, next, (p, k) => { p.Manager = mask; p.Button = play; p.Arrow = k.Arrow; }),
                Part<EndLobbyPart1>("After Game Part 1", t, next, (p, k) =>
                {
                    p.Manager = mask; p.Cat = k.Cat; p.CatEndPoint = k.CatEndPoint; p.Cloud = k.Cloud; p.ContinueButton = k.Continue;
                    // After Game Part 1 is given the raccoon icon, and Part 2 the gloves icon,
                    // both from the top bar.
                    p.BackgroundButton = k.Tap; p.Arrow = k.Arrow; p.RaccoonIcon = raccoonIcon;
                }),
                Part<EndLobbyPart2>("After Game Part 2", t, stop, (p, k) =>
                {
                    p.Manager = mask; p.Cat = k.Cat; p.CatEndPoint = k.CatEndPoint; p.Cloud = k.Cloud; p.ContinueButton = k.Continue;
                    p.BackgroundButton = k.Tap; p.Arrow = k.Arrow; p.GlovesIcon = glovesIcon;
                }),
                Part<ShopPart>("Shop Part", t, stop, (p, k) =>
                {
                    p.Cat = k.Cat; p.CatEndPoint = k.CatEndPoint; p.Cloud = k.Cloud; p.ContinueButton = k.Continue; p.BackgroundButton = k.Tap;
                }),
                Part<HomePart>("Home Part", t, stop, (p, k) =>
                {
                    p.Cat = k.Cat; p.CatEndPoint = k.CatEndPoint; p.Cloud = k.Cloud; p.ContinueButton = k.Continue; p.BackgroundButton = k.Tap;
                }),
                Part<NewQuestionPart>("New Question Part", t, stop, (p, k) =>
                {
                    p.Cat = k.Cat; p.CatEndPoint = k.CatEndPoint; p.Cloud = k.Cloud; p.ContinueButton = k.Continue; p.BackgroundButton = k.Tap;
                })
            });
        }

        // A booster list (9 action, 12 category) and six equipment slots, each button calling the inventory.
        private static InventoryManager Inventory(string name, Transform parent, Transform actions, Transform categories, Transform slots)
        {
            // Primary color is the Marked green; secondary is a yellow.
            var inventory = Add<InventoryManager>(Obj(name + " Inventory", parent), m =>
            {
                m.PrimaryColor = Marked;
                m.SecondaryColor = new Color(0.9f, 0.8f, 0.3f);
            });
            // List 0 holds action boosters and list 1 category boosters, and a button's place in
            // its list is its BoosterIndex. For example, "Start Category 3 Booster" has
            // BoosterIndex 2.
            inventory.EquipmentLists = new List<BoosterButtonHolder>
            {
                new BoosterButtonHolder { list = ActionBoosters.Select((n, i) => Booster(name + " " + n + " Booster", actions, BoosterButtonType.Action, i, n, inventory.UpperBoosterPressed)).ToList() },
                new BoosterButtonHolder { list = CategoryBoosters.Select((n, i) => Booster(name + " " + n + " Booster", categories, BoosterButtonType.Category, i, n, inventory.UpperBoosterPressed)).ToList() }
            };
            // Six slots, Slot 0 to Slot 5, each calling LowerBoosterPressed.
            inventory.EquipmentSlots = Enumerable.Range(0, 6)
                .Select(i => Booster(name + " Slot " + i, slots, BoosterButtonType.Equipment, i, null, inventory.LowerBoosterPressed)).ToList();
            return inventory;
        }

        private static BoosterButtonScript Booster(string name, Transform parent, BoosterButtonType type, int index, string icon,
            Action<BoosterButtonScript> pressed)
        {
            // Declared first so the click lambda can capture it; the return line assigns it before
            // any click.
            BoosterButtonScript booster = null;
            var button = Button(name, parent, () => pressed(booster));
            var image = button.GetComponent<UI.Image>();
            // Equipment slots pass no icon and keep the button's own sprite.
            if (icon != null)
                image.sprite = Sprite(icon);
            return booster = Add<BoosterButtonScript>(button.gameObject, b =>
            {
                b.Type = type;
                // Equipment slots carry their SlotIndex with BoosterIndex -1, and list boosters
                // the reverse. For example, category booster 3 has SlotIndex -1 and BoosterIndex
                // 3.
                b.SlotIndex = type == BoosterButtonType.Equipment ? index : -1;
                b.BoosterIndex = type == BoosterButtonType.Equipment ? -1 : index;
                b.ObjectButton = button;
                b.ObjectImage = image;
                b.SelectImage = Add<UI.Image>("Selection", button.transform, null, false).gameObject;
                // Only list boosters get a counter with an Amount text.
                if (type != BoosterButtonType.Equipment)
                {
                    b.CounterCircle = Obj("Counter", button.transform, true, false).transform;
                    Text("Amount", b.CounterCircle);
                }
                // The CanvasGroup sits on a child named Cover.
                b.CoverCanvas = Add<CanvasGroup>("Cover", button.transform);
                b.FadeAnimation = Add<Animation>(button.gameObject);
            });
        }

        // A shop tab of boosters: each item button holds its icon (child 0) and its price tag (child 1) with the price text.
        private static void ShopCategory(ShopManager shop, int index, string[] names)
        {
            var panel = shop.ItemCategoryPanels[index];
            var category = Add<ShopCategoryScript>(panel, c =>
            {
                c.Shop = shop;
                c.CategoryIndex = index;
                // Icons, names and empty descriptions all follow the names array, so item i has
                // icon i.
                c.ItemIcons = names.Select(n => Sprite(n)).ToArray();
                c.ItemNames = names;
                c.ItemDescriptions = names.Select(_ => string.Empty).ToArray();
                c.ItemButtonsHolder = panel.transform;
            });
            for (int i = 0; i < names.Length; i++)
            {
                // Copied on each pass so each button passes its own item index.
                int item = i;
                var button = Button("Shop Item " + names[i], panel.transform, () => category.ItemButtonPressed(item));
                Image("Icon", button.transform, names[i]);
                Text("Price", Obj("Price Tag", button.transform).transform);
            }
        }

        // A real-money product button; the store's product id is "ixnotec." and the item's name.
        private static void Product(Transform panel, string id)
        {
            // The product button shows the sprite named after the id.
            var button = Button("Product " + id, panel);
            var image = button.GetComponent<UI.Image>();
            image.sprite = Sprite(id);
            var product = Add<PurchaseButton>(button.gameObject);
            // For "gloves5", the id becomes the fixed prefix followed by gloves5.
            Set(product, "_id", "ixnotec." + id);
            Set(product, "_buyButton", button);
            Set(product, "_price", Text("Price", button.transform));
            Set(product, "_image", image);
        }

        private static GameObject CatVersion(string name, Transform parent, bool sitting)
        {
            var version = Obj(name, parent, true, false);
            if (sitting)
            {
                var eyes = Obj("Eyes", version.transform).transform;
                var eyeEnd = Obj("Eye End Point", version.transform).transform;
                // The eye end point is four units along local x from the version's origin.
                eyeEnd.localPosition = new Vector3(4, 0, 0);
                var sit = Add<CatSitController>(version);
                Set(sit, "_eyes", eyes);
                Set(sit, "_eyeEndPoint", eyeEnd);
                Set(sit, "_mouthAnim", Add<Animation>("Mouth", version.transform));
                Set(sit, "_eyebrownAnim", Add<Animation>("Eyebrows", version.transform));
            }
            return version;
        }

        private static List<GameObject> Quotes(Transform holder, int first, int count)
        {
            // Numbers quotes from first + 1: first 0 with count 10 yields Quote 1 to Quote 10.
            return Enumerable.Range(first + 1, count)
                .Select(i => Add<UI.Image>("Quote " + i, holder, q => q.sprite = Sprite("Quote " + i), false).gameObject).ToList();
        }

        private static SuggestQuestionAnswerScript Answer(string name, Transform parent)
        {
            var answer = Obj(name, parent);
            var input = Input(name + " Text", answer.transform);
            var answerScript = Add<SuggestQuestionAnswerScript>(answer);
            Set(answerScript, "_inputField", input);
            // The input field's own Image serves as the answer's button image, and the Correct
            // button is its select button.
            Set(answerScript, "_buttonImage", input.GetComponent<UI.Image>());
            Set(answerScript, "_selectButton", Button(name + " Correct", answer.transform));
            return answerScript;
        }

        private static List<Sprite> Sprites(string name, int count)
        {
            // Numbering starts at 1 after a space: "Shop Achievement" with 10 gives Shop
            // Achievement 1 to Shop Achievement 10.
            return Enumerable.Range(1, count).Select(i => Sprite(name + " " + i)).ToList();
        }
    }
}
