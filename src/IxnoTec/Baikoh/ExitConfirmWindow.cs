/*
 * Hidden at start, this confirm window lets Leave load the lobby scene and Revert ask the game
 * controller to resume the round.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IxnoTec.Baikoh
{
    public class ExitConfirmWindow : MonoBehaviour
    {
        public Button LeaveButton;
        public Button RevertButton;

        public void Awake()
        {
            LeaveButton.onClick.AddListener(SceneLoader.LoadLobbyScene);
            RevertButton.onClick.AddListener(() => GameController.Instance.RevertToGame());
            
            gameObject.SetActive(false);
        }
    }
}
