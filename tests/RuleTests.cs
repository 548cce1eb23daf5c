// The rules the jobs rest on, each through the game's own code.
using System.Collections.Generic;
using System.IO;
using Barebones.Networking;
using IxnoTec.Lib.Util;
using IxnoTec.Lib.ChameleonVariables;
using IxnoTec.Protocol;
using IxnoTec.Server.Cache;
using IxnoTec.Server.Database.Tables;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Checks the building blocks the jobs rely on, calling the game's own classes directly instead
    /// of clicking through screens.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Writes sent to bytes with ToBytes, then reads those bytes into received through an
        /// EndianBinaryReader over a MemoryStream. Matching fields prove that writer and reader
        /// agree on the order and type of every field, and received is returned so one call can
        /// build and check a packet.
        /// </summary>
        private static T Cross<T>(SerializablePacket sent, T received) where T : SerializablePacket
        {
            received.FromBinaryReader(new EndianBinaryReader(new MemoryStream(sent.ToBytes())));
            return received;
        }

        [Fact]
        public void PacketsReadBackEachFieldInOrder()
        {
            // GlovesTimer goes out null and comes back as "", so a null string is written as
            // empty, while the other two timers keep their values.
            var user = Cross(new UserPacket { UserId = 7, Gloves = 3, Raccoons = 250, AvatarId = 4, Username = "Кот", BaikohTimer = "100", GlovesTimer = null, DailyBonusTimer = "300" }, new UserPacket());
            Assert.Equal((7, 3, 250, 4, "Кот"), (user.UserId, user.Gloves, user.Raccoons, user.AvatarId, user.Username));
            Assert.Equal(("100", "", "300"), (user.BaikohTimer, user.GlovesTimer, user.DailyBonusTimer));

            // Both dictionaries come back with their string keys and values, and the seven ints
            // are checked in one tuple so that any field that swapped places would fail.
            var stats = Cross(new UserStatisticsPacket
            {
                UserId = 1, BaikohPlayed = 2, BaikohEarned = 3, SuggestedQuestionsCount = 4, CountInvitedSocialFriends = 5, DuelsPlayed = 6, DuelsWon = 7,
                CategoryAnswersDone = new Dictionary<string, string> { { "0", "12" } }, CategoryAnswersCorrect = new Dictionary<string, string> { { "11", "9" } }
            }, new UserStatisticsPacket());
            Assert.Equal((1, 2, 3, 4, 5, 6, 7), (stats.UserId, stats.BaikohPlayed, stats.BaikohEarned, stats.SuggestedQuestionsCount, stats.CountInvitedSocialFriends, stats.DuelsPlayed, stats.DuelsWon));
            Assert.Equal("12", stats.CategoryAnswersDone["0"]);
            Assert.Equal("9", stats.CategoryAnswersCorrect["11"]);

            // Boosters is added to right after construction, so the constructor must create the
            // list; the same holds for UserDailyRewardPacket and CategoriesPacket below.
            var inventory = new UserInventoryPacket { UserId = 5, PlatformId = "g1" };
            inventory.Boosters.Add(new UserInventoryPacket.Booster { BoosterId = 10, Count = 2, Name = "История", Price = 40 });
            inventory = Cross(inventory, new UserInventoryPacket());
            Assert.Equal((5, "g1"), (inventory.UserId, inventory.PlatformId));
            Assert.Equal((10, 2, "История", 40), (inventory.Boosters[0].BoosterId, inventory.Boosters[0].Count, inventory.Boosters[0].Name, inventory.Boosters[0].Price));

            // GameResultPacket(12) sets GameId, and the receiver is built with 0, so the 12 read
            // back comes from the bytes. UsersGames is keyed by user id 3. AddRound maps to
            // RoundNumber 1, QuestionId 101, AnswerId 404 and Created 1700000000000; that last
            // value is above the int range, so Created must travel as 64 bits.
            var result = new GameResultPacket(12);
            var game = new GameResultPacket.UserGame(3) { Coins = 40, Result = GameResultPacket.UserGameResult.Win };
            game.AddRound(1, 101, 404, 1700000000000);
            result.UsersGames.Add(3, game);
            result = Cross(result, new GameResultPacket(0));
            Assert.Equal(12, result.GameId);
            var round = result.UsersGames[3].Rounds[0];
            Assert.Equal((40, GameResultPacket.UserGameResult.Win), (result.UsersGames[3].Coins, result.UsersGames[3].Result));
            Assert.Equal((1, 101, 404, 1700000000000), (round.RoundNumber, round.QuestionId, round.AnswerId, round.Created));

            // Both four-element arrays come back equal element by element, with CorrectIdx 3 and
            // NextCategoryIdx 5 kept apart from them.
            var question = Cross(new QuestionPacket { CategoryId = 2, QuestionId = 9, Question = "Q?", CorrectIdx = 3, AnswerIds = new[] { 1, 2, 3, 4 }, Answers = new[] { "a", "b", "c", "d" }, NextCategoryIdx = 5 }, new QuestionPacket());
            Assert.Equal((2, 9, "Q?", 3, 5), (question.CategoryId, question.QuestionId, question.Question, question.CorrectIdx, question.NextCategoryIdx));
            Assert.Equal(new[] { 1, 2, 3, 4 }, question.AnswerIds);
            Assert.Equal(new[] { "a", "b", "c", "d" }, question.Answers);

            var init = Cross(new SingleplayerInitPacket { CategoriesList = new List<Category> { new Category(1, "История") }, InitCategories = new[] { 0, 4, 7 }, CategorySide = 2, AIBoosters = new[] { 1, 2, 3 } }, new SingleplayerInitPacket());
            Assert.Equal((1, "История"), (init.CategoriesList[0].Id, init.CategoriesList[0].Name));
            Assert.Equal(new[] { 0, 4, 7 }, init.InitCategories);
            Assert.Equal(2, init.CategorySide);
            Assert.Equal(new[] { 1, 2, 3 }, init.AIBoosters);

            var proposed = Cross(new ProposedQuestionPacket { UserId = 1, CategoryId = 4, QuestionDescription = "Q", Answers = new[] { "a", "b", "c", "d" }, RightAnswerIndex = 2 }, new ProposedQuestionPacket());
            // RightAnswerIndex is compared with (byte)2, so it is read back as a byte and not as
            // an int.
            Assert.Equal((1, 4, "Q", (byte)2), (proposed.UserId, proposed.CategoryId, proposed.QuestionDescription, proposed.RightAnswerIndex));
            Assert.Equal(new[] { "a", "b", "c", "d" }, proposed.Answers);

            var purchase = Cross(new PurchaseInfoPacket { UserId = 1, PurchasedItemId = "item", Store = "store", TransactionId = "t", BuyedRaccoons = 500, BuyedGloves = 3, IsGoldGloveBuyed = false, IsGoldCubeBuyed = true }, new PurchaseInfoPacket());
            Assert.Equal((1, "item", "store", "t", 500, 3, false, true), (purchase.UserId, purchase.PurchasedItemId, purchase.Store, purchase.TransactionId, purchase.BuyedRaccoons, purchase.BuyedGloves, purchase.IsGoldGloveBuyed, purchase.IsGoldCubeBuyed));

            var daily = new UserDailyRewardPacket { Timer = 1700000000 };
            daily.Boosters.Add(new UserDailyRewardPacket.Booster { BoosterId = 4, Count = 1 });
            daily = Cross(daily, new UserDailyRewardPacket());
            // The expected Timer is the long literal 1700000000L, so the tuple match needs Timer
            // to read back as a long.
            Assert.Equal((1700000000L, 4, 1), (daily.Timer, daily.Boosters[0].BoosterId, daily.Boosters[0].Count));

            var categories = new CategoriesPacket();
            categories.Categories.Add(new Category(12, "Музыка"));
            Assert.Equal("Музыка", Cross(categories, new CategoriesPacket()).Categories[0].Name);

            // Four small two-field packets, each with different values, so that a swap between
            // UserId and the second field would show.
            var baikoh = Cross(new BaikohResultPacket { UserId = 3, BaikohEarned = 17 }, new BaikohResultPacket());
            Assert.Equal((3, 17), (baikoh.UserId, baikoh.BaikohEarned));
            var equip = Cross(new EquipAvatarPacket { UserId = 3, AvatarId = 5 }, new EquipAvatarPacket());
            Assert.Equal((3, 5), (equip.UserId, equip.AvatarId));
            var avatar = Cross(new PurchaseAvatarPacket { UserId = 3, AvatarId = 6 }, new PurchaseAvatarPacket());
            Assert.Equal((3, 6), (avatar.UserId, avatar.AvatarId));
            var booster = Cross(new PurchaseBoosterPacket { UserId = 3, BoosterId = 8 }, new PurchaseBoosterPacket());
            Assert.Equal((3, 8), (booster.UserId, booster.BoosterId));
        }

        [Fact]
        public void ChameleonIntDoesIntArithmetic()
        {
            // With 7 and 2: the sum is 9, the difference 5, the product 14, and 7 / 2 gives 3,
            // because integer division truncates 3.5. The remainder 1 is compared straight with an
            // int. Mixed forms work with the int on either side: 3 + 7 = 10, 3 - 7 = -4 and 7 - 1
            // = 6.
            var a = new IntChameleon(7);
            var b = new IntChameleon(2);
            Assert.Equal(9, (a + b).Value);
            Assert.Equal(5, (a - b).Value);
            Assert.Equal(14, (a * b).Value);
            Assert.Equal(3, (a / b).Value);
            Assert.Equal(1, a % b);
            Assert.Equal(10, (3 + a).Value);
            Assert.Equal(-4, (3 - a).Value);
            Assert.Equal(6, (a - 1).Value);
            // After ++ and -- the values are 8 and 1. The comparisons mix ints and chameleons on
            // both sides, and a fresh IntChameleon(8) is found in the HashSet, so equality and
            // hashing go by value.
            a++;
            b--;
            Assert.Equal((8, 1), (a.Value, b.Value));
            Assert.True(a > b && b < a && a >= 8 && 8 <= a && a == 8 && a != b && 2 > b);
            Assert.Contains(new IntChameleon(8), new HashSet<IntChameleon> { a });
            Assert.Equal("8", a.ToString());
        }

        [Fact]
        public void CallbackCounterTriggersAtItsCount()
        {
            // The once counter with count 2 fires at the second of five calls and not again. The
            // cyclic one fires at calls 2 and 4, which gives 2. OnChanged last reports 5, so the
            // count keeps rising past the trigger.
            var once = new CallbackCounter(2);
            var cyclic = new CallbackCounter(2, true);
            int onceFired = 0, cyclicFired = 0, lastCount = -1;
            once.OnTriggered += () => onceFired++;
            once.OnChanged += c => lastCount = c;
            cyclic.OnTriggered += () => cyclicFired++;
            for (int i = 0; i < 5; i++)
            {
                once.Callback();
                cyclic.Callback();
            }
            Assert.Equal((1, 2, 5), (onceFired, cyclicFired, lastCount));

            // Set(3, 3) reports 3 through OnChanged, but the once counter, which has already
            // fired, does not fire again.
            once.Set(3, 3);
            Assert.Equal((1, 3), (onceFired, lastCount));
        }

        [Fact]
        public void TimerManagerPauseHoldsATimerAndResumeAddsThePausedSpan()
        {
            Game.Reset();
            var timers = TimerManager.Instance;
            int plain = 0, paused = 0, pausedAtOnce = 0, stopped = 0;
            timers.AddTimeout(1f, () => plain++);
            uint p = timers.AddTimeout(1f, () => paused++);
            uint s = timers.AddTimeout(1f, () => stopped++);
            uint self = 0;
            // self is declared before the call because the lambda captures the variable, and it
            // only gets the id once AddTimeout returns. The third-argument callback stops this
            // timer by that id, and stopped staying at 0 shows that its 0.5 s callback never ran.
            self = timers.AddTimeout(0.5f, () => stopped++, covered => timers.StopTimer(self));
            // StopTimer returns true for a live id, and a timer stopped at once never fires.
            Assert.True(timers.StopTimer(timers.AddTimeout(0.5f, () => stopped++)));
            Engine.Run(0.1f);
            // q is added at t = 0.1 and paused at once. By t = 1.5 the plain 1 s timer has fired,
            // while the paused p and q and the stopped s have not.
            uint q = timers.AddTimeout(0.5f, () => pausedAtOnce++);
            Assert.True(timers.Pause(q));
            Engine.Run(0.4f);
            Assert.True(timers.StopTimer(s));
            Assert.True(timers.Pause(p));
            Engine.Run(1f);
            Assert.Equal((1, 0, 0, 0), (plain, paused, pausedAtOnce, stopped));

            // p ran 0.5 s, then was paused from t = 0.5 to t = 1.5, so it is due at 1 + 1 = 2.0. q
            // was paused from t = 0.1 to t = 1.5, so it is due at 0.6 + 1.4 = 2.0. Neither timer
            // fires by t = 1.9, and both fire by t = 2.1.
            timers.Resume(p);
            timers.Resume(q);
            Engine.Run(0.4f);
            Assert.Equal((0, 0), (paused, pausedAtOnce));
            Engine.Run(0.2f);
            Assert.Equal((1, 1), (paused, pausedAtOnce));
            // Pause returns false for p once it has fired.
            Assert.False(timers.Pause(p));
        }

        [Fact]
        public void TransformationManagerTakesAMoveOrScaleStartedAgainInTheSameFrameOrFromItsCallback()
        {
            Game.Reset();
            var moves = TransformationManager.Instance;
            var obj = new GameObject("Moved").transform;
            // Each second Move or Scale, started in the same frame as the first, takes over, and
            // its callback starts a move from right to up. One second covers both 0.2 s legs, and
            // ending at up proves the second call won and that the callback's new move was not
            // dropped.
            moves.Move(obj, Vector2.zero, Vector2.one, 0.2f);
            moves.Move(obj, Vector2.zero, Vector2.right, 0.2f, () => moves.Move(obj, Vector2.right, Vector2.up, 0.2f));
            moves.Scale(obj, Vector2.zero, Vector2.one, 0.2f);
            moves.Scale(obj, Vector2.zero, Vector2.right, 0.2f, () => moves.Scale(obj, Vector2.right, Vector2.up, 0.2f));
            Engine.Run(1f);
            Assert.Equal((Vector2.up, Vector2.up), ((Vector2)obj.localPosition, (Vector2)obj.localScale));
        }

        [Fact]
        public void SqlCacheKeepsAnItemForItsLifetime()
        {
            // An item added with lifetime 0 is already gone: Get returns null and Contains returns
            // false. News can be read either through the constant or through its Key string.
            SqlCacheController.Add(ConstantNames.News, "news");
            SqlCacheController.Add("gone", 0, "old");
            Assert.Equal("news", SqlCacheController.Get<string>(ConstantNames.News));
            Assert.True(SqlCacheController.IsValid(ConstantNames.News.Key));
            Assert.Null(SqlCacheController.Get<string>("gone"));
            Assert.False(SqlCacheController.Contains("gone"));

            // Adding the same key again replaces the value. Remove returns true, after which the
            // key is no longer valid.
            SqlCacheController.Add(ConstantNames.News, "fresh");
            Assert.Equal("fresh", SqlCacheController.Get<string>(ConstantNames.News.Key));
            Assert.True(SqlCacheController.Remove(ConstantNames.News.Key));
            Assert.False(SqlCacheController.IsValid(ConstantNames.News.Key));
        }

        [Fact]
        public void DatabaseConfigBuildsItsConnectionStringFromTheShippedConfig()
        {
            Game.Reset();
            var config = new DatabaseConfig();
            // The host, port and database name from the getters are the same values that make up
            // the connection string.
            Assert.Equal("Server=127.0.0.1;Port=3306;Uid=quiz;Pwd=;Database=quiz;", config.GetConnectionString());
            Assert.Equal(("127.0.0.1", 3306, "quiz"), (config.GetHost(), config.GetPort(), config.GetDatabaseName()));
        }

        [Fact]
        public void TableCollectionsHoldEntitiesWithTheirFields()
        {
            // New is called, yet Count ends at 2 after one Add and one Insert, so New leaves no
            // entity in the collection. Inserting at 0 shifts first to index 1, and an entity
            // stores fields under string keys, with Size counting them.
            var questions = new ProposedQuestionCollection();
            questions.New();
            var first = new ProposedQuestionEntity();
            first["Text"] = "Q";
            questions.Add(first);
            questions.Insert(0, new ProposedQuestionEntity());
            Assert.Equal((2, 1), (questions.Count, questions.IndexOf(first)));
            Assert.Equal("Q", questions[1]["Text"]);
            Assert.True(first.ContainsKey("Text") && first.Size == 1);
            // RemoveAt(0) shifts first back to index 0. Assert.Same checks that the collection
            // holds the same reference.
            questions.RemoveAt(0);
            Assert.Same(first, questions[0]);
        }
    }
}
