/*
 * Sets up the lobby when the scene loads and handles its entry actions. Awake either starts
 * InitLobby at once, after login, or first refreshes the user from the server and passes InitLobby
 * as the callback. InitLobby initializes the shop, home and options managers, then routes the
 * player. A missing nickname opens the nickname panel; otherwise a pending tutorial runs, or a
 * daily reward is requested when due. Update also fills the timed button from its timer, and other
 * methods start a match, the timed mode, or grant the first-login reward.
 */
using UnityEngine;
using UnityEngine.UI;
using Barebones.MasterServer;
using static Barebones.MasterServer.Msf;
using IxnoTec.Lib.ChameleonVariables;
using IxnoTec.Lib.Util;
using IxnoTec.Server.Modules;
using IxnoTec.Protocol;
using IxnoTec.Lib.Model;
using IxnoTec.Client;
using IxnoTec.Client.MainMenu;
using IxnoTec.Tutorial;

public class LobbySceneManager : MonoBehaviour
{
    public static LobbySceneManager Instance;
    public GameObject StartPanel;
    public GameObject NicknamePanel;
    public InputField NicknameInputField;
    public GameObject UIBlock;
    [SerializeField] private DailyGiftPanel _dailyGiftPanel;

    [Header("Baikoh")]
    public GameObject BaikohConfirmPanel;
    public Button BaikohButton;
    private Image baikohImage;
    /// <summary>
    /// Cooldown of the timed mode, in seconds.
    /// </summary>
    private const int baikohPeriod = 900; // 15 мин в секундах
    
    void Awake()
    {
        Instance = this;
        Time.timeScale = 1f;
        baikohImage = BaikohButton.GetComponent<Image>();

        // After login the user data is assumed fresh; from any other scene it is fetched again
        // before the lobby is built.
        if (MatchDataScript.PreviousScene == QuizScene.LoginScene)
        {
            AchievementsManager.ResetEarned();
            InitLobby();
        }
        else
        {
            UserDatabaseRequestManager.UpdateUser(InitLobby);
        }

        // Set after the check above, so the next load of this scene sees that it came from the
        // lobby.
        MatchDataScript.PreviousScene = QuizScene.LobbyScene;
        UnetRoomConnector.RoomAccess = null;
    }

    void Start()
    {
        SoundsManager.Instance.PlaySound("Background Music");
    }

    /// <summary>
    /// The error argument lets this serve as the UpdateUser callback; it is not read, so the lobby
    /// is built even on failure.
    /// </summary>
    public void InitLobby(string error = null)
    {
        ShopManager.Instance.Init();
        HomeManager.Instance.Init();
        OptionsManager.Instance.Init();
        ShopManager.Instance.UpdateInventories();
        // Unblocks input now that the managers hold current data.
        SetUIBlock(false);

        if (string.IsNullOrEmpty(GamePrefs.PlayerName))
        {
            Instance.NicknamePanel.SetActive(true);
        }
        else
        {
            if (!CheckTutorial())
            {
                // The reward is due when the timer is null or older than 86400 s: a timer of 1000
                // with now = 87401 qualifies, since 87400 < 87401.
                if (GamePrefs.DailyBonusTimer == null || GamePrefs.DailyBonusTimer + 24*3600L < Utils.GetCurrentTimestamp())
                    Client.UserModule.GetDailyReward(GamePrefs.UserId, OnDailyGiftReceived);
            }
        }
    }

    public static void SetUIBlock(bool enabled)
    {
        Instance.UIBlock.SetActive(enabled);
    }

    public void ConfirmNickname()
    {
        // Reads the text shown by the field's display component rather than InputField.text; an
        // empty one does nothing.
        if(!string.IsNullOrEmpty(NicknameInputField.textComponent.text))
        {
            GamePrefs.PlayerName = NicknameInputField.textComponent.text;

            HomeManager.Instance.SetNickname(GamePrefs.PlayerName);
            NicknamePanel.SetActive(false);
            UserDatabaseRequestManager.SendUser();
            // Same routing as the end of InitLobby, run once the name is saved.
            if (!CheckTutorial())
            {
                if (GamePrefs.DailyBonusTimer == null ||
                    GamePrefs.DailyBonusTimer + 24*3600L < Utils.GetCurrentTimestamp())
                    Client.UserModule.GetDailyReward(GamePrefs.UserId, OnDailyGiftReceived);
            }
        }
    }

    void Update()
    {
        if (GamePrefs.BaikohTimer != null)
        {
            // Fraction of the cooldown elapsed, clamped to 0..1: 450 s gives 0.5; a timer in the
            // future clamps to 0.
            baikohImage.fillAmount = Mathf.Clamp((Utils.GetCurrentTimestamp() - GamePrefs.BaikohTimer.Value)/(float)baikohPeriod, 0, 1);
        }
        else
        {
            baikohImage.fillAmount = 1f;
        }

        // The button works only when the fill is exactly 1, so no timer, or one at least 900 s
        // old.
        BaikohButton.interactable = (baikohImage.fillAmount == 1f);
    }
    
    public void StartButtonPressed()
    {
        SoundsManager.Instance.PlaySound("Menu Tap");
        MatchDataScript.Instance.PlayerName = GamePrefs.PlayerName;
        MatchDataScript.Instance.PlayerAvatarName = AvatarManager.Instance.GetAvatar(GamePrefs.CurrentAvatar).Name;
        // Until the game tutorial is done the player is sent to a single-player game instead of
        // the room list.
        if (!GamePrefs.GameTutorialEnded)
        {
            QuizCreateGame.Instance.StartSingleplayer();
        }
        else
        {
            QuizCreateGame.Instance.RequestRooms();
        }
    }

    public void SetBaikohPanelActive(bool active)
    {
        SoundsManager.Instance.PlaySound("Menu Tap");
        BaikohConfirmPanel.SetActive(active);
    }

    public void StartBaikoh()
    {
        SoundsManager.Instance.PlaySound("Menu Tap");
        // The scene changes only after the server accepts the timer; a failure leaves the player
        // in the lobby.
        Client.UserModule.SendBaikohTimer((success) =>
        {
            if (success)
                SceneLoader.LoadBaikohScene();
        });
    }

    public void GetFirstLoginReward()
    {
        GamePrefs.Coins += 100;

        // Gloves are only raised to the maximum, never lowered.
        if (GamePrefs.Gloves < GamePrefs.GlovesMax)
        {
            GamePrefs.Gloves = new IntChameleon(GamePrefs.GlovesMax);
        }

        // Booster counts are indexed by booster slot: slots 0 and 6 gain one each, slot 3 gains
        // two.
        GamePrefs.ActionBoosters[0]++;
        GamePrefs.ActionBoosters[3] += 2;
        GamePrefs.ActionBoosters[6]++;

        // Sends the changed user and inventory, then refreshes the coin, glove and inventory
        // displays.
        UserDatabaseRequestManager.SendUser();
        UserDatabaseRequestManager.SendUserInventory();
        LobbyCurrenciesManager.Instance.UpdateCurrencies();
        ShopManager.Instance.UpdateInventories();
    }

    private void OnDailyGiftReceived(UserDailyRewardPacket packet, string error)
    {
        if (!string.IsNullOrEmpty(error))
        {
            Debug.LogError(error);
            return;
        }
        GamePrefs.DailyBonusTimer = packet.Timer;
        // A single booster fills both slots of the panel; otherwise only the first two are shown.
        if (packet.Boosters.Count == 1)
        {
            _dailyGiftPanel.Show(packet.Boosters[0].BoosterId, packet.Boosters[0].BoosterId);
        }
        else
            _dailyGiftPanel.Show(packet.Boosters[0].BoosterId, packet.Boosters[1].BoosterId);
    }

    /// <summary>
    /// Starts at most one tutorial, the lobby tutorial first. The after-game one runs only once the
    /// game tutorial is done. Returning true makes callers skip the daily reward.
    /// </summary>
    bool CheckTutorial()
    {
        if (!GamePrefs.LobbyTutorialEnded)
        {
            TutorialController.Instance.StartTutorial(0);
            return true;
        }
        if (!GamePrefs.AfterGameLobbyTutorialEnded && GamePrefs.GameTutorialEnded)
        {
            TutorialController.Instance.ShowAfterGameTutorial();
            return true;
        }
        return false;
    }
}
