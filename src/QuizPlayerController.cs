/*
 * Network player object used from both sides of the connection. The server calls its plain
 * methods, which forward to ClientRpcs that act only on the owning client. Client calls go through
 * Commands that run on the server with that object's PlayerId. Commands route readiness, round and
 * game-finish reports to QuizGameServerController and relay player-to-player messages to the
 * paired opponent. Until a match is found, the local client counts down to a singleplayer
 * fallback.
 */
using UnityEngine;
using UnityEngine.Networking;

public class QuizPlayerController : NetworkBehaviour {

    public int PlayerId;
    private QuizPlayerController opponent;
    private const float searchTime = 15f;

    // Use this for initialization
    void Start () {
        // Survives the server's scene change to the game scene.
        DontDestroyOnLoad(gameObject);
    }
	
	public override void OnStartLocalPlayer()
    {
        MatchDataScript.IsMultiplayer = false;
        QuizNetworkManager.LocalPlayer = this;
        // If no match is paired within searchTime seconds, SetAIOpponent drops networking and
        // starts a singleplayer game.
        Invoke("SetAIOpponent", searchTime);
    }


    public void SendPlayerData (QuizPlayerController otherPlayer)
    {
        opponent = otherPlayer;
        RpcSendPlayerData();
    }

    [ClientRpc]
    public void RpcSendPlayerData()
    {
        if (!isLocalPlayer)
        {
            return;
        }
        // Pairing cancels the fallback countdown before the profile is sent.
        CancelInvoke("SetAIOpponent");
        OpponentSearchManager.Instance.MatchFound();
        SendData(MatchDataScript.Instance.PlayerDataToArray());
    }

    public void SendData (params string[] data)
    {
        CmdPassData(data);
    }


    [Command]
    public void CmdPassData (string[] data)
    {
        switch (data[0])
        {
            case "Player Data":
                // Slot 3 is overwritten with the PlayerId the server holds for the sender,
                // whatever the client put there.
                data[3] = PlayerId.ToString(); //receiver PlayerId, as the room access gave it
                break;
            case "Booster Used":
                QuizGameServerController.Instance.PlayerUsedBooster(PlayerId, int.Parse(data[1]), int.Parse(data[2]));
                break;
        }
        // The message, possibly changed above, is relayed to the opponent object. Before pairing
        // there is no opponent, so nothing is relayed.
        if (opponent)
        {
            opponent.RpcGetData(data);
        }
    }
    [ClientRpc]
    void RpcGetData (string[] data)
    {
        // The RPC reaches every client's copy of this object, but only the client that owns it
        // handles the message.
        if (!isLocalPlayer)
        {
            return;
        }
        switch (data[0])
        {
            case "Player Data":
                MatchDataScript.Instance.OpponentName = data[1];
                MatchDataScript.Instance.OpponentAvatarName = data[2];
                MatchDataScript.IsMultiplayer = true;
                break;
            case "Answer Given": //player, answer #, correct (0/1)
                QuestionsManager.Instance.PlayerAnswer(2, int.Parse(data[1]), int.Parse(data[2]));
                break;
            case "Booster Used":
                BoostersManager.Instance.OtherPlayerUsedBooster(int.Parse(data[1]), int.Parse(data[2]));
                break;
            case "Emote":
                PlayersManager.Instance.Player2.Emote(int.Parse(data[1]));
                break;
        }
    }

    public void ServerMessage(string[] data)
    {
        RpcServerMessage(data);
    }

    [ClientRpc]
    void RpcServerMessage(string[] data)
    {
        if (!isLocalPlayer)
        {
            return;
        }
        switch (data[0])
        {
            case "Request Status":
                ClientMultiplayerManager.StatusResponse();
                break;
            case "Finish Round":
                ClientGameManager.Instance.FinishRound();
                break;
            case "Abort Game":
                GameManager.AbortGame(data[1]);
                break;
            case "Restart AI Countdown":
                // Re-arms the fallback that RpcSendPlayerData cancelled, for when the pairing fell
                // through.
                Invoke("SetAIOpponent", searchTime);
                break;
        }
    }

    public void InitCategories(int[] categories, int side)
    {
        RpcInitCategories(categories, side);
    }

    [ClientRpc]
    void RpcInitCategories(int[] categories, int side)
    {
        if (isLocalPlayer)
        {
            ClientGameManager.Instance.InitialSetup(categories, side);
        }
    }

    public void NewRound (string[] currentQuestion, int nextCategory)
    {
        RpcNewRound(currentQuestion, nextCategory);
    }

    [ClientRpc]
    void RpcNewRound(string[] currentQuestion, int nextCategory)
    {
        if (isLocalPlayer)
        {
            ClientGameManager.Instance.StartNextRound(currentQuestion, nextCategory);
        }
    }



    public void ClientMessage(params string[] data) //[Request/Send][data to send]
    {
        CmdClientMessage(data);
    }

    [Command]
    void CmdClientMessage(string[] data)
    {
        switch (data[0])
        {
            case "Ready":
                // PlayerId here is the server's value for this object, so a client can only report
                // for itself.
                QuizGameServerController.ReadyCheckResponse(PlayerId);
                break;
            case "Callback":
                QuizGameServerController.Counter.Callback();
                break;
            case "Finish Round":
                QuizGameServerController.Instance.FinishRoundReciever(PlayerId, int.Parse(data[1]));
                break;
            case "Finish Game":
                QuizGameServerController.Instance.FinishGameReciever(PlayerId, int.Parse(data[1]), int.Parse(data[2])); //sender playerId; sender result; 
                break;
        }
    }
    #region Disconnection Handling

    public void LeaveGame()
    {
        // Unity defers Destroy to the end of the frame, so connectionToServer is still reachable
        // on the next line.
        QuizNetworkManager.DestroyNetworkObjects(true);
        connectionToServer.Disconnect();
        SceneLoader.LoadLobbyScene();
    }

    private void SetAIOpponent()
    {
        QuizNetworkManager.DestroyNetworkObjects(true);
        connectionToServer.Disconnect();
        QuizCreateGame.Instance.StartSingleplayer();
    }
    #endregion Disconnection Handling
}
