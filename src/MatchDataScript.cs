/*
 * Singleton that survives scene loads and holds the match's player and opponent names, avatars and
 * boosters, plus static scene and mode flags. Awake keeps the first instance and destroys any
 * later copy.
 */
using IxnoTec.Client;
using UnityEngine;

public class MatchDataScript : MonoBehaviour
{
    public static MatchDataScript Instance;

    #region Player
    [Header("Player")]
    public string PlayerName;
    public string PlayerAvatarName;
    public int[] PlayerBoosters;
    #endregion

    #region Opponent
    [Header("Opponent")]
    public string OpponentName;
    public string OpponentAvatarName;
    public int[] OpponentBoosters;
    #endregion

    public static QuizScene PreviousScene;
    public static bool IsMultiplayer;


    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Builds the five-element "Player Data" message. Only the first six booster counts are joined
    /// with commas, so PlayerBoosters needs at least six entries. Counts 1,0,2,0,0,3 give
    /// "1,0,2,0,0,3".
    /// </summary>
    public string[] PlayerDataToArray()
    {
        string boosters = string.Format("{0},{1},{2},{3},{4},{5}", PlayerBoosters[0], PlayerBoosters[1], PlayerBoosters[2],
            PlayerBoosters[3], PlayerBoosters[4], PlayerBoosters[5]);
        return new string[5] { "Player Data", PlayerName, PlayerAvatarName, GamePrefs.UserId.ToString(), boosters };
    }
}
