/*
 * Baikoh tutorial step with no animation: Show reveals the controls hint and Hide hides it, each
 * calling its end signal right after the base call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IxnoTec.Tutorial
{
    public class BaikohPart2 : AbstractTutorialPart
    {
        public Text ControlsHint;

        public override void Show()
        {
            base.Show();

            ControlsHint.gameObject.SetActive(true);

            InvokeShowEnd();
        }

        public override void Hide()
        {
            base.Hide();

            ControlsHint.gameObject.SetActive(false);

            InvokeHideEnd();
        }
    }
}
