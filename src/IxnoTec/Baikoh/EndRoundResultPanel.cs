/*
 * Shows the round result panel when the state controller starts the end-round phase and hides it
 * when that phase ends; a background tap loads the lobby. Each end-round event credits the coins,
 * updates local statistics and reports the amount to the server.
 */
using UnityEngine.SceneManagement;
using Barebones.MasterServer;
using UnityEngine;
using UnityEngine.UI;

namespace IxnoTec.Baikoh
{
    public class EndRoundResultPanel : MonoBehaviour
    {
        public Text CollectedText;
        public Text RewardText;
        public Button BackgroundButton;

        public void Awake()
        {
            StateController.Instance.OnEndRoundStart.AddListener((collected, record) =>
            {
                gameObject.SetActive(true);

                // Only 1 takes СЛОВО and 2 to 4 take СЛОВА, so 3 gives "СОБРАНО 3 СЛОВА!" while 0
                // or 11 give СЛОВ.
                var words = GameController._collectedWords;
                var wt = "СОБРАНО " + words;
                if (words == 1)
                    wt +=  " СЛОВО!";
                else if(words > 1 && words < 5)
                    wt +=  " СЛОВА!";
                else
                    wt +=  " СЛОВ!";
                CollectedText.text = wt;
                RewardText.text = collected.ToString();
                
                if (!GamePrefs.BaikohTutorialEnded)
                {
                    GamePrefs.BaikohTutorialEnded = true;
                }
                
                GamePrefs.Coins += collected;
                GamePrefs.BaikohEarned += collected;
                GamePrefs.BaikohPlayed++;
                
                // Server errors are only logged, and the local coins and statistics above are
                // already credited either way.
                Msf.Client.UserModule.SendBaikohResult(collected, (error) =>
                {
                    if(!string.IsNullOrEmpty(error))
                        Debug.LogError(error);
                });

                SoundsManager.Instance.PlaySound("Game finish");
            });
            
            StateController.Instance.OnEndRoundEnd.AddListener(() =>
            {
                gameObject.SetActive(false);
            });
            
            BackgroundButton.onClick.AddListener(SceneLoader.LoadLobbyScene);
            
            // Listeners are attached before hiding, so the panel stays subscribed while inactive.
            gameObject.SetActive(false);
        }
    }
}
