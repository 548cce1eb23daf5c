/*
 * Makes the player press the duel button. Show masks everything except that button, adds an arrow
 * and a one-time click hook, and reports the show as ended at once. The hooked click moves the
 * tutorial to its next part, and Hide removes the arrow and mask.
 */
using UnityEngine;

namespace IxnoTec.Tutorial
{
    public class LobbyPart3 : AbstractTutorialPart
    {
        public InvertedMaskManager MaskManager;
        public GameObject Arrow;

        public override void Show()
        {
            base.Show();
            MaskManager.Build(LobbyStartManager.Instance.DuelButton.GetComponent<RectTransform>());
            LobbyStartManager.Instance.DuelButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(HookClick);
            Arrow.SetActive(true);
            InvokeShowEnd();
        }

        public override void Hide()
        {
            base.Hide();
            Arrow.SetActive(false);
            MaskManager.Hide();
            InvokeHideEnd();
        }

        private void HookClick()
        {
            // The hook removes itself first, so later duel presses don't call NextPart again.
            LobbyStartManager.Instance.DuelButton.GetComponent<UnityEngine.UI.Button>().onClick.RemoveListener(HookClick);
            TutorialController.Instance.NextPart();
        }
    }
}
