// Part of the start (Host/): builds "Game Scene" in code - the duel: players, question with its four answer
// panels, categories, round announcement, timer, booster slots, the game tutorial and the result screen prefab.
using System.Linq;
using IxnoTec.Lib;
using IxnoTec.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Builds the duel scene by creating objects with the SceneKit helpers. Each component's fields
    /// are filled in its init callback, linking managers to the objects they drive.
    /// </summary>
    public static class GameScene
    {
        public static void Build()
        {
            MainCamera();
            var canvas = Add<Canvas>("Canvas", null).transform;
            // Resources.Load returns null when no AvatarsStore asset is found under a Resources
            // folder.
            Add<AvatarManager>(Obj("Avatar Manager", null, false), m => m.AvatarsStore = Resources.Load<AvatarsStore>("AvatarsStore"));

            // The manager gets the finish screen's transform, so the prefab is built before this
            // line finishes.
            Add<GameManager>(Obj("Game Manager", null, false), g => g.GameSceneFinishUI = FinishPrefab().transform);

            Add<CategoriesManager>(Obj("Categories", null, false), c =>
            {
                // Uses the stored category names once CategoriesStore is initialized. Otherwise it
                // uses twelve placeholders, "Category 1" to "Category 12", matching the twelve
                // sprites loaded for each list below.
                c.CategoryNames = CategoriesStore.IsInitialized() ? CategoriesStore.GetAllNames().ToArray()
                    : Enumerable.Range(1, 12).Select(i => "Category " + i).ToArray();
                c.CategorySprites = Sprites("Category ", 12);
                c.CategorySpritesTransparent = Sprites("Category Transparent ", 12);
                // A template carrying a SpriteRenderer and a CategoryController, handed to the
                // manager as CategoryPrefab.
                var prefab = Engine.CreatePrefab("Category");
                prefab.AddComponent<SpriteRenderer>();
                prefab.AddComponent<CategoryController>();
                c.CategoryPrefab = prefab.transform;
                c.Arrows = new[] { Image("Left Arrow", canvas).gameObject, Image("Right Arrow", canvas).gameObject };
                // Both arrows start inactive.
                foreach (var arrow in c.Arrows)
                    arrow.SetActive(false);
            });

            var players = Add<PlayersManager>(Obj("Players", canvas), m =>
            {
                m.NamesStore = Resources.Load<AINamesStore>("AINamesStore");
                m.Player1 = Player("Player 1", canvas, 1);
                m.Player2 = Player("Player 2", canvas, 2);
                // Each player points at the other.
                m.Player1.OtherPlayer = m.Player2;
                m.Player2.OtherPlayer = m.Player1;
                // Nine animators and nine enemy booster images, indexed 0 to 8 and named after
                // (EquipmentList)i, so index i belongs to that booster.
                m.MainAnimations = Enumerable.Range(0, 9).Select(i => Add<Animator>("Booster Animation " + (EquipmentList)i, canvas, null, false)).ToArray();
                // The CanvasGroup goes on Player 2's avatar object, created inside Player.
                m.EnemyAvatarCanvas = m.Player2.Avatar.gameObject.AddComponent<CanvasGroup>();
                m.EnemyBoosters = Enumerable.Range(0, 9).Select(i => Add<Image>("Enemy Booster " + (EquipmentList)i, canvas, null, false)).ToArray();
            });

            // The primary player's emotes: the panel button and one button per emote.
            var player1 = players.Player1;
            Button("Emotes", canvas, player1.ShowEmotesPanel);
            for (int i = 0; i < 6; i++)
            {
                // Copied on each pass so that each lambda keeps its own index. Capturing i would
                // make every emote button pass 6 after the loop ends.
                int emote = i;
                // EmotePanelAnimation exists only for the primary player, and player 1 is primary,
                // so the emote buttons go under its panel.
                Button("Emote " + i, player1.EmotePanelAnimation.transform, () => player1.Emote(emote));
            }

            Add<QuestionsManager>(Obj("Question", canvas), q =>
            {
                q.QuestionAnimation = q.gameObject.AddComponent<Animation>();
                q.QuestionText = Add<TextGeneratorScript>(Text("Question Text", q.transform).gameObject);
                // Four panels with AnswerIndex 0 to 3, named Answer Panel 1 to 4.
                q.Answers = Enumerable.Range(0, 4).Select(i => Answer(i, q.transform)).ToArray();
            });

            Add<RoundAnnouncementScript>(Obj("Round Announcement", canvas), r =>
            {
                r.gameObject.AddComponent<Animation>();
                r.RoundImagesHolder = Obj("Round Images", r.transform).transform;
                // Six images, Round 1 to Round 6, all made inactive under the holder the script is
                // given.
                for (int i = 1; i <= 6; i++)
                    Image("Round " + i, r.RoundImagesHolder, "Round " + i).gameObject.SetActive(false);
                r.CategoryText = Text("Round Category", r.transform);
                r.CategoryImage = Image("Round Category Image", r.transform);
            });

            Add<TimerScript>(Obj("Timer", canvas), t =>
            {
                t.gameObject.AddComponent<Animation>();
                t.TimerText = Text("Timer Text", t.transform);
                t.TimerImage = Image("Timer Image", t.transform);
            });

            Add<BoostersManager>(Obj("Boosters Manager", null, false), b =>
            {
                // Sprites named after the nine EquipmentList values, in enum order.
                b.BoosterSprites = Enumerable.Range(0, 9).Select(i => Sprite(((EquipmentList)i).ToString())).ToArray();
                b.BoostersUI = Obj("Boosters", canvas).transform;
                b.BoostersUI.gameObject.AddComponent<CanvasGroup>();
                // Two pages in a horizontal snap scroll: the action slots, then the category slots.
                var scroll = Scroll("Boosters Scroll", b.BoostersUI, true, false);
                Add<ScrollSnapRect>(scroll.gameObject, s =>
                {
                    // Two columns and one row, one column per page below.
                    s.PositionsMatrix = new Vector2(2, 1);
                    s.FastSwipeMinDistance = new Vector2(0.05f, 0.05f);
                    s.FastSwipeMaxDistance = new Vector2(0.5f, 0.5f);
                });
                var pages = new[] { Obj("Action Boosters", scroll.content).transform, Obj("Category Boosters", scroll.content).transform };
                // Slot i goes to page i / 3: slots 0-2 go to Action Boosters and 3-5 to Category
                // Boosters. This matches the type that BoosterSlot picks with slot < 3.
                b.ButtonsScripts = Enumerable.Range(0, 6).Select(i => BoosterSlot(b, i, pages[i / 3])).ToArray();
            });

            // The game tutorial, parts in the order TutorialController walks them.
            var tutorial = Obj("Game Tutorial", canvas);
            // Parts 1, 3 and 5 get the cat, cloud and buttons from CatPart; 2 and 4 are bare; 6
            // adds a mask and two arrows.
            var parts = new AbstractTutorialPart[]
            {
                CatPart<GamePart1>("Game Part 1", tutorial.transform),
                Add<GamePart2>("Game Part 2", tutorial.transform, null, false),
                CatPart<GamePart3>("Game Part 3", tutorial.transform),
                Add<GamePart4>("Game Part 4", tutorial.transform, null, false),
                CatPart<GamePart5>("Game Part 5", tutorial.transform),
                Add<GamePart6>("Game Part 6", tutorial.transform, p =>
                {
                    p.Manager = Mask(p.transform);
                    p.Arrow1 = Obj("Arrow 1", p.transform, true, false);
                    p.Arrow2 = Obj("Arrow 2", p.transform, true, false);
                }, false),
            };
            // The controller's parts array is assigned by field name through Set.
            Set(Add<TutorialController>(tutorial), "_parts", parts);
        }

        private static PlayerScript Player(string name, Transform canvas, int index)
        {
            var go = Obj(name, canvas);
            return Add<PlayerScript>(go, p =>
            {
                p.PlayerIndex = index;
                // Only index 1 is primary.
                p.IsPrimary = index == 1;
                p.PlayerNameText = Text(name + " Name", go.transform);
                p.Avatar = Image(name + " Avatar", go.transform);
                p.EmoteSprites = Sprites("Emote ", 6);
                p.EmoteImage = Image(name + " Emote", go.transform);
                p.EmoteAnimation = p.EmoteImage.gameObject.AddComponent<Animation>();
                // Only the primary player gets an emote panel.
                if (p.IsPrimary)
                    p.EmotePanelAnimation = Add<Animation>(name + " Emote Panel", go.transform);
                p.PointsText = Text(name + " Points", go.transform, "0");
                p.PointsGainAnimator = Add<TextAnimatorScript>(Text(name + " Points Gain", go.transform).gameObject);
                p.Green = Color.green;
                p.Red = Color.red;
                // Three answer-state sprites and five round images, each starting on the Answer
                // State 0 sprite.
                p.ProgressMeter = Add<PlayerProgressScript>(name + " Progress", go.transform, m =>
                {
                    m.StateSprites = Sprites("Answer State ", 3);
                    m.StateImages = Enumerable.Range(1, 5).Select(i => Image(name + " Round " + i, m.transform, "Answer State 0")).ToArray();
                });
            });
        }

        // An answer panel in the shape AnswerPanelScript reads: child 0 holds the button, two triangles and the text.
        private static AnswerPanelScript Answer(int index, Transform parent)
        {
            var go = Obj("Answer Panel " + (index + 1), parent);
            var panel = Obj("Panel", go.transform);
            panel.AddComponent<Animation>();
            panel.AddComponent<CanvasGroup>();
            // Colors for the plain, correct, wrong and opponent-chosen states.
            var answer = Add<AnswerPanelScript>(go, a =>
            {
                a.AnswerIndex = index;
                a.BaseColor = Color.white;
                a.CorrectColor = Color.green;
                a.WrongColor = Color.red;
                a.EnemySelectedColor = Color.yellow;
            });
            // Created non-interactable, so "click Answer 1" reports that it cannot be pressed
            // until the game turns it on.
            Button("Answer " + (index + 1), panel.transform, answer.Pressed).interactable = false;
            // Both triangles start inactive.
            Image("Player Triangle " + (index + 1), panel.transform).gameObject.SetActive(false);
            Image("Enemy Triangle " + (index + 1), panel.transform).gameObject.SetActive(false);
            answer.AnswerText = Add<TextGeneratorScript>(Text("Answer Text " + (index + 1), panel.transform).gameObject);
            return answer;
        }

        private static BoosterButtonScript BoosterSlot(BoostersManager manager, int slot, Transform page)
        {
            // Objects are numbered from 1, SlotIndex from 0.
            var go = Obj("Booster Slot " + (slot + 1), page);
            var script = Add<BoosterButtonScript>(go, s =>
            {
                // Slots 0-2 are Action, 3-5 Category.
                s.Type = slot < 3 ? BoosterButtonType.Action : BoosterButtonType.Category;
                s.SlotIndex = slot;
                s.CoverCanvas = go.AddComponent<CanvasGroup>();
                s.FadeAnimation = go.AddComponent<Animation>();
                s.SelectImage = Image("Selection", go.transform).gameObject;
                s.SelectImage.SetActive(false);
            });
            // The button is made after Add returns, so script is already set when the lambda runs;
            // a press hands this slot to the manager.
            script.ObjectButton = Button("Booster " + (slot + 1), go.transform, () => manager.BoosterButtonPressed(script));
            // The Image on the button's own object.
            script.ObjectImage = script.ObjectButton.GetComponent<Image>();
            return script;
        }

        // A tutorial part (hidden until shown) with the cat, its cloud, the background that takes the tap and the continue button.
        private static T CatPart<T>(string name, Transform parent) where T : AbstractTutorialPart
        {
            return Add<T>(name, parent, p =>
            {
                // Fields are set by name through Set, because the part is known here only as T.
                Set(p, "BackgroundButton", Button(name + " Background", p.transform));
                // The continue button looks up the TutorialController singleton at click time, so
                // it needs no controller reference at build time.
                Set(p, "ContinueButton", Button(name + " Continue", p.transform, () => MonoSingleton<TutorialController>.Instance.NextPart(), "Продолжить", false).gameObject);
                Set(p, "Cat", Rect(Image(name + " Cat", p.transform, "Cat")));
                Set(p, "CatEndPoint", Rect(Obj(name + " Cat End", p.transform)));
                var cloud = Image(name + " Cloud", p.transform, "Cloud").gameObject;
                // The cloud starts inactive.
                cloud.SetActive(false);
                Set(p, "Cloud", Rect(cloud));
            }, false);
        }

        // The result screen that GameManager instantiates at the start of a duel.
        private static GameObject FinishPrefab()
        {
            var prefab = Prefab("Game Finish UI");
            var t = prefab.transform;
            Add<GameSceneFinishManager>(prefab, f =>
            {
                // Won, Lost and Disconnected panels, in that order.
                f.CatReactionPanels = new[] { "Cat Won", "Cat Lost", "Cat Disconnected" }
                    .Select(n => Obj(n, t, true, false)).ToArray();
                f.GameResultText = Text("Game Result", t);
                f.GameRewardText = Text("Game Reward", t);
                f.PlayerNames = new[] { Text("Result Name 1", t), Text("Result Name 2", t) };
                f.PlayerPoints = new[] { Text("Result Points 1", t), Text("Result Points 2", t) };
            });
            // Calls whichever GameSceneFinishManager is Instance when clicked, not a component
            // captured at build time.
            Button("To Lobby", t, () => GameSceneFinishManager.Instance.ToLobby(), "В лобби");
            return prefab;
        }
    }
}
