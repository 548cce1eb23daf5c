/*
 * Requests the news text once when the board wakes and shows it when the reply arrives, hiding the
 * loader either way.
 */
using Barebones.MasterServer;
using UnityEngine;
using UnityEngine.UI;

namespace IxnoTec.Client.MainMenu {
    public class NewsBoard : MonoBehaviour {
        [SerializeField] private Text _boardText;
        [SerializeField] private GameObject _loader;

        private void Awake() {
            Msf.Client.UserModule.GetNews(OnLoad);
        }

        private void OnLoad(string text) {
            _loader.SetActive(false);
            // Null or empty news shows a fixed fallback message.
            if (string.IsNullOrEmpty(text)) {
                _boardText.text = "Упс, новости убежали!";
                return;
            }
            _boardText.text = text;
        }
    }
}
