/*
 * Public reset helpers that rewrite the tutorial progress flags, counters and player name stored
 * in GamePrefs.
 */
using UnityEngine;

namespace IxnoTec.Tutorial
{
    public class TutorialDebugPanel : MonoBehaviour
    {
        /// <summary>
        /// Clears the player name and every tutorial flag; BaikohTutorialEnded is written false
        /// twice, once by each helper call.
        /// </summary>
        public void ResetAll()
        {
            GamePrefs.PlayerName = string.Empty;
            GamePrefs.LobbyTutorialEnded = false;
            GamePrefs.GameTutorialEnded = false;
            GamePrefs.AfterGameLobbyTutorialEnded = false;
            ResetBaikohTutorial();
            ResetAdditionalTutorials();
        }

        /// <summary>
        /// The lobby tutorial stays marked done while the game and after-game flags are cleared,
        /// along with the player name.
        /// </summary>
        public void ResetGameTutorial()
        {
            GamePrefs.PlayerName = string.Empty;
            GamePrefs.LobbyTutorialEnded = true;
            GamePrefs.GameTutorialEnded = false;
            GamePrefs.AfterGameLobbyTutorialEnded = false;
        }

        /// <summary>
        /// Only the after-game lobby flag is cleared; the lobby and game tutorials stay marked
        /// done.
        /// </summary>
        public void ResetAfterGameTutorial()
        {
            GamePrefs.PlayerName = string.Empty;
            GamePrefs.LobbyTutorialEnded = true;
            GamePrefs.GameTutorialEnded = true;
            GamePrefs.AfterGameLobbyTutorialEnded = false;
        }

        public void ResetBaikohTutorial()
        {
            GamePrefs.BaikohPlayed = 0;
            GamePrefs.BaikohTimer = null;
            GamePrefs.BaikohTutorialEnded = false;
        }

        /// <summary>
        /// Also zeroes the duel play and win counters alongside the extra tutorial flags.
        /// </summary>
        public void ResetAdditionalTutorials()
        {
            GamePrefs.ShopTutorialEnded = false;
            GamePrefs.NewQuestionTutorialEnded = false;
            GamePrefs.HomeTutorialEnded = false;
            GamePrefs.BaikohTutorialEnded = false;
            GamePrefs.DuelsPlayed = 0;
            GamePrefs.DuelsWon = 0;
        }
    }
}
