/*
 * Guides the player to scroll the booster bar to page 1 and tap one booster. Show pauses the
 * question countdown and question buttons, masks the scroll area and shows the first arrow.
 * Reaching page 1 locks the scroll and moves the mask and a second arrow onto the booster. Tapping
 * it unmasks everything and reports the show as ended. Update keeps the first arrow as a hint only
 * while nothing is being pressed.
 */
using IxnoTec.Client.Analytics;
using UnityEngine;
using UnityEngine.UI;

namespace IxnoTec.Tutorial
{
    public class GamePart6 : AbstractTutorialPart
    {
        public InvertedMaskManager Manager;
        public GameObject Arrow1, Arrow2;

        private BoosterButtonScript button;
        private ScrollSnapRect scrollSnap;
        private ScrollRect scroll;

        private bool touched, scrolled;

        public override void Awake()
        {
            base.Awake();
            // Fixed index 3 of ButtonsScripts and the first child of BoostersUI decide which
            // booster and which scroll the step uses; the scroll is switched on here.
            button = BoostersManager.Instance.ButtonsScripts[3];
            scrollSnap = BoostersManager.Instance.BoostersUI.GetChild(0).GetComponent<ScrollSnapRect>();
            scroll = scrollSnap.GetComponent<ScrollRect>();
            scroll.enabled = true;
        }

        public override void Show()
        {
            base.Show();
            TimerScript.Instance.StopCountdown();
            QuestionsManager.Instance.DisableButtons(true);
            Manager.Build(scroll.GetComponent<RectTransform>());
            Arrow1.SetActive(true);
            scrollSnap.OnPageScrolledEvent += OnScrolled;
        }

        public override void Hide()
        {
            base.Hide();
            // The flag sent is true when the booster at index 0 is not active.
            AnalyticsManager.SendGameTutorialEndedEvent(!BoostersManager.Instance.ButtonsScripts[0].IsActive());
            InvokeHideEnd();
        }

        private void OnScrolled(int pageId)
        {
            // Other pages are ignored and the handler stays subscribed, so the player can keep
            // scrolling until page 1 comes up.
            if (pageId != 1)
                return;
            scrolled = true;
            // With the scroll off, the booster can't slide away from the mask while the player is
            // asked to tap it; OnItemClicked turns the scroll back on.
            scroll.enabled = false;
            scrollSnap.OnPageScrolledEvent -= OnScrolled;
            Arrow1.SetActive(false);
            Arrow2.SetActive(true);
            Manager.Build(button.GetComponent<RectTransform>());
            button.ObjectButton.onClick.AddListener(OnItemClicked);
        }

        private void OnItemClicked()
        {
            scroll.enabled = true;
            Arrow2.SetActive(false);
            Manager.Hide();
            button.ObjectButton.onClick.RemoveListener(OnItemClicked);
            InvokeShowEnd();
        }

        public void Update()
        {
            // Any touch or held Fire1 hides the arrow. After release it comes back, but not once
            // page 1 was reached and not while the snap is still lerping.
            if (!touched && (Input.touches.Length > 0 || Input.GetButton("Fire1")))
            {
                touched = true;
                Arrow1.SetActive(false);
            }
            else if (touched && Input.touches.Length == 0 && !Input.GetButton("Fire1") && !scrolled &&!scrollSnap.IsLerped())
            {
                touched = false;
                Arrow1.SetActive(true);
            }
        }
    }
}
