/*
 * Runs a quiz setup screen: boxes for question count and times, four groups of tabs (what to ask,
 * how to answer, difficulty toggles, question priority with an amount), and back, help and start
 * buttons. AssignObjects has to run before StartCall, because it finds every widget among the
 * inherited objects by name and wires the click handlers that StartCall and SyncConfig then drive.
 * Which tab is chosen lives partly in int fields and partly in each button's image colour, green
 * meaning selected, so IsSelected reads state back from the screen. The ask and answer handlers
 * call each other to keep the pair valid. GenerateQuiz copies everything into one reused profile
 * that it passes to wordCrow.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class QuizSettings : App {

	private GUIObject numQuestionsBox;
	private GUIObject totalTimeBox;
	private GUIObject answerTimeBox;

	/// <summary>
	/// Found as children of the named boxes; the four hint and wrong count fields come from the
	/// difficulty box's rects and sit under the two parents that are hidden while their toggle is
	/// off.
	/// </summary>
	private TMP_InputField numQnInput;
	private TMP_InputField totalTimeInput;
	private TMP_InputField answerTimeInput;
	private TMP_InputField wrongAnsInput;
	private TMP_InputField wrongQuizInput;
	private TMP_InputField hintAnsInput;
	private TMP_InputField hintQuizInput;
	private RectTransform wrongInputParent;
	private RectTransform hintInputParent;

	

	private GUIObject askOptionBox;
	private GUIObject answerOptionBox;
	private GUIObject diffOptionBox;
	private GUIObject questionOptionBox;
	private GUIObject backButton;
	private GUIObject helpButton;
	private GUIObject startButton;

	// -------------------------------------------------------------------------------------------- //

	private Button[] askOptTabs;
	private Button[] ansOptTabs;

	/// <summary>
	/// Each ASK_ value is both the slot of its button in askOptTabs and the value stored in the
	/// profile's askOption, since AssignObjects places every button at its constant's index.
	/// </summary>
	public const int ASK_ALPHA = 0;
	public const int ASK_DEF = 1;
	public const int ASK_WORD = 2;
	public const int ASK_TAG = 3;

	private Button ask_alpha;
	private Button ask_def;
	private Button ask_word;
	private Button ask_tag;
	
	/// <summary>
	/// Same scheme for answers; which of these tabs are shown depends on the ask option, see
	/// AskOptionTabClicked.
	/// </summary>
	public const int ANS_WORD = 0;
	public const int ANS_NOYES = 1;
	public const int ANS_HOOK = 2;
	public const int ANS_TAG = 3;

	private Button ans_word;
	private Button ans_noyes;
	private Button ans_hook;
	private Button ans_tag;

	/// <summary>
	/// Fallbacks that ParseDefault uses when a per-answer or per-quiz count box is empty, not a
	/// number or negative; the profile constructor uses them too.
	/// </summary>
	public const int DEFAULT_HINT_ANS = 2;
	public const int DEFAULT_HINT_QUIZ = 0;
	public const int DEFAULT_WRONG_ANS = 3;
	public const int DEFAULT_WRONG_QUIZ = 0;

	private Button[] diffOptTabs;
	private Button[] qnOptTabs;

	/// <summary>
	/// Difficulty tabs are independent on/off toggles, not one choice, so they have no
	/// selected-index field and are read with IsSelected.
	/// </summary>
	public const int DIFF_HINT = 0;
	public const int DIFF_WRONG = 1;
	public const int DIFF_MARK = 2;
	public const int DIFF_HIDENUM = 3;
	public const int DIFF_PHONY = 4;

	private Button diff_hint;
	private Button diff_wrong;
	private Button diff_mark;
	private Button diff_hideNum;
	private Button diff_phony;

	public const int QN_NULL = -1;

	/// <summary>
	/// QN_TIME to QN_SCORE (0 to 5) are priority tabs with at most one lit; QN_HIGH to QN_ZERO (6
	/// to 8) pick the amount. QuestionOptionTabClicked splits the two groups on ind &gt;= QN_HIGH,
	/// so the amount values must stay the highest.
	/// </summary>
	public const int QN_TIME = 0;
	public const int QN_QUIZ = 1;
	public const int QN_WRONG = 2;
	public const int QN_CORRECT = 3;
	public const int QN_RANK = 4;
	public const int QN_SCORE = 5;
	public const int QN_HIGH = 6;
	public const int QN_LOW = 7;
	public const int QN_ZERO = 8;

	private Button qn_time;
	private Button qn_quiz;
	private Button qn_wrong;
	private Button qn_correct;
	private Button qn_rank;
	private Button qn_score;
	private Button qn_high;
	private Button qn_low;
	private Button qn_zero;

	/// <summary>
	/// Labels of the three amount tabs, rewritten by QuestionOptionTabClicked to suit the chosen
	/// priority.
	/// </summary>
	private TextMeshProUGUI qn_high_text;
	private TextMeshProUGUI qn_low_text;
	private TextMeshProUGUI qn_zero_text;

	/// <summary>
	/// Indices of the chosen ask and answer tabs; ansOptSelected becomes -1 briefly when its tab is
	/// hidden, and GenerateQuiz skips copying both while either is negative.
	/// </summary>
	private int askOptSelected = 0;
	private int ansOptSelected = 0;
	/// <summary>
	/// Chosen priority and amount, QN_NULL when none.
	/// </summary>
	private int qnOptSelected;
	private int qnAmountSelected;

	// -------------------------------------------------------------------------------------------- //

	private QuizSettingsProfile config = null;
	/// <summary>
	/// Default profile built in StartCall and handed out by QuickQuiz; nothing in this class
	/// changes it.
	/// </summary>
	private QuizSettingsProfile quickConfig = null;
	
	// -------------------------------------------------------------------------------------------- //
	// BUTTON COLORS

	static Color BUTTON_SELECTED_COLOR = Color.green;
	/// <summary>
	/// Selection is stored as this colour pair, so any other colour on a tab image counts as not
	/// selected.
	/// </summary>
	static Color BUTTON_IDLE_COLOR = Color.white;
	
	// -------------------------------------------------------------------------------------------- //

	public override void StartCall(WordCrow wc) {
		base.StartCall(wc);

		// initialize to default values
		AskOptionTabClicked(ASK_ALPHA);
		// Runs after AskOptionTabClicked(ASK_ALPHA) has hidden every answer tab except Word and
		// No/Yes, then lights the Word tab.
		AnswerOptionTabClicked(ANS_WORD);

		config = new QuizSettingsProfile();
		quickConfig = new QuizSettingsProfile();

		SyncConfig(config);
	}

	/// <summary>
	/// Pushes a profile into the widgets: numbers as plain text, choices through the tab handlers,
	/// so the visibility rules for answer tabs and count boxes are applied too.
	/// </summary>
	public void SyncConfig(QuizSettingsProfile conf) {
		numQnInput.text = conf.numQuestions + "";
		totalTimeInput.text = conf.totalTime + "";
		answerTimeInput.text = conf.answerTime + "";

		AskOptionTabClicked(conf.askOption);
		AnswerOptionTabClicked(conf.answerOption);

		// SetDifficultyOptionTab toggles only when the tab differs from the wanted state, so
		// syncing the same profile twice gives the same screen.
		SetDifficultyOptionTab(DIFF_HIDENUM, conf.hideNumAns);
		SetDifficultyOptionTab(DIFF_HINT, conf.allowHints);
		SetDifficultyOptionTab(DIFF_MARK, conf.allowMark);
		SetDifficultyOptionTab(DIFF_PHONY, conf.randomPhony);
		SetDifficultyOptionTab(DIFF_WRONG, conf.allowWrong);

		hintAnsInput.text = conf.hintPerAns + "";
		hintQuizInput.text = conf.hintPerQuiz + "";
		wrongAnsInput.text = conf.wrongPerAns + "";
		wrongQuizInput.text = conf.wrongPerQuiz + "";

		// The first call picks the priority, relabels the amount tabs and may default the amount
		// to High; the second sets the amount. With QN_NULL in both, each call just clears every
		// question tab.
		QuestionOptionTabClicked(conf.questionPriority);
		QuestionOptionTabClicked(conf.questionPriorityAmount);
	}

	public override void StartupCall() {
		base.StartupCall();
		// Shows the hint and wrong count inputs only while their difficulty toggles are lit.
		wrongInputParent.gameObject.SetActive(IsSelected(diff_wrong));
		hintInputParent.gameObject.SetActive(IsSelected(diff_hint));
	}

	public override void AssignObjects() {
		// Matches each inherited GUI object by its name; unknown names are ignored, and a name
		// that never appears leaves its fields null.
		for (int i = 0; i < objects.Count; i++) {
			GUIObject gui = objects[i];
			string n = gui.name;

			if (n == "NumQuestions") {
				numQuestionsBox = gui;
				numQnInput = numQuestionsBox.GetComponentInChildren<TMP_InputField>();
			}
			else if (n == "TotalTime") {
				totalTimeBox = gui;
				totalTimeInput = totalTimeBox.GetComponentInChildren<TMP_InputField>();
			}
			else if (n == "AnswerTime") {
				answerTimeBox = gui;
				answerTimeInput = answerTimeBox.GetComponentInChildren<TMP_InputField>();
			}
			else if (n == "Ask") {
				askOptionBox = gui;

				int j, s = askOptionBox.buttons.Length;

				askOptTabs = new Button[s];
				for (j = 0; j < s; j++) {
					Button b = askOptionBox.buttons[j];
					
					// Only the first letter of a button's name decides its role, so each button in
					// a group needs a distinct first letter.
					switch (b.name[0]) {
						case 'A' : ask_alpha = b; break;
						case 'D' : ask_def = b; break;
						case 'W' : ask_word = b; break;
						case 'T' : ask_tag = b; break;
					}
				}

				// Slots are filled by constant, not by scene order, so the buttons can be laid out
				// in any order; the array is sized from the button count.
				askOptTabs[ASK_ALPHA] = ask_alpha;
				askOptTabs[ASK_DEF] = ask_def;
				askOptTabs[ASK_TAG] = ask_tag;
				askOptTabs[ASK_WORD] = ask_word;
				
				for (j = 0; j < s; j++) {
					// A fresh copy per iteration: j is shared by the whole loop, so a lambda
					// capturing j would see its final value on every tab.
					int ind = j;
					askOptTabs[j].onClick.AddListener(() => AskOptionTabClicked(ind));
				}
			}
			else if (n == "Answer") {
				answerOptionBox = gui;

				int j, s = answerOptionBox.buttons.Length;

				ansOptTabs = new Button[s];
				for (j = 0; j < s; j++) {
					Button b = answerOptionBox.buttons[j];
					
					switch (b.name[0]) {
						case 'W' : ans_word = b; break;
						case 'N' : ans_noyes = b; break;
						case 'H' : ans_hook = b; break;
						case 'T' : ans_tag = b; break;
					}
				}
				
				ansOptTabs[ANS_HOOK] = ans_hook;
				ansOptTabs[ANS_TAG] = ans_tag;
				ansOptTabs[ANS_NOYES] = ans_noyes;
				ansOptTabs[ANS_WORD] = ans_word;

				for (j = 0; j < s; j++) {
					int ind = j;
					ansOptTabs[j].onClick.AddListener(() => AnswerOptionTabClicked(ind));
				}
			}
			else if (n == "DiffOpt") {
				diffOptionBox = gui;

				int j, s = diffOptionBox.buttons.Length;

				diffOptTabs = new Button[s];
				for (j = 0; j < s; j++) {
					Button b = diffOptionBox.buttons[j];
					
					switch (b.name[0]) {
						case 'H' : diff_hint = b; break;
						case 'M' : diff_mark = b; break;
						case 'N' : diff_hideNum = b; break;
						case 'W' : diff_wrong = b; break;
						case 'P' : diff_phony = b; break;
						case 'O' : break;
					}
				}

				// Fixed positions in the difficulty box's rects: 1 and 2 are the hint and wrong
				// parents, and 3 to 6 hold the hint-per-answer, hint-per-quiz, wrong-per-answer
				// and wrong-per-quiz fields.
				hintInputParent = diffOptionBox.rects[1];
				wrongInputParent = diffOptionBox.rects[2];
				hintAnsInput = diffOptionBox.rects[3].GetComponent<TMP_InputField>();
				hintQuizInput = diffOptionBox.rects[4].GetComponent<TMP_InputField>();
				wrongAnsInput = diffOptionBox.rects[5].GetComponent<TMP_InputField>();
				wrongQuizInput = diffOptionBox.rects[6].GetComponent<TMP_InputField>();

				
				diffOptTabs[DIFF_HIDENUM] = diff_hideNum;
				diffOptTabs[DIFF_WRONG] = diff_wrong;
				diffOptTabs[DIFF_HINT] = diff_hint;
				diffOptTabs[DIFF_MARK] = diff_mark;
				diffOptTabs[DIFF_PHONY] = diff_phony;

				for (j = 0; j < s; j++) {
					int ind = j;
					diffOptTabs[j].onClick.AddListener(() => DifficultyOptionTabClicked(ind));
				}
			}
			else if (n == "QnOpt") {
				questionOptionBox = gui;

				int j, s = questionOptionBox.buttons.Length;

				qnOptTabs = new Button[s];
				for (j = 0; j < s; j++) {
					Button b = questionOptionBox.buttons[j];
					
					switch (b.name[0]) {
						case 'T' : qn_time = b; break;
						case 'Q' : qn_quiz = b; break;
						case 'W' : qn_wrong = b; break;
						case 'C' : qn_correct = b; break;
						case 'R' : qn_rank = b; break;
						case 'S' : qn_score = b; break;
						case 'H' : 
							qn_high = b; 
							qn_high_text = qn_high.GetComponentInChildren<TextMeshProUGUI>();
							break;
						case 'L' : 
							qn_low = b; 
							qn_low_text = qn_low.GetComponentInChildren<TextMeshProUGUI>();
							break;
						case 'Z' : 
							qn_zero = b; 
							qn_zero_text = qn_zero.GetComponentInChildren<TextMeshProUGUI>();
							break;
					}
				}
				
				qnOptTabs[QN_CORRECT] = qn_correct;
				qnOptTabs[QN_HIGH] = qn_high;
				qnOptTabs[QN_LOW] = qn_low;
				qnOptTabs[QN_QUIZ] = qn_quiz;
				qnOptTabs[QN_RANK] = qn_rank;
				qnOptTabs[QN_SCORE] = qn_score;
				qnOptTabs[QN_TIME] = qn_time;
				qnOptTabs[QN_WRONG] = qn_wrong;
				qnOptTabs[QN_ZERO] = qn_zero;

				for (j = 0; j < s; j++) {
					int ind = j;
					qnOptTabs[j].onClick.AddListener(() => QuestionOptionTabClicked(ind));
				}
			}
			else if (n == "BackButton") {
				backButton = gui;
				backButton.buttons[0].onClick.AddListener( () => CloseQuizSettings());
			}
			else if (n == "HelpButton") {
				helpButton = gui;
				helpButton.buttons[0].onClick.AddListener( () => SummonHelp());
			}
			else if (n == "StartButton") {
				startButton = gui;
				startButton.buttons[0].onClick.AddListener( () => GenerateQuiz());
			}
		}
	}
	
	/// <summary>
	/// Returns the default profile from StartCall, which is null before StartCall runs.
	/// </summary>
	public QuizSettingsProfile QuickQuiz() {
		return quickConfig;
	}

	// -------------------------------------------------------------------------------------------- //
	// BUTTON METHODS

	public void CloseQuizSettings() {
		ShutdownCall();
	}

	public void SummonHelp() {}

	/// <summary>
	/// Rebuilds config from the screen and passes it on; the same object is reused on every start,
	/// so each field written here overwrites the previous run.
	/// </summary>
	public void GenerateQuiz() {
		config.numQuestions = ParseDefault(numQnInput.text);
		config.totalTime = ParseDefault(totalTimeInput.text);
		config.answerTime = ParseDefault(answerTimeInput.text);

		// An empty, invalid, negative or zero count becomes random; Unity's int Random.Range
		// excludes the maximum, so the result is 50 to 249.
		if (config.numQuestions == 0) config.numQuestions = Random.Range(50, 250);

		// If either selection is -1, the profile keeps its previous ask and answer values.
		if (askOptSelected >= 0 && ansOptSelected >= 0) {
			config.askOption = askOptSelected;
			config.answerOption = ansOptSelected;
		}

		config.wrongPerAns = ParseDefault(wrongAnsInput.text, DEFAULT_WRONG_ANS);
		config.wrongPerQuiz = ParseDefault(wrongQuizInput.text, DEFAULT_WRONG_QUIZ);
		config.hintPerAns = ParseDefault(hintAnsInput.text, DEFAULT_HINT_ANS);
		config.hintPerQuiz = ParseDefault(hintQuizInput.text, DEFAULT_HINT_QUIZ);

		// Cleared first so a toggle switched off since the last start doesn't keep its old true
		// value.
		config.hideNumAns = false;
		config.allowHints = false;
		config.allowMark = false;
		config.allowWrong = false;
		config.randomPhony = false;

		if (IsSelected(diff_hideNum)) config.hideNumAns = true;
		if (IsSelected(diff_hint)) config.allowHints = true;
		if (IsSelected(diff_mark)) config.allowMark = true;
		if (IsSelected(diff_phony)) config.randomPhony = true;
		if (IsSelected(diff_wrong)) config.allowWrong = true;

		// Copied as they stand, QN_NULL included.
		config.questionPriority = qnOptSelected;
		config.questionPriorityAmount = qnAmountSelected;

		wordCrow.GenerateQuiz(config);
	}

	// -------------------------------------------------------------------------------------------- //

	public void AskOptionTabClicked(int ind) {
		// While No/Yes is the answer, Alpha is hidden and the ask tabs are shown inverted: the
		// chosen one is idle and the other two are lit. For example, choosing Def leaves Def white
		// and Word and Tag green; choosing Alpha only stores the index.
		if (ansOptSelected == ANS_NOYES) {
			askOptSelected = ind;

			switch (ind) {
				case ASK_ALPHA : break;
				case ASK_DEF :
					ask_def.image.color = BUTTON_IDLE_COLOR;
					ask_word.image.color = BUTTON_SELECTED_COLOR;
					ask_tag.image.color = BUTTON_SELECTED_COLOR;
					break;
				case ASK_WORD :
					ask_word.image.color = BUTTON_IDLE_COLOR;
					ask_def.image.color = BUTTON_SELECTED_COLOR;
					ask_tag.image.color = BUTTON_SELECTED_COLOR;
					break;
				case ASK_TAG :
					ask_tag.image.color = BUTTON_IDLE_COLOR;
					ask_def.image.color = BUTTON_SELECTED_COLOR;
					ask_word.image.color = BUTTON_SELECTED_COLOR;
					break;
			}
			
			return;
		}

		// RESET
		
		int i;
		// Every ask tab goes idle and every answer tab is hidden; the switch below then lights the
		// chosen ask tab and shows only the answers it allows.
		for (i = 0; i < askOptTabs.Length; i++) {
			askOptTabs[i].image.color = BUTTON_IDLE_COLOR;
		}
		
		for (i = 0; i < ansOptTabs.Length; i++) {
			ansOptTabs[i].gameObject.SetActive(false);
		}

		// LIGHT UP NEW

		askOptSelected = ind;
		switch (ind) {
			case ASK_ALPHA: // -------------------------------------
				ask_alpha.image.color = BUTTON_SELECTED_COLOR;

				ans_word.gameObject.SetActive(true);
				ans_noyes.gameObject.SetActive(true);

				break;

			case ASK_DEF: // -------------------------------------
				ask_def.image.color = BUTTON_SELECTED_COLOR;
				
				ans_word.gameObject.SetActive(true);
				ans_tag.gameObject.SetActive(true);
				ans_noyes.gameObject.SetActive(true);

				break;
				
			case ASK_TAG: // -------------------------------------
				ask_tag.image.color = BUTTON_SELECTED_COLOR;
				
				ans_word.gameObject.SetActive(true);
				ans_noyes.gameObject.SetActive(true);

				break;

			case ASK_WORD: // ------------------------------------
				ask_word.image.color = BUTTON_SELECTED_COLOR;

				ans_hook.gameObject.SetActive(true);
				ans_tag.gameObject.SetActive(true);
				ans_noyes.gameObject.SetActive(true);

				break;
		}

		// If the current answer was just hidden, it is dropped and a visible default is chosen:
		// Tag for Word, since Word hides the Word answer, otherwise Word. Example: Def with Tag,
		// then Alpha, hides Tag, so the answer falls back to Word.
		if (ansOptSelected >= 0 && !ansOptTabs[ansOptSelected].gameObject.activeSelf) {
			ansOptTabs[ansOptSelected].image.color = BUTTON_IDLE_COLOR;
			ansOptSelected = -1;
			
			if (ind != ASK_WORD) AnswerOptionTabClicked(ANS_WORD);
			else AnswerOptionTabClicked(ANS_TAG);
		}
	}

	public void AnswerOptionTabClicked(int ind) {
		int i;

		// No/Yes locks the ask side: Alpha is hidden, all answer tabs are shown, and the ask index
		// becomes Tag, drawn with the same inverted colours AskOptionTabClicked uses in this mode.
		if (ind == ANS_NOYES) {
			// Lock ASK open
			ask_alpha.gameObject.SetActive(false);

			for (i = 0; i < ansOptTabs.Length; i++) {
				ansOptTabs[i].image.color = BUTTON_IDLE_COLOR;
				ansOptTabs[i].gameObject.SetActive(true);
			}

			ansOptTabs[ind].image.color = BUTTON_SELECTED_COLOR;

			ansOptSelected = ind;
			askOptSelected = ASK_TAG;

			ask_word.image.color = BUTTON_SELECTED_COLOR;
			ask_def.image.color = BUTTON_SELECTED_COLOR;
			ask_tag.image.color = BUTTON_IDLE_COLOR;
			ask_alpha.image.color = BUTTON_IDLE_COLOR;

			return;
		}

		// Any other answer brings Alpha back.
		ask_alpha.gameObject.SetActive(true);

		// Leaving No/Yes resets the ask side to Alpha, which also rehides answers Alpha doesn't
		// allow. Example: from No/Yes, clicking Hook selects Hook, Alpha then hides it, and the
		// answer falls back to Word.
		if (ansOptSelected == ANS_NOYES) {
			for (i = 0; i < ansOptTabs.Length; i++) {
					ansOptTabs[i].image.color = BUTTON_IDLE_COLOR;
			}

			ansOptTabs[ind].image.color = BUTTON_SELECTED_COLOR;

			ansOptSelected = ind;
			AskOptionTabClicked(ASK_ALPHA);

		} else {
			for (i = 0; i < ansOptTabs.Length; i++) {
				ansOptTabs[i].image.color = BUTTON_IDLE_COLOR;
			}

			ansOptTabs[ind].image.color = BUTTON_SELECTED_COLOR;

			ansOptSelected = ind;
		}
	}

	public void QuestionOptionTabClicked(int ind) {
		
		// A negative index clears every question tab and the amount, leaving qnOptSelected as it
		// was.
		if (ind < 0) {
			for (int j = 0; j < qnOptTabs.Length; j++) {
				qnOptTabs[j].image.color = BUTTON_IDLE_COLOR;
			}

			qnAmountSelected = QN_NULL;
			return;
		}
		
		// Amount tabs: only these three are reset, so the lit priority tab stays; nothing here
		// requires a priority to be chosen.
		if (ind >= QN_HIGH) {
			qn_high.image.color = BUTTON_IDLE_COLOR;
			qn_low.image.color = BUTTON_IDLE_COLOR;
			qn_zero.image.color = BUTTON_IDLE_COLOR;

			qnOptTabs[ind].image.color = BUTTON_SELECTED_COLOR;
			qnAmountSelected = ind;

			return;
		}
		
		// RESET
		
		for (int i = 0; i < QN_HIGH; i++) {
			qnOptTabs[i].image.color = BUTTON_IDLE_COLOR;
		}

		// Clicking the lit priority again turns it off and clears its amount too. Example: Score
		// then Score gives QN_NULL for both.
		if (qnOptSelected >= 0 && qnOptSelected == ind) { // doubleclick off
			qnOptSelected = QN_NULL;
			if (qnAmountSelected >= 0) {
				qnOptTabs[qnAmountSelected].image.color = BUTTON_IDLE_COLOR;
				qnAmountSelected = QN_NULL;
			}
			return;
		}

		qnOptTabs[ind].image.color = BUTTON_SELECTED_COLOR;
		qnOptSelected = ind;

		// The Time priority renames the amounts Old, Recent and Never; any other priority uses
		// High, Low and Zero. If no amount is chosen yet, the recursive call below lights High.
		if (ind == QN_TIME) {
			qn_high_text.SetText("Old");
			qn_low_text.SetText("Recent");
			qn_zero_text.SetText("Never");
		}
		else {
			qn_high_text.SetText("High");
			qn_low_text.SetText("Low");
			qn_zero_text.SetText("Zero");
		}

		// default to HIGH
		if (qnAmountSelected == QN_NULL) QuestionOptionTabClicked(QN_HIGH);
	}

	public void DifficultyOptionTabClicked(int ind) {
		// Flips one toggle, then updates both count boxes, since either toggle may be the one
		// clicked.
		Toggle(diffOptTabs[ind]);
		wrongInputParent.gameObject.SetActive(IsSelected(diff_wrong));
		hintInputParent.gameObject.SetActive(IsSelected(diff_hint));
	}

	public void SetDifficultyOptionTab(int ind, bool b) {
		// Unlike a click, this sets a wanted state, toggling only when the tab differs from it.
		if (IsSelected(diffOptTabs[ind]) != b) Toggle(diffOptTabs[ind]);
		wrongInputParent.gameObject.SetActive(IsSelected(diff_wrong));
		hintInputParent.gameObject.SetActive(IsSelected(diff_hint));
	}

	// -------------------------------------------------------------------------------------------- //

	public int ParseDefault(string str, int def = 0) {
		// Starts from def so null or empty text returns it; TryParse writes 0 on failure, hence
		// the reset to def. Examples with def 3: "" gives 3, "x" gives 3, "-2" gives 3, "5" gives
		// 5.
		int ret = def;

		if (str != null && str.Length > 0) {
			if (!int.TryParse(str, out ret)) ret = def;
			if (ret < 0) ret = def;
		}

		return ret;
	}

	/// <summary>
	/// Flips a tab between the two colours; a tab in any other colour becomes selected.
	/// </summary>
	public void Toggle(Button tab) {
		if (IsSelected(tab)) tab.image.color = BUTTON_IDLE_COLOR;
		else tab.image.color = BUTTON_SELECTED_COLOR;
	}

	public bool IsSelected(Button tab) {
		// Exact colour comparison is the only selection test for difficulty tabs and for the count
		// boxes' visibility.
		if (tab.image.color == BUTTON_SELECTED_COLOR) return true;
		return false;
	}
}
