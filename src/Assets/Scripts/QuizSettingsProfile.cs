using UnityEngine;

public class QuizSettingsProfile {

	public int numQuestions;
	public int totalTime;
	public int answerTime;

	public bool allowHints;
	public bool allowMark;
	public bool hideNumAns;
	public bool allowWrong;
	public bool randomPhony;

	public int askOption;
	public int answerOption;

	public int questionPriority;
	public int questionPriorityAmount;

	public int wrongPerAns;
	public int wrongPerQuiz;

	public int hintPerAns;
	public int hintPerQuiz;

	public QuizSettingsProfile() {
		numQuestions = 50;
		totalTime = 0;
		answerTime = 0;

		wrongPerAns = 3;
		wrongPerQuiz = 0;

		hintPerAns = 2;
		hintPerQuiz = 0;

		allowHints = true;
		allowMark = true;
		hideNumAns = false;
		allowWrong = true;
		randomPhony = false;

		askOption = 0;
		answerOption = 0;

		questionPriority = -1;
		questionPriorityAmount = -1;
	}

}
