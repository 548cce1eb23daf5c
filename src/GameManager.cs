/*
 * Drives one quiz match on the client: it sets up the scene, runs each round's timed sequence,
 * scores finished rounds and ends the match after five rounds or on an abort. Start adds a
 * multiplayer or singleplayer manager component, chosen from the match data. Other scripts call
 * StartNextRound, StartFinishRound and AbortGame. The FinishRound coroutine records results and
 * then either ends the game or asks for the next question. RoundsFinished, GameFinished and
 * IsMultiplayer are static and read elsewhere, so Start resets them for each match, and FinishGame
 * checks GameFinished so it acts only once.
 */
using UnityEngine;
using System.Collections;
using IxnoTec.Client;
using IxnoTec.Lib;
using IxnoTec.Tutorial;
using IxnoTec.Lib.Util;


public class GameManager : MonoBehaviour
{

    public static GameManager Instance;

    /// <summary>
    /// Count of rounds Player1 answered correctly outside the tutorial; each one adds
    /// correctAnswerReward coins when the game ends.
    /// </summary>
    private int correctAnswers;

    public static int RoundsFinished;
    public static bool GameFinished;
    public static bool IsMultiplayer;

    public Transform GameSceneFinishUI;

    private const int winGameReward = 20;
    private const int correctAnswerReward = 5;

    private const float connectionCheckPeriod = 5f;      //seconds

    void Awake()
    {
        Instance = this;
        // FinishGame sets timeScale to 0, so it is restored here; without this, the scaled
        // WaitForSeconds delays of the next match would never end.
        Time.timeScale = 1;
        MatchDataScript.PreviousScene = QuizScene.GameScene;
    }

    // Use this for initialization
    void Start()
    {    
        // When a QuizGameServerController instance exists, the first Canvas found is destroyed and
        // none of the client setup below runs.
        if (QuizGameServerController.Instance)
        {
            Destroy(FindObjectOfType<Canvas>().gameObject);
            return;
        }

        Instantiate<Transform>(this.GameSceneFinishUI, Vector3.zero, Quaternion.identity);
        
        // These statics outlive the scene, so they are cleared for each new match.
        RoundsFinished = 0;
        GameFinished = false;

        IsMultiplayer = MatchDataScript.IsMultiplayer;
        
        BoostersManager.Instance.Init();

        if (IsMultiplayer) this.gameObject.AddComponent<ClientMultiplayerManager>();
        else this.gameObject.AddComponent<ClientSingleplayerManager>();

        SoundsManager.Instance.PlaySound("Game Start Sound");
    }
    
    public void StartNextRound(string[] question, int nextCategoryIndex)
    {
        StartCoroutine(this.StartNextRoundRoutine(question, nextCategoryIndex));
    }

    private IEnumerator StartNextRoundRoutine(string[] question, int nextCategoryIndex)
    {
        // The first round keeps the current category; later rounds switch to the index sent with
        // the question.
        if (RoundsFinished > 0)
        {
            CategoriesManager.Instance.UpdateCategories(nextCategoryIndex);
        }
        
        // The round number shown is one-based, e.g. after two finished rounds this announces round
        // 3.
        RoundAnnouncementScript.Instance.AnnounceNewRound(RoundsFinished + 1, CategoriesManager.CurrentCategoryIndex());
        yield return new WaitForSeconds(3f);

        QuestionsManager.SetNextQuestion(question);
        // NewRound resets each player's point multiplier and, for an AI opponent, starts its
        // answer coroutine, so the question must already be set.
        PlayersManager.NewRound();
        yield return new WaitForSeconds(1.25f);

        // With two rounds finished, this is the start of the third round.
        if (MonoSingleton<TutorialController>.Instance.IsActive() && RoundsFinished == 2)
            MonoSingleton<TutorialController>.Instance.NextPart();

        BoostersManager.Instance.SetButtonsActive(true);

        yield break;
    }

    public static void StartFinishRound(int answerIndex)
    {
        ClientGameManager.Instance.StartFinishRound(answerIndex);
    }
    

    public static IEnumerator FinishRound()
    {
        yield return new WaitForSeconds(2f);

        QuestionsManager.HidePanel();

        //Round results
        bool[] areCorrect = QuestionsManager.AreCorrectAnswers();

        PlayersManager.Instance.Player1.IsAnswerCorrect(areCorrect[0]);
        PlayersManager.Instance.Player2.IsAnswerCorrect(areCorrect[1]);

        // Per-category stats and the coin counter are updated only outside the tutorial.
        if (!MonoSingleton<TutorialController>.Instance.IsActive())
        {
            int c = CategoriesManager.CurrentCategoryIndex();
            GamePrefs.CategoryAnswersDone[c]++;
            if (areCorrect[0])
            {
                GamePrefs.CategoryAnswersCorrect[c]++;
                Instance.correctAnswers++;
            }

            UserDatabaseRequestManager.SendUserStats();
        }

        // The pre-increment counts this round before the check, so the fifth finished round is the
        // one compared; when points are equal, neither branch below runs.
        if (++RoundsFinished >= 5)
        {
            //Game finished
            int myPoints = PlayersManager.Instance.Player1.Points;
            int enemyPoints = PlayersManager.Instance.Player2.Points;

            if (myPoints > enemyPoints)
            {
                Instance.FinishGame((int)GameSceneFinishManager.GameResultType.Won);
            }
            else if (myPoints < enemyPoints)
            {
                Instance.FinishGame((int)GameSceneFinishManager.GameResultType.Lost);
            }
        }

        if (!GameFinished)
        {
            if (MonoSingleton<TutorialController>.Instance.IsActive() && RoundsFinished == 1)
                MonoSingleton<TutorialController>.Instance.NextPart();

            if (IsMultiplayer) QuizNetworkManager.LocalPlayer.ClientMessage("Callback");
            else
            {
                // Both right gives Draw, only the AI right gives Won, and the AI wrong gives Lost;
                // AIEmote then plays it only with some chance.
                PlayersManager.Instance.Player2.AIEmote(areCorrect[1] ?
                    (areCorrect[0]? PlayerScript.EmoteType.Draw : PlayerScript.EmoteType.Won) : PlayerScript.EmoteType.Lost);                
                ClientSingleplayerManager.RequestQuestion();
            }
        }
        
        yield break;
    }

    private void FinishGame(int resultIndex, string error = "")
    {
        // A second call, e.g. an abort after the match already ended, changes nothing.
        if (GameFinished) return;

        GameFinished = true;
        // Pausing time also freezes scaled-time coroutines such as pending round delays.
        Time.timeScale = 0;

        // Any result other than Lost, Disconnected included, earns winGameReward; e.g. a loss with
        // 2 correct answers gives 0 + 2*5 = 10 coins, and a win with 3 gives 20 + 15 = 35.
        int coinsEarned = (resultIndex != (int)GameSceneFinishManager.GameResultType.Lost? winGameReward : 0) + correctAnswers * correctAnswerReward;

        GameSceneFinishManager.Instance.FinishGame(resultIndex, coinsEarned, error);

        // Finishing the game tutorial marks it done and skips the coin and stats updates, though
        // the reward is still shown on the finish panel.
        if (GamePrefs.LobbyTutorialEnded && !GamePrefs.GameTutorialEnded && MonoSingleton<TutorialController>.Instance.IsActive())
        {
            //Game tutorial ended
            GamePrefs.GameTutorialEnded = true;

            MonoSingleton<TutorialController>.Instance.StopTutorial();
        }
        else
        {
            //Update game prefs
            GamePrefs.Coins += coinsEarned;
            GamePrefs.DuelsPlayed++;

            if (resultIndex != (int)GameSceneFinishManager.GameResultType.Lost) GamePrefs.DuelsWon++;

            long time = Utils.GetCurrentTimestamp();
            // A loss spends a glove only once the current time is past GlovesTimer; spending from
            // the maximum starts the timer, and reaching zero sets it to the current time again.
            if (resultIndex == (int)GameSceneFinishManager.GameResultType.Lost && time - GamePrefs.GlovesTimer.Value > 0)
            {
                if (GamePrefs.Gloves == GamePrefs.GlovesMax) GamePrefs.GlovesTimer = time;
                GamePrefs.Gloves--;
                if (GamePrefs.Gloves == 0) GamePrefs.GlovesTimer = time;
            }
           
            UserDatabaseRequestManager.SendUser();
            UserDatabaseRequestManager.SendUserStats();
        }
        
        // Builds "Win Sound" or "Lose Sound"; a Disconnected result plays the win sound.
        SoundsManager.Instance.PlaySound((resultIndex != (int)GameSceneFinishManager.GameResultType.Lost ? "Win" : "Lose") + " Sound");

        ClientGameManager.Instance.FinishGame(resultIndex, coinsEarned);
        
    }

    public static void AbortGame(string error)
    {
        // Without a GameManager in the scene there is no match to finish, so the local player just
        // leaves the game.
        if (!Instance)
        {
            QuizNetworkManager.LocalPlayer.LeaveGame();
            return;
        }
        
        Instance.FinishGame((int)GameSceneFinishManager.GameResultType.Disconnected, error);
    }

}
