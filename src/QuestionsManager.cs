/*
 * Runs a question round for two players: player 1 is local, and player 2's answers come in through
 * PlayerAnswer(2, ...). SetNextQuestion loads the text and four answers, TextCounter's trigger
 * starts the appear animation, and each answer is revealed as it arrives. Once both players have
 * an answer and no attempts left, the correct answer is shown and GameManager.StartFinishRound is
 * called. TimeEnded forces that state when the countdown ends.
 */
using UnityEngine;
using UnityEngine.UI;

using IxnoTec.Lib;
using IxnoTec.Tutorial;

public class QuestionsManager : MonoBehaviour {

	public static QuestionsManager Instance;

	public TextGeneratorScript QuestionText;
	public Animation QuestionAnimation;
	public AnswerPanelScript[] Answers;

	public static CallbackCounter TextCounter;

	private bool isSpying;
	/// <summary>
	/// Index 0 is player 1 and index 1 is player 2. An answer of -1 means none yet and -2 means
	/// time ran out unanswered; 0 attempts means that player is done.
	/// </summary>
	private int[] playerAnswers;
	private int[] playerAttempts;
	public static int CorrectIndex;

	void Awake() {
		Instance = this; 
		TextCounter = new CallbackCounter(5, true);
		TextCounter.OnTriggered += StartShowingQuestion;
	}

	public static void SetNextQuestion (string[] questionArray) {
		Question question = new Question();
		question.QuestionText = questionArray[0];
		// Expected layout: question text, correct answer index, then the four answers. int.Parse
		// throws if the second entry is not a number.
		question.CorrectAnswer = int.Parse(questionArray[1]);
		question.Answers = new string[] { questionArray[2], questionArray[3], questionArray[4], questionArray[5] };
		Instance.SetQuestion(question);
	}

	void SetQuestion (Question question) {
		for (int i = 0; i < 4; i++)
			Answers[i].RoundReset();

		isSpying = false;
		playerAnswers = new int[] {-1, -1};
		playerAttempts = new int[] {1, 1};

		Question newQuestion = question;
		// In the fourth round, while the game tutorial is still running, a fixed question with
		// correct index 1 replaces the received one.
		if (GameManager.RoundsFinished == 3 && !GamePrefs.GameTutorialEnded && MonoSingleton<TutorialController>.Instance.IsActive ())
			newQuestion = new Question() { QuestionText = "Столица России?", CorrectAnswer = 1, Answers = new string[] { "Самара", "Москва", "Сочи", "Санкт-Петербург" } };

		CorrectIndex = newQuestion.CorrectAnswer;
		
		QuestionText.SetText(newQuestion.QuestionText.Trim());
		for (int i = 0; i < 4; i++)
			Answers[i].SetText(newQuestion.Answers[i].Trim(), i <= 1 ? 0f : 0.25f);
	}

	void StartShowingQuestion () {
		StartCoroutine(ShowQuestion());
	}

	System.Collections.IEnumerator ShowQuestion () {
		QuestionAnimation.Play("Question Appear Animation");
		SoundsManager.Instance.PlaySound("Question Fade In Sound");

		yield return new WaitForSeconds(0.5f);

		for (int i = 0; i < 4; i++)
			Answers[i].SetActive(true);

        if (GamePrefs.GameTutorialEnded)
            TimerScript.Instance.StartCountdown();
	}

	public void AnswerPressed (int answerIndex) {
        playerAttempts[0]--;

		// A correct answer ends player 1's turn even if extra attempts were granted. Example: with
		// 2 attempts, a wrong answer leaves 1, DisableButtons returns early and the buttons stay
		// usable.
		if (answerIndex == CorrectIndex) {
			playerAttempts[0] = 0;
			DisableButtons(true);
		}
		else {
			DisableButtons(false);
		}

		PlayerAnswer(1, answerIndex, playerAttempts[0]);

		if (GameManager.IsMultiplayer)
			QuizNetworkManager.LocalPlayer.SendData(new string[] { "Answer Given", answerIndex.ToString(), playerAttempts[0].ToString() });
          
        SoundsManager.Instance.StopSound("Timer Ticking Sound");
	}

	public void PlayerAnswer (int playerIndex, int answerIndex, int attemptsLeft = 0) {
		playerAnswers[playerIndex - 1] = answerIndex;
		playerAttempts[playerIndex - 1] = attemptsLeft;

		DisplayAnswer(playerIndex);

		if (BothPlayersFinished()) { 
			DisableButtons(true);
			GameManager.StartFinishRound(playerAnswers[0]);
		}
	}

	void DisplayAnswer (int playerIndex) {
		if (playerIndex == 1 && playerAnswers[0] != -2) {
			Answers[playerAnswers[0]].SetTriangles(0, true);
			Answers[playerAnswers[0]].ShowColor(playerAnswers[0] == CorrectIndex);
			
			if (playerAnswers[0] == CorrectIndex) {
                SoundsManager.Instance.PlaySound("Correct Answer Sound");
			} else { 
                SoundsManager.Instance.PlaySound("Wrong Answer Sound");

				if (GamePrefs.Vibration)
                    Handheld.Vibrate();
            }
		}

		// The opponent's pick is shown early only after Spy; otherwise it is revealed once both
		// players are finished.
		if (playerIndex == 2 && playerAnswers[1] != -2 && isSpying)  {
			Answers[playerAnswers[1]].SetTriangles(1, true);
			Answers[playerAnswers[1]].EnemySelected();
		}

		if (BothPlayersFinished()) {
			if (playerAnswers[1] != -2) {
				Answers[playerAnswers[1]].SetTriangles(1, true);
				Answers[playerAnswers[1]].ShowColor(playerAnswers[1] == CorrectIndex);
			}

			Answers[CorrectIndex].ShowColor(true);
			TimerScript.Instance.StopCountdown();
		}
	}

	public void DisableButtons (bool affectDistractors) {
		// Does nothing while player 1 still has attempts; after a wrong final answer the
		// distractors are turned back on.
		if (playerAttempts[0] != 0)
			return;

		for (int i = 0; i < 4; i++)
			Answers[i].SetActive(false);

		BoostersManager.Instance.SetButtonsActive(false);
		if (!affectDistractors)
			BoostersManager.Instance.SetDistractorsActive(true);
	}

	public void TimeEnded () {
		for (int i = 0; i < 4; i++)
			Answers[i].SetActive(false);

		// An unanswered player gets -2; a player who answered with attempts left is locked to that
		// answer.
		if (playerAnswers[0] == -1)
			PlayerAnswer(1, -2, 0);
		else if (playerAttempts[0] > 0)
			PlayerAnswer(1, playerAnswers[0], 0);
		if (playerAnswers[1] == -1)
			PlayerAnswer(2, -2, 0);
		else if (playerAttempts[1] > 0)
			PlayerAnswer(2, playerAnswers[1], 0);
	}

	bool BothPlayersFinished () {
		return playerAnswers[0] != -1 && playerAnswers[1] != -1 && playerAttempts[0] == 0 && playerAttempts[1] == 0;
	}

	public static bool[] AreCorrectAnswers () {
		return new bool[] {Instance.playerAnswers[0] == CorrectIndex, Instance.playerAnswers[1] == CorrectIndex};
	}
	
	public static void HidePanel () {
		Instance.QuestionAnimation.Play("Question Disappear Animation");
        SoundsManager.Instance.PlaySound("Question Fade Out Sound");
	}

	public void DisableHalfOfQuestions () { 
		var indexes = new System.Collections.Generic.List<int> {0, 1, 2, 3};
		// Leaves the correct answer and one random wrong one. Example: CorrectIndex 2 leaves {0,
		// 1, 3}; if Random.Range(0, 3) returns 1, entry 1 is removed, so panels 0 and 3 are
		// disabled.
		indexes.RemoveAt(CorrectIndex);
		indexes.RemoveAt(Random.Range(0, 3));

		Answers[indexes[0]].BombDisable();
		Answers[indexes[1]].BombDisable();
	}

	public void Spy () {
		isSpying = true;

		// Only a real pick, not -1 or -2, is shown now; later picks are shown by DisplayAnswer.
		if (playerAnswers[1] > -1) {
			Answers[playerAnswers[1]].SetTriangles(1, true);
			Answers[playerAnswers[1]].EnemySelected();
		}
	}

	public void AddAttempt (int playerIndex) {
		// If player 1 had used up the turn, the answers player 1 has not yet picked and the
		// booster buttons are enabled again.
		if (playerIndex == 1 && playerAttempts[0] == 0) {
            for (int i = 0; i < 4; i++)
                Answers[i].SetActive(!Answers[i].Player1Answered());

            BoostersManager.Instance.SetButtonsActive(true);
        }

		playerAttempts[playerIndex - 1]++;
	}

}
