/*
 * Singleton that owns the ordered array of tutorial parts and at most one active part.
 * StartTutorial shows a part by its index, NextPart moves on to the following entry, and
 * StopTutorial hides and clears the active part. EnablePart either shows a part at once or chains
 * its Show to the old part's OnHideEnd so the two animations do not overlap. The Show methods are
 * fixed entry points into the array and expect it to hold at least 13 parts.
 */
using IxnoTec.Lib;
using UnityEngine;

namespace IxnoTec.Tutorial
{
    public class TutorialController : MonoSingleton<TutorialController>
    {
        public static readonly float CAT_SHOW_TIME = 0.3f;
        public static readonly float CAT_HIDE_TIME = 0.3f;
        public static readonly float CLOUD_SHOW_TIME = 0.3f;
        public static readonly float CLOUD_HIDE_TIME = 0.3f;
        public static readonly float CONTINUE_BUTTON_SHOW_TIME = 10f;
        [SerializeField]
        private AbstractTutorialPart[] _parts;
        private AbstractTutorialPart _activePart;

        public override void Awake()
        {
            base.Awake();
            _activePart = null;
            // _activePart was just set to null, so IsActive is false here and the object always
            // deactivates itself on Awake until a Start or Show call turns it on.
            if (IsActive())
            {
                return;
            }
            gameObject.SetActive(false);
        }

        public void StartTutorial(int index = 0)
        {
            gameObject.SetActive(true);
            EnablePart(_parts[index]);
        }

        public bool IsActive()
        {
            return _activePart != null;
        }

        public void NextPart()
        {
            if (_activePart == null)
            {
                return;
            }
            // With three parts and parts[1] active, the loop matches at i=1 and enables parts[2].
            // With parts[2] active, i=2 is the last index, so the part is hidden and cleared. A
            // part that is not in the array also reaches the last index and ends the tutorial.
            for (int i = 0; i < _parts.Length; i++)
            {
                if (i == _parts.Length - 1)
                {
                    _activePart.Hide();
                    _activePart = null;
                    break;
                }
                else if (_activePart == _parts[i])
                {
                    EnablePart(_parts[i + 1]);
                    return;
                }
            }
        }

        public void StopTutorial()
        {
            gameObject.SetActive(false);
            if (_activePart == null)
            {
                return;
            }
            _activePart.Hide();
            _activePart = null;
        }

        public void ShowAfterGameTutorial()
        {
            gameObject.SetActive(true);
            StartTutorial(8);
        }

        public void ShowShopTutorial()
        {
            StartTutorial(10);
        }

        public void ShowHomeTutorial()
        {
            StartTutorial(11);
        }

        public void ShowAddNewQuestionTutorial()
        {
            StartTutorial(12);
        }

        private void EnablePart(AbstractTutorialPart newPart)
        {
            // If the active part is in any other state, neither branch runs and newPart is not
            // shown.
            if (_activePart == null)
            {
                _activePart = newPart;
                _activePart.Show();
            }
            else if (_activePart.GetState() == AbstractTutorialPart.PartState.Disabled)
            {
                _activePart = newPart;
                _activePart.Show();
            }
            else if (_activePart.GetState() == AbstractTutorialPart.PartState.Waiting)
            {
                Debug.Log("_activePart " + _activePart.GetState());
                Debug.Log("newPart " + newPart.GetState());
                // The new part becomes active at once but shows only after the old part raises
                // OnHideEnd.
                _activePart.OnHideEnd += newPart.Show;
                _activePart.Hide();
                _activePart = newPart;
            }
        }
    }
}
