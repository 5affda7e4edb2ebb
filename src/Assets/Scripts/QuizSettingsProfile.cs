/*
 * Plain settings record that QuizSettings fills from its screen and passes on; the constructor
 * sets the defaults shown on a fresh screen.
 */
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
		// Shown in the count box; GenerateQuiz picks a random count only when the box reads 0 or
		// can't be used.
		numQuestions = 50;
		totalTime = 0;
		answerTime = 0;

		wrongPerAns = QuizSettings.DEFAULT_WRONG_ANS;
		wrongPerQuiz = QuizSettings.DEFAULT_WRONG_QUIZ;

		hintPerAns = QuizSettings.DEFAULT_HINT_ANS;
		hintPerQuiz = QuizSettings.DEFAULT_HINT_QUIZ;

		allowHints = true;
		allowMark = true;
		hideNumAns = false;
		allowWrong = true;
		randomPhony = false;

		askOption = QuizSettings.ASK_ALPHA;
		answerOption = QuizSettings.ANS_WORD;

		// QN_NULL leaves the question priority tabs unlit when synced.
		questionPriority = QuizSettings.QN_NULL;
		questionPriorityAmount = QuizSettings.QN_NULL;
	}

}
