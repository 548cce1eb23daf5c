using Barebones.MasterServer;
using IxnoTec.Lib.ChameleonVariables;
using UnityEngine;
using UnityEngine.Advertisements;

namespace IxnoTec.Client.MainMenu {
    public class AdvertisementsController : MonoBehaviour {
        public void ShowRewardedAd() {
            if (Advertisement.IsReady("rewardedVideo")) {

                var options = new ShowOptions { resultCallback = HandleShowResult };

                Advertisement.Show("rewardedVideo", options);
            }
        }

        private void HandleShowResult(ShowResult result) {
            switch (result) {
                case ShowResult.Finished:
#if UNITY_EDITOR
                    Debug.Log("Ad was finished");
#endif
                    Msf.Client.UserModule.UserWatchedAdvertisements(GamePrefs.UserId, (int gloves) => {
                        GamePrefs.Gloves = new IntChameleon(gloves);
                        LobbyCurrenciesManager.Instance.UpdateCurrencies();
                    });

                    break;
                case ShowResult.Skipped:
#if UNITY_EDITOR
                    Debug.Log("Ad was skipped");
#endif

                    break;
                case ShowResult.Failed:
#if UNITY_EDITOR
                    Debug.Log("Ad failed");
#endif

                    break;
            }
        }
    }
}
