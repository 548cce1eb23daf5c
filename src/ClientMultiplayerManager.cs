/*
 * Client-side game manager that forwards game events to the server as messages from the local
 * network player and watches for a silent server. The player is captured once in Start, so the
 * static methods need Start to have run first. Each StatusResponse call answers "Ready" and
 * restarts a 10-second countdown. If no further status arrives before the countdown ends,
 * DisconnectCheck aborts the game.
 */
using System.Collections;
using UnityEngine;

public class ClientMultiplayerManager : ClientGameManager
{
    private static QuizPlayerController player;
    /// <summary>
    /// Holds the single pending countdown, so StatusResponse can cancel it before starting a new
    /// one.
    /// </summary>
    private static Coroutine disconnectRoutine;

    private const float disconnectDelay = 10f;

    void Start()
    {
        Instance = this;

        player = QuizNetworkManager.LocalPlayer;
 
        PlayersManager.Init(true);
    }

    public static void StatusResponse()
    {
        if (!Instance) { return; }

        player.ClientMessage("Ready");

        // The older countdown is stopped first so that it cannot abort the game while the server
        // is still answering.
        if (disconnectRoutine != null)
        {
            Instance.StopCoroutine(disconnectRoutine);
        }

        disconnectRoutine = Instance.StartCoroutine(DisconnectCheck());
    }

    static IEnumerator DisconnectCheck()
    {
        yield return new WaitForSeconds(disconnectDelay);

        GameManager.AbortGame("Server connection lost");
    }


    public override void InitialSetup(int[] categories, int side)
    {
        CategoriesManager.Instance.InitialSetup(categories, side);
        // The "Callback" message tells the server that category setup has been applied on this
        // client.
        player.ClientMessage("Callback");
    }

    public override void StartNextRound(string[] currentQuestion, int nextCategory)
    {
        GameManager.Instance.StartNextRound(currentQuestion, nextCategory);
    }

    public override void PlayerUsedBooster(int playerIdx, int slotIdx, int boosterIndex)
    {
        // Player 0 is always asking
        if (playerIdx == 0)
        {
            QuizNetworkManager.LocalPlayer.SendData("Booster Used", slotIdx.ToString(), boosterIndex.ToString());
        }
    }

    public override void StartFinishRound(int answerIndex)
    {
        player.ClientMessage("Finish Round", answerIndex.ToString());
    }

    public override void FinishRound()
    {
        // The round-finish sequence runs as a coroutine on this manager, so it stops if this
        // object is destroyed.
        StartCoroutine(GameManager.FinishRound());
    }

    public override void FinishGame(int resultIndex, int reward)
    {
        player.ClientMessage("Finish Game", resultIndex.ToString(), reward.ToString());
    }
}
