/*
 * Runs the server side of a two-player quiz match. Once the game scene becomes active, it checks
 * that both players are present and responding, gets a game id and question categories from the
 * master server, and then drives rounds through the shared Counter. Each time Counter.OnTriggered
 * fires, its handler swaps between StartNextRound, which fetches and broadcasts a question, and
 * FinishRound, which tells both clients the round has ended. Answers and final results are
 * collected in a GameResultPacket. A periodic status check and the player-left event both lead to
 * AbortGame, which sends whatever result exists and ends the room after a delay.
 */
using IxnoTec.Protocol;
using IxnoTec.Server.Modules;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class QuizGameServerController : NetworkBehaviour
{

    public static QuizGameServerController Instance;
    private GameResultPacket game;
    /// <summary>
    /// Static because the static ReadyCheckResponse and IndexOf read it; indexes 0 and 1 follow the
    /// order of the players list when setup ran.
    /// </summary>
    private static int[] playerIds;
    private List<QuizPlayerController> players;
    /// <summary>
    /// Reset to all false before every readiness check; ReadyCheckResponse sets the sender's slot.
    /// </summary>
    private static bool[] playersReady;
    /// <summary>
    /// Three category indexes: slot 1 is the category the next question is drawn from, and nextSide
    /// picks which end slot, 0 or 2, gets replaced.
    /// </summary>
    private int[] currentCategories;
    private int nextCategory;
    /// <summary>
    /// Always 0 or 2, the end of currentCategories that receives nextCategory when the next round
    /// starts.
    /// </summary>
    private int nextSide;
    /// <summary>
    /// Incremented when a question arrives, so during a round it holds that round's number,
    /// starting at 1.
    /// </summary>
    private int roundsFinished;
    private int playersFinished;
    private QuestionPacket currentQuestion;
    private Coroutine statusCheck;

    public static string GameStatus = "None";
    public static CallbackCounter Counter;
    private const float sceneLoadRequestTimeout = 5f;
    private const float statusCheckPeriod = 5f;
    private const float statusRequestTimeout = 4f;
    private const float abortDeathTimeout = 10f;

    #region Setup

    public override void OnStartServer()
    {
        // Kept across scene loads so the instance survives the server's switch to the game scene.
        DontDestroyOnLoad(gameObject);
        Instance = this;
        players = new List<QuizPlayerController>();
        Counter = new CallbackCounter(1);
        SceneManager.activeSceneChanged += SceneChanged;
        GetComponent<QuizRoomTerminator>().enabled = true;
        GameStatus = "OnStartServer";
    }

    private void SceneChanged(Scene previous, Scene current)
    {
        // Earlier scene changes are ignored; on the game scene the handler unsubscribes itself, so
        // setup runs only once.
        if (current.name != SceneLoader.GameSceneName)
        {
            return;
        }
        else
        {
            SceneManager.activeSceneChanged -= SceneChanged;
            StartCoroutine(InitialGameSetup());
        }
    }

    private IEnumerator InitialGameSetup()
    {
        GameStatus = "Game Scene init";
        if (!PresenceCheck())
        {
            yield break;
        }
        playerIds = new int[] { players[0].PlayerId, players[1].PlayerId };
        playersReady = new bool[2];
        float timer = Time.time;
        // Resends the status request once per second for up to sceneLoadRequestTimeout seconds,
        // until both clients have answered through ReadyCheckResponse.
        while ((!playersReady[0] || !playersReady[1]) && Time.time - timer < sceneLoadRequestTimeout)
        {
            ReadyCheckMessage();
            yield return new WaitForSeconds(1f);
        }

        if (!playersReady[0] || !playersReady[1])
        {
            StartCoroutine(AbortGame("one of players failed to load Game Scene in time."));
            yield break;
        }

        statusCheck = StartCoroutine(StatusCheckRoutine());
        // The first trigger of Counter starts round one. GetGame runs alongside this and chains
        // into GetInitCategories.
        Counter.OnTriggered += StartNextRound;
        Counter.Set(0, 2);
        GetGame();
        
    }

    #endregion

    #region Game start

    private void GetGame()
    {
        GameStatus = "Init game request";
        Barebones.MasterServer.Msf.Client.UserModule.GetGame(playerIds, (gameId, error) =>
        {
            if (error != null)
            {
                StartCoroutine(AbortGame("game id request failed: " + error));
                return;
            }

            // Categories are requested only after the packet exists, so every later round has a
            // place to record answers.
            game = new GameResultPacket(gameId.Value);
            game.UsersGames.Add(playerIds[0], new GameResultPacket.UserGame(playerIds[0]));
            game.UsersGames.Add(playerIds[1], new GameResultPacket.UserGame(playerIds[1]));
            GetInitCategories();
            return;
        });
    }

    private void GetInitCategories()
    {
        GameStatus = "Init categories request";
        Barebones.MasterServer.Msf.Client.UserModule.GetQuestionCategories((packet, error) =>
        {
            if (error != null)
            {
                StartCoroutine(AbortGame("categories request failed: " + error));
                return;
            }

            CategoriesStore.Init(packet.Categories);
            currentCategories = CategoriesManager.RandomCategoryIndexes(3, false);
            nextCategory = -1;
            // Random.Range with int bounds excludes the upper bound, so this gives 0 or 2.
            nextSide = Random.Range(0, 2) * 2;
            roundsFinished = 0;
            playersFinished = 0;
            players[0].InitCategories(currentCategories, nextSide);
            // Player 1 gets the categories reversed and the opposite side. For example, {4,7,9}
            // with side 2 becomes {9,7,4} with side 0, so both clients describe the same slots
            // mirrored.
            players[1].InitCategories(new int[] { currentCategories[2], currentCategories[1], currentCategories[0] }, 2 - nextSide);
            GameStatus = "Game started";
            return;
        });
    }

    #endregion Setup

    #region Round

    private void StartNextRound()
    {
        // The handlers are swapped first, so the next trigger finishes this round instead of
        // starting another.
        Counter.OnTriggered -= StartNextRound;
        Counter.OnTriggered += FinishRound;
        Counter.Set(0, 2);
        // From round two on, the used middle category is dropped and nextCategory enters at the
        // nextSide end. For example, {4,7,9} with nextCategory 5 becomes {5,4,9} for side 0 or
        // {4,9,5} for side 2.
        if (roundsFinished > 0)
        {
            if (nextSide == 0)
            {
                currentCategories = new int[] { nextCategory, currentCategories[0], currentCategories[2] };
            }
            else
            {
                currentCategories = new int[] { currentCategories[0], currentCategories[2], nextCategory };
            }
        }
        // The question is requested for the middle category, with its index offset by one.
        Barebones.MasterServer.Msf.Client.UserModule.GetNewQuestion(currentCategories[1] + 1, (packet, error) =>
        {
            if (error != null)
            {
                StartCoroutine(AbortGame("question request failed: " + error));
                return;
            }
            currentQuestion = packet;
            string[] questionData = new string[] { packet.Question, packet.CorrectIdx.ToString(), packet.Answers[0], packet.Answers[1], packet.Answers[2], packet.Answers[3] };
            // Clients receive the category drawn in the previous round (-1 in round one); a new
            // one is drawn right after for the following round.
            players[0].NewRound(questionData, nextCategory);
            players[1].NewRound(questionData, nextCategory);
            nextCategory = CategoriesManager.RandomCategoryIndex();
            // The side stays the same after round one and alternates between 0 and 2 from then on.
            if (roundsFinished > 0)
            {
                nextSide = 2 - nextSide;
            }
            roundsFinished++;
        });
    }

    public void FinishRoundReciever(int playerId, int answerIdx)
    {
        // A negative index is replaced by a random wrong answer; with CorrectIdx 2, the candidates
        // are 0, 1 and 3.
        if (answerIdx < 0)
        {
            var answers = new List<int>() { 0, 1, 2, 3 };
            answers.RemoveAt(currentQuestion.CorrectIdx);
            answerIdx = answers[Random.Range(0, answers.Count)];
        }
        // The round is recorded under the current round number, and Counter.Callback is called
        // once per recorded answer.
        game.UsersGames[playerId].AddRound(roundsFinished, currentQuestion.QuestionId, currentQuestion.AnswerIds[answerIdx], IxnoTec.Lib.Util.Utils.GetCurrentTimestamp());
        Counter.Callback();
    }

    public void FinishGameReciever(int playerId, int resultIdx, int coinsReward)
    {
        if (statusCheck != null)
        {
            StopCoroutine(statusCheck);
        }
        // The count rises even when game is already null after an abort; the result is sent only
        // once the second player has finished.
        playersFinished++;
        if (game == null)
        {
            return;
        }
        if (game.UsersGames.ContainsKey(playerId))
        {
            game.UsersGames[playerId].Coins = coinsReward;
            game.UsersGames[playerId].Result = (GameResultPacket.UserGameResult)resultIdx;
        }
        GameStatus = "Finish game started";
        if (playersFinished >= 2)
        {
            GameStatus = "Sending game result";
            SendGame();
        }
    }

    private void FinishRound()
    {
        // Mirror of StartNextRound: after this swap, the next trigger starts a new round.
        Counter.OnTriggered -= FinishRound;
        Counter.OnTriggered += StartNextRound;
        Counter.Set(0, 2);
        players[0].ServerMessage(new string[] { "Finish Round" });
        players[1].ServerMessage(new string[] { "Finish Round" });
    }

    public void PlayerUsedBooster(int playerId, int slotIndex, int boosterIndex)
    {
        // Slots below 3 leave categories untouched. Otherwise player 0 replaces slot 0 and player
        // 1 replaces slot 2, which is the first slot in player 1's reversed view.
        if (slotIndex < 3)
        {
            return;
        }
        int index = IndexOf(playerId);
        currentCategories[index * 2] = boosterIndex;
    }

    private static int IndexOf(int playerId)
    {
        int index;
        // Any id other than player 0's maps to index 1.
        if (playerId == playerIds[0])
        {
            index = 0;
        }
        else
        {
            index = 1;
        }
        return index;
    }

    #endregion Round

    #region Connectivity

    private IEnumerator StatusCheckRoutine()
    {
        while (true)
        {
            // Runs every statusCheckPeriod seconds. PresenceCheck starts an abort by itself when a
            // player is missing.
            yield return new WaitForSeconds(statusCheckPeriod);
            if (PresenceCheck())
            {
                playersReady = new bool[2];
                ReadyCheckMessage(true);
                // Both clients must answer within statusRequestTimeout, which is shorter than the
                // period, so each check finishes before the next one begins.
                yield return new WaitForSeconds(statusRequestTimeout);
                if (!playersReady[0] || !playersReady[1])
                {
                    StartCoroutine(AbortGame("player didn't respond on status check."));
                }
            }
        }
    }

    private bool PresenceCheck()
    {
        // Rebuilds the list from the scene each call, so players[0] and players[1] follow
        // FindObjectsOfType order.
        players = new List<QuizPlayerController>(FindObjectsOfType<QuizPlayerController>());
        // Both the spawned controllers and the room's player list must count exactly two.
        var test = players.Count == 2 && QuizNetworkManager.Instance.GameRoom.GetPlayers().Count == 2;
        if (!test)
        {
            StartCoroutine(AbortGame("player isn't present on status check."));
        }
        return test;
    }

    private void ReadyCheckMessage(bool startDisconnectRoutine = false)
    {
        string[] message;
        if (startDisconnectRoutine)
        {
            message = new string[] { "Request Status", "Start" };
        }
        else
        {
            message = new string[] { "Request Status" };
        }
        players[0].ServerMessage(message);
        players[1].ServerMessage(message);
    }

    public static void ReadyCheckResponse(int playerId)
    {
        // Writes to the static array, so it works without going through Instance.
        playersReady[IndexOf(playerId)] = true;
    }

    public IEnumerator AbortGame(string reason)
    {
        GameStatus = "Game aborted";
        if (statusCheck != null)
        {
            StopCoroutine(statusCheck);
        }
        // Sends the partial result first. SendGame clears game, so later aborts or finish reports
        // send nothing more.
        SendGame();
        players = new List<QuizPlayerController>(FindObjectsOfType<QuizPlayerController>());
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i])
            {
                players[i].ServerMessage(new string[] { "Abort Game", "Player disconnected" });
            }
        }
        // Clients get abortDeathTimeout seconds to handle the abort before the room is terminated.
        yield return new WaitForSeconds(abortDeathTimeout);
        QuizRoomTerminator.Instance.Death("game aborted in QuizGameServerController.cs, because " + reason);
        yield break;
    }

    private void SendGame()
    {
        if (game == null)
        {
            return;
        }
        Barebones.MasterServer.Msf.Client.UserModule.SendGame(game);
        game = null;
    }

    #endregion Connectivity
}
