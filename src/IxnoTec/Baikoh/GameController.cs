/*
 * Runs a Baikoh round: the field, the round timer (the seconds left, told once a second while the
 * game is neither paused nor its timer locked), the Baikoh tutorial on the first visit and the
 * exit window on the back key. At 0 seconds the round ends through StateController.
 */
using IxnoTec.Lib;
using IxnoTec.Tutorial;
using UnityEngine;

namespace IxnoTec.Baikoh
{
    public class GameController : MonoSingleton<GameController>
    {
        public static int _collectedWords;

        public GameObject Field;
        public GameObject ExitWindow;

        public bool IsPaused;
        public bool IsMoreCharactersUsed;

        public Event<int> TimerCounterChangedEvent = new Event<int>();
        public Event SpawnedMoreCharacters = new Event();

        private const int roundDuration = 60;     //seconds

        private int _secondsLeft = roundDuration;
        private float _secondTime;
        private bool _isTimerLocked;

        public void Start()
        {
            _collectedWords = 0;

            if (GamePrefs.BaikohTutorialEnded)
                Field.SetActive(true);
            else
                MonoSingleton<TutorialController>.Instance.StartTutorial();
        }

        public void Update()
        {
            //Back button on Android pressed
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                IsPaused = true;
                ExitWindow.SetActive(true);
            }

            if (IsPaused || _isTimerLocked || _secondsLeft == 0)
                return;

            _secondTime += Time.deltaTime;
            if (_secondTime < 1f)
                return;

            _secondTime -= 1f;
            TimerCounterChangedEvent.Invoke(--_secondsLeft);

            // At 0 seconds the round ends, with no coins and no record
            if (_secondsLeft == 0)
                StateController.Instance.OnEndRoundStart.Invoke(0, 0);
        }

        public void LockTimer()
        {
            _isTimerLocked = true;
        }

        public void UnlockTimer()
        {
            _isTimerLocked = false;
        }

        public void RevertToGame()
        {
            ExitWindow.SetActive(false);
            IsPaused = false;
        }
    }
}
