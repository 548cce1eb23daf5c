// The game and Baikoh tutorials, matchmaking, the duel against the AI, Baikoh.
using System.Linq;
using System.Text.RegularExpressions;
using IxnoTec.Lib.Util;
using IxnoTec.Protocol;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Most tests start from Game.Veteran, a signed-in player past the lobby tutorial. They check
    /// the active scene, the text the look command prints, GamePrefs on the client and the master's
    /// record from Game.User().
    /// </summary>
    public class GameJobTests
    {
        /// <summary>
        /// The name of the active scene, compared with scene names such as "Game Scene" or "Lobby
        /// Scene".
        /// </summary>
        private static string Scene => SceneManager.GetActiveScene().name;

        // Plays the duel as a player would: the tutorial's buttons, the right answer, the first booster; returns the result screen.
        private static string PlayDuel(Game game, bool useBooster)
        {
            // Each pass that does not find the result screen ends with a half-second wait. So 200
            // passes allow about 100 seconds of game time before the duel is given up.
            for (int i = 0; i < 200; i++)
            {
                string screen = game.Look();
                if (screen.Contains("[text] Game Result:"))
                    return screen;
                // The checks run in order. A tutorial Continue button is always dismissed before
                // anything else. The booster is clicked only when its button line has an
                // angle-bracketed part, as the regex requires. An answer is clicked only while an
                // Answer 1 button is shown.
                var next = Regex.Match(screen, @"\[button\] (Game Part \d Continue)");
                var question = Regex.Match(screen, @"\[text\] Question Text: (.+)");
                if (next.Success)
                    game.Do("click " + next.Groups[1].Value);
                else if (useBooster && Regex.IsMatch(screen, @"\[button\] Booster 1 [^\n]*<[^\n]*>\n"))
                    game.Do("click Booster 1");
                else if (question.Success && Regex.IsMatch(screen, @"\[button\] Answer 1\n"))
                {
                    // The question is looked up on the master by its shown text, and its first
                    // stored answer is taken as the one to click. If that answer is shown as
                    // "Answer Text 3: …", the command becomes "click Answer 3". An unknown
                    // question clicks Answer 1.
                    var asked = Game.Master.Questions.SingleOrDefault(q => q.Text == question.Groups[1].Value);
                    var right = asked == null ? null : Regex.Match(screen, @"Answer Text (\d): " + Regex.Escape(asked.Answers[0]) + "\n");
                    game.Do("click Answer " + (right == null ? "1" : right.Groups[1].Value));
                }
                game.Do("wait 0.5");
            }
            // The last screen goes into the failure message, so a stuck tutorial part or dialog
            // can be seen.
            throw new Xunit.Sdk.XunitException("the duel did not end: " + game.Look());
        }

        [Fact]
        public void MatchmakingShowsTheSearchAndFallsBackToTheAiDuel()
        {
            var game = Game.Veteran();
            game.Do("click Duel");
            // The start button's handler is called directly; it must show the search UI, which
            // Cancel Search then hides.
            LobbySceneManager.Instance.StartButtonPressed();
            Assert.True(OpponentSearchManager.Instance.SearchUI.activeSelf);
            game.Do("click Cancel Search");
            Assert.False(OpponentSearchManager.Instance.SearchUI.activeSelf);

            // After the cancelled search, the log must show the failed game creation and the game
            // must move to a single-player duel. The non-blank Player 2 name shows that an
            // opponent was filled in.
            game.Do("wait 3");
            Assert.Contains("Failed to create a game", game.Log.ToString());
            Assert.Equal("Game Scene", Scene);
            Assert.False(MatchDataScript.IsMultiplayer);
            Assert.Matches(@"\[text\] Player 2 Name: \S", game.Look());
        }

        [Fact]
        public void DuelAgainstTheAiPlaysItsRoundsAndRewards()
        {
            var game = Game.Veteran();
            // Booster 0 (Button) is equipped into start slot 0, so Equipment[0] holds its index 0.
            // The 8 seconds let the game scene load and the round begin.
            game.Do("click Duel", "click Start Button Booster", "click Start Slot 0", "click Play", "wait 8");
            Assert.Equal(0, GamePrefs.Equipment[0]);
            Assert.Matches(@"Round Category: \S", game.Look());
            Assert.Matches(@"Timer Text: \d+", game.Look());
            game.Do("click Emotes", "click Emote 0");
            Assert.Contains("Player 1 Emote", game.Look());

            // A glove is charged for a loss once the glove timer's second has passed.
            GamePrefs.GlovesTimer = Utils.GetCurrentTimestamp() - 1;
            string result = PlayDuel(game, true);
            // A veteran starts with one Button booster, so using it in the duel leaves 0 on both
            // the client and the master.
            Assert.Equal(0, GamePrefs.ActionBoosters[0]);
            Assert.Equal(0, Game.User().Boosters[0]);
            int reward = int.Parse(Regex.Match(result, @"Game Reward: (\d+)").Groups[1].Value);
            bool won = result.Contains("ПОБЕДА!");
            // The 300 raccoons from skipping the tutorial plus the shown reward: a reward of 40
            // gives 340, on the client and on the master alike.
            Assert.Equal(300 + reward, GamePrefs.Coins.Value);
            Assert.Equal((1, won ? 1 : 0), (GamePrefs.DuelsPlayed, GamePrefs.DuelsWon));
            Assert.Equal((1, 300 + reward), (Game.User().Statistics.DuelsPlayed, Game.User().Profile.Raccoons));
            // PlayDuel clicks the answer it finds on the master, so every answer counted as done
            // is also counted as correct.
            Assert.True(GamePrefs.CategoryAnswersDone.Sum() >= 5);
            Assert.Equal(GamePrefs.CategoryAnswersDone.Sum(), GamePrefs.CategoryAnswersCorrect.Sum());
            // A veteran holds 5 gloves; a win keeps them and a loss, with the timer set just past,
            // takes one, leaving 4.
            Assert.Equal(won ? 5 : 4, GamePrefs.Gloves.Value);

            // A booster animation still running as the scene changes holds up none in the next duel; there a wrong
            // answer with an unused extra attempt (a distractor) still ends the round when the time runs out.
            PlayersManager.Instance.AddMainAnimation(EquipmentList.Button);
            game.Do("click To Lobby", "wait 2");
            Assert.Equal("Lobby Scene", Scene);
            game.Do("click Duel", "click Play", "wait 8");
            PlayersManager.Instance.AddMainAnimation(EquipmentList.Button);
            Assert.True(PlayersManager.Instance.MainAnimations[0].gameObject.activeSelf);
            // CorrectIndex is treated as 0-based here, and the expression picks the next answer as
            // a 1-based button. For CorrectIndex 3, (3 + 1) % 4 + 1 gives 1, the button of index
            // 0, which is a wrong answer.
            game.Do("click Answer " + ((QuestionsManager.CorrectIndex + 1) % 4 + 1));
            QuestionsManager.Instance.AddAttempt(1);
            // Thirty seconds let the round's timer run out even though an attempt is left, and
            // exactly one round must be counted as finished.
            game.Do("wait 30");
            Assert.Equal(1, GameManager.RoundsFinished);
        }

        [Fact]
        public void GameTutorialRunsThroughTheFirstDuel()
        {
            var game = Game.Veteran();
            // Resetting the game tutorial from the lobby makes the next duel the tutorial duel.
            // The 12 seconds let the scene load and the first part's Continue button appear.
            game.Do("click Reset Game Tutorial", "click Duel", "click Play", "wait 12");
            Assert.Equal("Game Scene", Scene);
            Assert.Contains("[button] Game Part 1 Continue", game.Look());
            PlayDuel(game, true);
            Assert.True(GamePrefs.GameTutorialEnded);
            Assert.Contains(Analytics.SentEvents, e => e.Key == "Tutorial.GameTutorialEnded");
            // The tutorial duel ends the tutorial but is not counted in DuelsPlayed.
            Assert.Equal(0, GamePrefs.DuelsPlayed);
        }

        [Fact]
        public void BaikohRoundIsTimedRewardedAndReported()
        {
            var game = Game.Veteran();
            game.Do("click Baikoh", "click Start Baikoh", "wait 2");
            Assert.Equal("Baikoh Scene", Scene);
            // Starting a round stores a Baikoh timer on the master's profile, which later keeps
            // the Baikoh button disabled.
            Assert.NotEqual("", Game.User().Profile.BaikohTimer);
            // Escape opens the leave dialog and Back To Baikoh closes it. The timer range allows
            // for the seconds waited since the round began.
            game.Do("key Escape", "wait 1");
            Assert.Contains("Leave Baikoh", game.Look());
            game.Do("click Back To Baikoh", "wait 5");
            Assert.DoesNotContain("Leave Baikoh", game.Look());
            Assert.InRange(int.Parse(Regex.Match(game.Look(), @"Timer Text: (\d+)").Groups[1].Value), 50, 55);

            // Sixty seconds end the round. No words were entered, so the result shows zero
            // collected, and the played count rises to 1 on the client and on the master.
            game.Do("wait 60");
            Assert.Contains("Collected: СОБРАНО 0 СЛОВ!", game.Look());
            Assert.Equal((1, 1), (GamePrefs.BaikohPlayed, Game.User().Statistics.BaikohPlayed));
            game.Do("click Round Result Tap", "wait 3");
            Assert.Equal("Lobby Scene", Scene);
            Assert.Contains("[button] Baikoh \"Байкох\" (disabled)", game.Look());

            // Even a direct call to StartBaikoh must not leave the lobby while the Baikoh timer
            // set by the first round is running.
            LobbySceneManager.Instance.StartBaikoh();
            game.Do("wait 1");
            Assert.Equal("Lobby Scene", Scene);
        }

        [Fact]
        public void BaikohTutorialLocksTheTimerUntilItEnds()
        {
            var game = Game.Veteran();
            game.Do("click Reset Additional Tutorials", "click Baikoh", "click Start Baikoh", "wait 12");
            // Across all four tutorial parts the timer stays at 60, although 12 seconds pass
            // before each Continue.
            for (int part = 1; part <= 4; part++)
            {
                Assert.Contains("Timer Text: 60", game.Look());
                game.Do("click Baikoh Part " + part + " Continue", "wait 12");
            }
            // Only after the fourth part does the clock run. The last 12-second wait takes it to
            // 48, inside the 40s.
            Assert.Matches(@"Timer Text: 4\d", game.Look());
            game.Do("wait 50");
            Assert.True(GamePrefs.BaikohTutorialEnded);
            Assert.Contains(Analytics.SentEvents, e => e.Key == "Tutorial.BaikohTutorialEnded");
        }
    }
}
