/*
 * Holds the player's session state as static fields, and exposes saved flags and settings as
 * properties that read and write Unity PlayerPrefs on every access. Tutorial flags and equipment
 * slots build their keys from UserId, so each user on the device has separate values and UserId
 * must be set before they are read. Sound, vibration, notifications, last login platform, event
 * rewards and apologies use keys shared by all users. Boolean flags are stored as the integers 1
 * and 0.
 */
using System.Collections.Generic;

using UnityEngine;

using IxnoTec.Lib.ChameleonVariables;

public static class GamePrefs {

	public static int UserId;
	public static string PlayerName;

    public static int CurrentAvatar;
	public static IntChameleon Coins;
	public static IntChameleon Gloves;
    public static readonly int GlovesMax = 5;
	public static long? GlovesTimer;

	public static long? BaikohTimer;
    public static long? DailyBonusTimer;

    public static int DuelsPlayed;
    public static int DuelsWon;

    public static int SuggestedQuestions;
    public static int BaikohPlayed;
    public static int BaikohEarned;

    /// <summary>
    /// Stored under the key made of UserId, a space and the flag name, e.g. "42 LobbyTutorialEnded"
    /// for user 42; an absent key reads as false. The other tutorial flags below follow the same
    /// pattern.
    /// </summary>
    public static bool LobbyTutorialEnded {
		get {return PlayerPrefs.GetInt(UserId.ToString () + " LobbyTutorialEnded", 0) == 1;}
		set {PlayerPrefs.SetInt(UserId.ToString () + " LobbyTutorialEnded", value ? 1 : 0);}
	}

	public static bool GameTutorialEnded {
		get {return PlayerPrefs.GetInt(UserId.ToString () + " GameTutorialEnded", 0) == 1;}
		set {PlayerPrefs.SetInt(UserId.ToString () + " GameTutorialEnded", value ? 1 : 0);}
	}

    public static bool AfterGameLobbyTutorialEnded {
        get { return PlayerPrefs.GetInt(UserId.ToString() + " AfterGameLobbyTutorialEnded", 0) == 1; }
        set { PlayerPrefs.SetInt(UserId.ToString() + " AfterGameLobbyTutorialEnded", value ? 1 : 0); }
    }

    public static bool ShopTutorialEnded {
		get {return PlayerPrefs.GetInt(UserId.ToString () + " ShopTutorialEnded", 0) == 1;}
		set {PlayerPrefs.SetInt(UserId.ToString () + " ShopTutorialEnded", value ? 1 : 0);}
	}

	public static bool HomeTutorialEnded {
		get {return PlayerPrefs.GetInt(UserId.ToString () + " HomeTutorialEnded", 0) == 1;}
		set {PlayerPrefs.SetInt(UserId.ToString () + " HomeTutorialEnded", value ? 1 : 0);}
	}
		
    public static bool NewQuestionTutorialEnded {
		get {return PlayerPrefs.GetInt(UserId.ToString () + " NewQuestionTutorialEnded", 0) == 1;}
		set {PlayerPrefs.SetInt(UserId.ToString () + " NewQuestionTutorialEnded", value ? 1 : 0);}
	}

    public static bool BaikohTutorialEnded {
        get { return PlayerPrefs.GetInt(UserId.ToString() + " BaikohTutorialEnded", 0) == 1; }
        set { PlayerPrefs.SetInt(UserId.ToString() + " BaikohTutorialEnded", value ? 1 : 0); }
    }

    /// <summary>
    /// Not prefixed with UserId; -1 is returned when nothing has been stored.
    /// </summary>
    public static int LastLoginPlatform {
        get { return PlayerPrefs.GetInt("Last Login Platform", -1); }
        set { PlayerPrefs.SetInt("Last Login Platform", value); }
    }

    /// <summary>
    /// Six slots, each under a key like "42 Equipment 3"; a slot never written reads as -1.
    /// </summary>
    public static int[] Equipment
    {
        get
        {
            int[] result = new int[6];
            for (int i = 0; i < 6; i++)
            {
                result[i] = PlayerPrefs.GetInt(UserId.ToString() + " Equipment " + i, -1);
            }
            return result;
        }
        // Writes as many slots as the given array holds. A shorter array leaves the remaining
        // stored slots unchanged, and entries past index 5 are written but never read back by the
        // getter.
        set
        {
            for (int i = 0; i < value.Length; i++)
            {
                PlayerPrefs.SetInt(UserId.ToString() + " Equipment " + i, value[i]);
            }
        }
    }
   
    public static int[] CategoryAnswersDone = new int[12];
	public static int[] CategoryAnswersCorrect = new int[12];

	public static int[] ActionBoosters = new int[9];
	public static int[] CategoryBoosters = new int[12];

	public static int[] BoostersPrices = new int[9];
	public static int[] CategoryBoostersPrices = new int[12];

	/// <summary>
	/// Sound, Vibration and Notifications default to on when no value is stored, and any positive
	/// stored value counts as on.
	/// </summary>
	public static bool Sound {
		get {return PlayerPrefs.GetInt("Sound", 1) > 0;}
        set { PlayerPrefs.SetInt("Sound", value ? 1 : 0);}
	}
		
	public static bool Vibration {
        get { return PlayerPrefs.GetInt("Vibration", 1) > 0; }
        set { PlayerPrefs.SetInt("Vibration", value ? 1 : 0); }
	}

	public static bool Notifications {
		get {return PlayerPrefs.GetInt("Notifications", 1) > 0;}
		set {PlayerPrefs.SetInt("Notifications", value ? 1 : 0);}
	}

    /// <summary>
    /// Event reward and apology flags are keyed by id alone, not by UserId; an id never set reads
    /// as false.
    /// </summary>
    public static bool GetEventRewardStatusById(int id) {
        return PlayerPrefs.GetInt("EventReward " + id, 0) != 0;
    }

    public static void SetEventRewardStatusById(int id, bool value = true) {
        PlayerPrefs.SetInt("EventReward " + id, value ? 1 : 0);
    }

    public static bool GetApologiesStatusById(int id) {
        return PlayerPrefs.GetInt("Apologies " + id, 0) != 0;
    }

    public static void SetApologiesById(int id, bool value = true) {
        PlayerPrefs.SetInt("Apologies " + id, value ? 1 : 0);
    }

    public static List<int> AvailableAvatars = new List<int>();
}
