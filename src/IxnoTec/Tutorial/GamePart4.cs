/*
 * Plain tutorial step: Show and Hide call the base implementation and signal their end
 * immediately, with no animation.
 */
using IxnoTec.Lib;
using IxnoTec.Lib.Util;
using UnityEngine;
using UnityEngine.UI;

namespace IxnoTec.Tutorial
{
    public class GamePart4 : AbstractTutorialPart
    {
        public override void Show()
        {
            base.Show();
            InvokeShowEnd();
        }

        public override void Hide()
        {
            base.Hide();
            InvokeHideEnd();
        }
    }
}
