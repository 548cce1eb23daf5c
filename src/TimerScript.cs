/*
 * Counts down twenty seconds. Timer runs once a second to update the number, while Update drains
 * the fill image smoothly, and IsInvoking("Timer") doubles as the running flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerScript : MonoBehaviour {

	public static TimerScript Instance;

	public Text TimerText;
    public Image TimerImage;
	private int timer;
	private float timerStart;
	private int period = 20;

	private Animation anim;

	void Awake () {
		Instance = this;
		anim = GetComponent<Animation>();
	}

	void Update () {
		if (IsInvoking("Timer"))
			TimerImage.fillAmount = 1 - (Time.time - timerStart) / period;
	}

	public void StartCountdown () {
		timer = period;
		timerStart = Time.time;
		InvokeRepeating("Timer", 0f, 1f);
		anim.Play("Timer Appear Animation");
        SoundsManager.Instance.PlaySound("Timer Ticking Sound");
	}

	public void StopCountdown () {
		if (!IsInvoking("Timer")) return;

		CancelInvoke("Timer");
		anim.Play("Timer Disappear Animation");
        SoundsManager.Instance.StopSound("Timer Ticking Sound");
	}

	void Timer () {
		TimerText.text = timer.ToString();
		
		// Starting at 20 with calls at 0, 1, 2... seconds, 0 is shown on the call at about 20 s.
		// That call stops the timer and tells QuestionsManager the time is up.
		if (timer == 0) {
			StopCountdown();
			QuestionsManager.Instance.TimeEnded();
		}
		else
			timer--;
	}

}
