/*
 * Shows the end-of-match panel. Start registers the instance and hides the panel.
 * GameManager.FinishGame later fills it with the result text, a reaction panel chosen by the
 * result index, both players' names and points, and the coins earned. ToLobby leaves the match
 * through the network player in multiplayer, or loads the lobby scene directly otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSceneFinishManager : MonoBehaviour
{
    public static GameSceneFinishManager Instance;

    private string[] finishMessages = { "ПОБЕДА!", "ПОРАЖЕНИЕ" };

    public GameObject[] CatReactionPanels;

    public Text GameResultText;
    public Text GameRewardText;

    public Text[] PlayerNames;
    public Text[] PlayerPoints;

    /// <summary>
    /// The values are used as indices into finishMessages and CatReactionPanels.
    /// </summary>
    public enum GameResultType
    {
        Won,
        Lost,
        Disconnected,
    }

    void Start()
    {
        Instance = this;
        gameObject.SetActive(false);
    }

    public void FinishGame(int resultIndex, int earned, string error)
    {
        gameObject.SetActive(true);

        GameResultText.text = GameResultMessage(resultIndex, error);

        CatReactionPanels[resultIndex].SetActive(true);

        PlayerScript player = PlayersManager.Instance.Player1;
        PlayerNames[0].text = player.PlayerNameText.text;
        PlayerPoints[0].text = player.Points.ToString();

        player = PlayersManager.Instance.Player2;
        PlayerNames[1].text = player.PlayerNameText.text;
        PlayerPoints[1].text = player.Points.ToString();

        GameRewardText.text = earned.ToString();
    }

    private string GameResultMessage(int resultIndex, string error)
    {
        // Only the two known disconnect errors get their own text; any other error string falls
        // through to the final message.
        if (resultIndex == (int)GameResultType.Disconnected)
        {
            switch (error)
            {
                case "Player disconnected":
                    return "ПРОТИВНИК\nПОКИНУЛ ИГРУ";
                case "Server connection lost":
                    return "ПОТЕРЯНО СОЕДИНЕНИЕ\nС СЕРВЕРОМ";
            }
        }
        else
        {
            return finishMessages[resultIndex];
        }

        return "ОШИБКА ИНИЦИАЛИЗАЦИИ";
    }

    public void ToLobby()
    {
        if (GameManager.IsMultiplayer)
        {
            QuizNetworkManager.LocalPlayer.LeaveGame();
        }
        else
        {
            SceneLoader.LoadLobbyScene();
        }
    }
}
