/*
 * Runs a timed anagram quiz on a Unity screen: each question's alphagram is laid out as clickable
 * letter tiles, and the player forms an answer by clicking tiles or pressing letter keys. RunQuiz
 * configures the screen from a settings profile and starts RunQuizCRT. That coroutine steps
 * through the questions and their anagrams and polls every frame until the answer reaches the
 * alphagram's length. It then grades the answer, flashes the result, records a history entry and
 * ends on a summary panel. The buttons and Update talk to the coroutine only through shared fields
 * such as answerWord, marked, result, skip, skipAll and awaitingAnswer. AssignObjects must fill
 * the UI fields before StartCall runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using System.Linq;

/// <summary>
/// Quiz screen built on App. UI references are bound by object name, the quiz itself runs as a
/// coroutine, and Update handles keyboard input and the countdown timers.
/// </summary>
public class Quizzer : App
{
    // UI
    [Header("UpperPanel")]
        GUIObject upperPanel;
        GUIObject backButton;
        GUIObject settingsButton;
        GUIObject totalTimeBox; //box holder
        GUIObject answerTimeBox; //box holder
        GUIObject correctCounter;
        GUIObject wrongCounter;
        GUIObject questionCounter;
        GUIObject numAnagramCounter;
        /// <summary>
        /// These are images[1] and images[2] of the NumAnagrams object; CorrectResultCRT fades
        /// their alpha up and back down as the correct or wrong flash.
        /// </summary>
        Image anagramCorrectDisplay;
        Image anagramWrongDisplay;
        TextMeshProUGUI correctCounterText;
        TextMeshProUGUI wrongCounterText;
        TextMeshProUGUI questionCounterText;
        TextMeshProUGUI numAnagramText;
        TextMeshProUGUI totalTimeText;
        TextMeshProUGUI answerTimeText;
        TextMeshProUGUI answerAreaText;

    [Header("QuizArea")] 
        GUIObject answerArea;
        GUIObject divider;
        /// <summary>
        /// rects[3] of the Divider object; it is shown while an answer is graded or skipped and
        /// hidden again when input reopens for another try.
        /// </summary>
        RectTransform dividerBlocker;
        GUIObject rackArea;
        /// <summary>
        /// Read once in StartCall, so SyncDragTiles always sizes tiles against the rack's size at
        /// that moment.
        /// </summary>
        Vector2 rackAreaSize;
        GUIObject workspace;
        GUIObject correctButton;
        GUIObject wrongButton;
        GUIObject hintButton;
        GUIObject historyButton;
        GUIObject correctAllButton;
        GUIObject wrongAllButton;
        GUIObject skipButton;
        GUIObject skipAllButton;
        GUIObject singleRowButton;
        GUIObject recallButton;
    [Header("QuizComplete")]
        GUIObject quizComplete;
        GUIObject quizRegenBox;
        TextMeshProUGUI quizComp_Correct;
        TextMeshProUGUI quizComp_Wrong;
        TextMeshProUGUI quizComp_Time;
        TextMeshProUGUI quizComp_Hint;
        TextMeshProUGUI quizComp_Skip;
        TextMeshProUGUI quizComp_WordColumn;
        TextMeshProUGUI quizComp_ResultColumn;
        TextMeshProUGUI quizComp_Header;
        Button quizComp_Back;
        Button quizComp_Repeat;
        Button quizComp_Regen;
        Button quizComp_ViewWords;
        /// <summary>
        /// Codes the summary panel's buttons pass to QuizCompleteButtonClicked.
        /// </summary>
        const int QUIZCOMP_BACK = 0;
        const int QUIZCOMP_REPEAT = 1;
        const int QUIZCOMP_REGEN = 2;
        const int QUIZCOMP_VIEWWORDS = 3;
        
    [Header("LowerPanel")] 
        GUIObject lowerPanel;
        GUIObject historyBarPrefab;
        Vector2 historyBarSize;
        /// <summary>
        /// Grid dimensions come from the workspace size divided by one bar's size; numHistoryBars
        /// is their product and fixes how many entries can be shown.
        /// </summary>
        int historyBarRows, historyBarCols;
        int numHistoryBars;
        List<GUIObject> historyBars;
        /// <summary>
        /// Parallel lists, one item per answered anagram, in answer order; each status is an index
        /// into historyIcons.
        /// </summary>
        List<string> historyStrings;
        List<int> historyStatuses;
        Sprite[] historyIcons;
        /// <summary>
        /// The STATUS values double as indices into historyIcons, so they must stay 0..2.
        /// </summary>
        const int STATUS_WRONG = 0;
        const int STATUS_CORRECT = 1;
        const int STATUS_SKIP = 2;
        /// <summary>
        /// Bars are tinted by index in a repeating blue, pink, red cycle.
        /// </summary>
        static Color HISTORY_BAR_PINK = new Color(1, 0.7f, 0.9f);
        static Color HISTORY_BAR_BLUE = new Color(0.6f, 1, 1);
        static Color HISTORY_BAR_RED = new Color(1, 0.85f, 0.7f);

    // QUIZ STUFF
    int numberQuestionsOpt;
    int totalTimeOpt;
    int answerTimeOpt;
    string wordLengthString;
    List<int> wordLengths;
    List<int> wordLengthIndices;
    List<Alphagram> workingAlphaList;
    List<Word> workingWordsList;
    Quiz activeQuiz;
    Question activeQuestion;
    QuizSettingsProfile activeProfile;
    WordDB activeDB;
    GameObject dragTilePrefab;
    List<DragTile> tiles;
    List<DragTile> tilesSelected;
    /// <summary>
    /// Recomputed on every SyncDragTiles call and used for tile layout.
    /// </summary>
    int RACK_COLUMNS;
    /// <summary>
    /// Letters of the selected tiles in selection order; once its length equals the alphagram's
    /// length, RunQuizCRT grades it.
    /// </summary>
    string answerWord;
    /// <summary>
    /// Both timers are in seconds: totalTime counts down across the whole quiz, answerTime is reset
    /// for each anagram.
    /// </summary>
    float totalTime;
    float answerTime;
    float timeTakenQuiz;
    /// <summary>
    /// Set to a RESULT_ code by the mark buttons; nonzero means the current answer was filled in by
    /// a button rather than typed, and its value becomes the result.
    /// </summary>
    int marked;
    /// <summary>
    /// Grade of the current anagram; a negative value means a wrong attempt was made.
    /// RESULT_ALL_CORRECT and RESULT_ALL_WRONG survive into later anagrams of the same question so
    /// they get marked automatically.
    /// </summary>
    int result;
    bool paused;
    bool timing_total;
    bool timing_answer;
    /// <summary>
    /// skip is cleared after one anagram, while skipAll stays set for the rest of the question, so
    /// every remaining anagram is skipped.
    /// </summary>
    bool skip;
    bool skipAll;
    bool quizRunning;
    /// <summary>
    /// The "Answer" counters reset for each anagram and the "Quiz" counters for each run; the
    /// profile's per-answer and per-quiz limits are checked against them.
    /// </summary>
    int hintsGivenAnswer, hintsGivenQuiz;
    int wrongAnswersAnswer, wrongAnswersQuiz;
    int skipsUsedQuiz;
    /// <summary>
    /// Keys for the letters on the current rack, each listed once; Update polls only these.
    /// </summary>
    List<KeyCode> activeKeys;
    /// <summary>
    /// Keyboard input and both timers in Update work only while this is true; the inner loop of
    /// RunQuizCRT keeps polling while it stays true.
    /// </summary>
    bool awaitingAnswer;
    bool forceSingleRow;
    public const int BTN_HINT = 1;
    public const int BTN_MARK_CORRECT = 2;
    public const int BTN_MARK_WRONG = 3;
    public const int BTN_BACK = 4;
    public const int BTN_MENU = 5;
    public const int BTN_HISTORY = 6;
    public const int BTN_ALL_CORRECT = 7;
    public const int BTN_ALL_WRONG = 8;
    public const int BTN_SKIP = 9;
    public const int BTN_ALL_SKIP = 10;
    public const int BTN_SINGLE_ROW = 11;
    public const int BTN_RECALL = 12;
    /// <summary>
    /// Positive codes count as answered correctly (credited or not), negative ones as wrong; the
    /// ±11 "all" variants carry over between anagrams.
    /// </summary>
    public const int RESULT_CORRECT = 1;
    public const int RESULT_CORRECT_AFTER_WRONG = 2;
    public const int RESULT_WRONG = -1;
    public const int RESULT_ALL_CORRECT = 11;
    public const int RESULT_ALL_WRONG = -11;
    public const int RESULT_CORRECT_UNCREDITED = 3;


    /// <summary>
    /// Creates the working lists, maps status icons, builds the history grid and hooks every button
    /// to ButtonClicked. Example: a 600×400 workspace with 200×50 bars gives 3 columns × 8 rows =
    /// 24 bars.
    /// </summary>
    public override void StartCall(WordCrow wc){
        base.StartCall(wc);

        dragTilePrefab = wordCrow.dragTilePrefab;
        tiles = new List<DragTile>();
        tilesSelected = new List<DragTile>();
        workingAlphaList = new List<Alphagram>();
        workingWordsList = new List<Word>();
        wordLengths = new List<int>();
        wordLengthIndices = new List<int>();
        activeKeys = new List<KeyCode>();
        historyBars = new List<GUIObject>();
        historyStrings = new List<string>();
        historyStatuses = new List<int>();
        historyIcons = new Sprite[3];
        historyIcons[STATUS_WRONG] = wordCrow.wrongIcon;
        historyIcons[STATUS_CORRECT] = wordCrow.correctIcon;
        historyIcons[STATUS_SKIP] = wordCrow.skipIcon;
        
        // The bar size is read from the prefab before it is hidden, and the prefab itself stays
        // inactive so only the clones appear.
        historyBarSize = historyBarPrefab.rects[0].sizeDelta;
        historyBarPrefab.Active(false);
        historyBarCols = Mathf.RoundToInt(workspace.rects[0].sizeDelta.x / historyBarSize.x);
        historyBarRows = Mathf.RoundToInt(workspace.rects[0].sizeDelta.y / historyBarSize.y);
        numHistoryBars = historyBarCols * historyBarRows;
        
        correctButton.buttons[0].onClick.AddListener(()=>{ButtonClicked(BTN_MARK_CORRECT);});
        wrongButton.buttons[0].onClick.AddListener(()=>{ButtonClicked(BTN_MARK_WRONG);});
        backButton.buttons[0].onClick.AddListener(()=>{ButtonClicked(BTN_BACK);});
        settingsButton.buttons[0].onClick.AddListener(()=>{ButtonClicked(BTN_MENU);});
        hintButton.buttons[0].onClick.AddListener(()=>{ButtonClicked(BTN_HINT);});
        historyButton.buttons[0].onClick.AddListener(()=>{ButtonClicked(BTN_HISTORY);});
        correctAllButton.buttons[0].onClick.AddListener(()=>{ButtonClicked(BTN_ALL_CORRECT);});
        wrongAllButton.buttons[0].onClick.AddListener(()=>{ButtonClicked(BTN_ALL_WRONG);});
        skipButton.buttons[0].onClick.AddListener(()=>{ButtonClicked(BTN_SKIP);});
        skipAllButton.buttons[0].onClick.AddListener(()=>{ButtonClicked(BTN_ALL_SKIP);});
        // SingleRowButton is the only button treated as optional; every other button is used
        // without a null check.
        if(singleRowButton != null){
            singleRowButton.buttons[0].onClick.AddListener(()=>{ButtonClicked(BTN_SINGLE_ROW);});
        }
        recallButton.buttons[0].onClick.AddListener(()=>{ButtonClicked(BTN_RECALL);});

        paused = false;

        // Uses the rect's actual size, not sizeDelta, because sizeDelta differs from the size when
        // the rect is stretched by its anchors.
        rackAreaSize = rackArea.rects[0].rect.size;

        GUIObject hb;
        for(int i = 0; i < numHistoryBars; i++){
            hb = Instantiate(historyBarPrefab.gameObject, workspace.rects[1]).GetComponent<GUIObject>();
            historyBars.Add(hb);
            // Fills row by row going downward; with 3 columns, bar 4 sits in column 1, row 1, at
            // (size.x, -size.y).
            hb.rects[0].anchoredPosition = new Vector2(i%historyBarCols*historyBarSize.x, -(i/historyBarCols)*historyBarSize.y);
            // Copies i so that each listener captures its own index instead of the loop variable's
            // final value.
            int ind = i;
            hb.buttons[0].onClick.AddListener(()=>{HistoryBarClicked(ind);});
            if(i%3 == 0){
                hb.images[0].color = HISTORY_BAR_BLUE;
            }else if(i%3 == 1){
                hb.images[0].color = HISTORY_BAR_PINK;
            }else{
                hb.images[0].color = HISTORY_BAR_RED;
            }
        }
    }
    /// <summary>
    /// Resets the screen to an idle state whenever the app starts up.
    /// </summary>
    public override void StartupCall(){
        base.StartupCall();
        Cleanup();
    }
    public void Pause(bool p){
        paused = p;
    }
    /// <summary>
    /// Binds fields by exact GameObject name; for the counters, texts[0] is the label, and
    /// NumAnagrams also supplies images[1] and images[2] as the flash overlays.
    /// </summary>
    public override void AssignObjects(){
        //Upper Area
        for(int i = 0; i < objects.Count; i++){
            GUIObject o = objects[i];
            switch(o.name){
                case "UpperPanel":
                    upperPanel = o;
                    break;
                case "SettingsButton":
                    settingsButton = o;
                    break;
                case "BackButton":
                    backButton = o;
                    break;
                case "QuestionNumber":
                    questionCounter = o;
                    questionCounterText = questionCounter.texts[0];
                    break;
                case "Correct":
                    correctCounter = o;
                    correctCounterText = correctCounter.texts[0];
                    break;
                case "Wrong":
                    wrongCounter = o;
                    wrongCounterText = wrongCounter.texts[0];
                    break;
                case "TotalTime":
                    totalTimeBox = o;
                    totalTimeText = totalTimeBox.texts[0];
                    break;
                case "AnswerTime":
                    answerTimeBox = o;
                    answerTimeText = answerTimeBox.texts[0];
                    break;
                case "NumAnagrams":
                    numAnagramCounter = o;
                    numAnagramText = numAnagramCounter.texts[0];
                    anagramCorrectDisplay = numAnagramCounter.images[1];
                    anagramWrongDisplay = numAnagramCounter.images[2];
                    break;
                case "AnswerArea":
                    answerArea = o;
                    answerAreaText = answerArea.texts[0];
                    break;
                case "Divider":
                    divider = o;
                    dividerBlocker = divider.rects[3];
                    break;
                case "WrongButton":
                    wrongButton = o;
                    break;
                case "WrongAllButton":
                    wrongAllButton = o;
                    break;
                case "CorrectButton":
                    correctButton = o;
                    break;
                case "CorrectAllButton":
                    correctAllButton = o;
                    break;
                case "SkipButton":
                    skipButton = o;
                    break;
                case "SkipAllButton":
                    skipAllButton = o;
                    break;
                case "HintButton":
                    hintButton = o;
                    break;
                case "HistoryButton":
                    historyButton = o;
                    break;
                case "SingleRowButton":
                    singleRowButton = o;
                    break;
                case "RecallButton":
                    recallButton = o;
                    break;
                case "RackArea":
                    rackArea = o;
                    break;
                case "Workspace":
                    workspace = o;
                    break;
                case "QuizComplete":
                    quizComplete = o;
                    // Summary texts are told apart by the first letter of their name: a name
                    // starting with "Wr" is the wrong count, any other "W" name is the word
                    // column. Names with unlisted first letters are ignored.
                    for(int t = 0; t < quizComplete.texts.Length; t++){
                        TextMeshProUGUI textObj = quizComplete.texts[t];
                        string n = textObj.name;
                        switch(n[0]){
                            case 'W':
                                if(n[1] == 'r'){
                                    quizComp_Wrong = textObj;
                                }else{
                                    quizComp_WordColumn = textObj;
                                }
                                break;
                            case 'H':
                                quizComp_Hint = textObj;
                                break;
                            case 'C':
                                quizComp_Correct = textObj;
                                break;
                            case 'T':
                                quizComp_Time = textObj;
                                break;
                            case 'S':
                                quizComp_Skip = textObj;
                                break;
                            case 'R':
                                quizComp_ResultColumn = textObj;
                                break;
                            case 'Q':
                                quizComp_Header = textObj;
                                break;
                        }
                    }
                    for(int t = 0; t < quizComplete.buttons.Length; t++){
                        Button butObj = quizComplete.buttons[t];
                        string n = butObj.name;
                        // Buttons: "B" means back; an "R" name whose third letter is 'p' is
                        // repeat, any other "R" is regenerate; "V" means view words. An "R" name
                        // therefore needs at least three characters.
                        switch(n[0]){
                            case 'B':
                                quizComp_Back = butObj;
                                quizComp_Back.onClick.AddListener(()=>{QuizCompleteButtonClicked(QUIZCOMP_BACK);});
                                break;
                            case 'R':
                                if(n[2] == 'p'){
                                    quizComp_Repeat = butObj;
                                    quizComp_Repeat.onClick.AddListener(()=>{QuizCompleteButtonClicked(QUIZCOMP_REPEAT);});
                                }else{
                                    quizComp_Regen = butObj;
                                    quizComp_Regen.onClick.AddListener(()=>{QuizCompleteButtonClicked(QUIZCOMP_REGEN);});
                                }
                                break;
                            case 'V':
                                quizComp_ViewWords = butObj;
                                quizComp_ViewWords.onClick.AddListener(()=>{QuizCompleteButtonClicked(QUIZCOMP_VIEWWORDS);});
                                break;
                        }
                    }
                break;
                case "RegenPrompt":
                    quizRegenBox = o;
                    // Button 0 only closes the prompt, while buttons 1 and 2 both regenerate the
                    // quiz, passing false and true respectively.
                    quizRegenBox.buttons[0].onClick.AddListener(()=>{quizRegenBox.Active(false);});
                    quizRegenBox.buttons[1].onClick.AddListener(()=>{wordCrow.RegenerateQuiz(false);});
                    quizRegenBox.buttons[2].onClick.AddListener(()=>{wordCrow.RegenerateQuiz(true);});
                break;
                case "LowerPanel":
                    lowerPanel = o;
                break;
                case "HistoryBar":
                    historyBarPrefab = o;
                break;
            }
        }
    }
    /// <summary>
    /// Resets flags, counters, timers and visibility, and clears the history bars. It does not
    /// touch activeQuiz's own totals and does not stop coroutines.
    /// </summary>
    public void Cleanup(){
        paused = false;
        timing_total = false;
        timing_answer = false;
        numAnagramCounter.images[0].color = Color.white;
        Utility.SetAlpha(anagramCorrectDisplay, 0);
        Utility.SetAlpha(anagramWrongDisplay, 0);
        hintButton.Active(true);
        totalTimeBox.Active(true);
        answerTimeBox.Active(true);
        correctButton.Active(true);
        correctAllButton.Active(true);
        skipAllButton.Active(true);
        skipButton.Active(true);
        correctCounterText.SetText("0");
        wrongCounterText.SetText("0");
        answerTimeText.text = "00:00";
        totalTimeText.SetText("00:00");
        quizComplete.Active(false);
        quizRegenBox.Active(false);
        historyStatuses.Clear();
        historyStrings.Clear();
        SyncHistory();
    }
    /// <summary>
    /// Timer boxes appear only for positive profile times. allowMark toggles the correct and skip
    /// buttons, but the wrong buttons stay visible either way, and hints follow allowHints.
    /// </summary>
    public void RunQuiz(Quiz quiz, QuizSettingsProfile prof){
        Cleanup();
        activeQuiz = quiz;
        activeProfile = prof;

        if(prof.totalTime <= 0){
            totalTimeBox.Active(false);
            timing_total = false;
        }else{
            totalTimeBox.Active(true);
            timing_total = true;
        }

        if(prof.answerTime <= 0){
            answerTimeBox.Active(false);
            timing_answer = false;
        }else{
            answerTimeBox.Active(true);
            timing_answer = true;
        }
        
        if(prof.allowMark){
            correctButton.Active(true);
            correctAllButton.Active(true);
            skipAllButton.Active(true);
            skipButton.Active(true);
        }else{
            correctButton.Active(false);
            correctAllButton.Active(false);
            skipAllButton.Active(false);
            skipButton.Active(false);
        }

        if(prof.allowHints){
            hintButton.Active(true);
        }else{
            hintButton.Active(false);
        }
       

        StartCoroutine(RunQuizCRT());
    }
    /// <summary>
    /// Outer loop: one pass per question. Inner loop: one pass per anagram. Innermost loop: polls
    /// each frame until that anagram is answered, skipped or auto-marked.
    /// </summary>
    public IEnumerator RunQuizCRT(){
        quizRunning = true;
        activeQuiz.Prepare();

        awaitingAnswer = true;

        // The profile's total time is in minutes; 5 becomes 300 seconds.
        totalTime = activeProfile.totalTime * 60;
        wrongAnswersQuiz = 0;
        hintsGivenQuiz = 0;
        skipsUsedQuiz = 0;
        timeTakenQuiz = 0;
        // qnNumber is incremented before it is shown, so the counter reads from 1 up to
        // numQuestions.
        while(activeQuiz.qnNumber < activeQuiz.numQuestions){
            activeQuiz.qnNumber++;
            questionCounterText.SetText(activeQuiz.qnNumber.ToString() + "/" + activeQuiz.numQuestions);

            // If no question is returned the loop ends early, and the completion check below then
            // shows the summary only if the question count was reached.
            activeQuestion = activeQuiz.RandomQuestion(true);
            if(activeQuestion == null){
                break;
            }
            activeQuestion.Prepare();

            string alphaStr = activeQuestion.alpha.alpha;
            int length = alphaStr.Length;
            int numAnags = activeQuestion.alpha.number;
            int ansAnags = 0;
            // A float, because a correct answer after a wrong attempt earns 0.5.
            float corAnags = 0;

            skip = false;
            skipAll = false;

            if(activeProfile.hideNumAns){
                numAnagramText.SetText("Anagrams: " + ansAnags + " / ???");
            }else{
                numAnagramText.SetText("Anagrams: " + ansAnags + " / " + numAnags);
            }
            result = 0;
            marked = 0;
            // The quiz-wide wrong limit is checked only when a question starts, so going over it
            // mid-question ends the quiz at the next question. QuizLost stops all coroutines.
            if(activeProfile.wrongPerQuiz > 0 && wrongAnswersQuiz >= activeProfile.wrongPerQuiz){
                QuizLost();
                yield break;
            }

            // Each pass handles one anagram; ansAnags rises on correct, marked-wrong and skipped
            // outcomes, but not on a typed wrong answer, which is retried.
            while(ansAnags < numAnags){
                answerTime = activeProfile.answerTime;
                awaitingAnswer = true;
                //Flash color to zero
                Utility.SetAlpha(anagramCorrectDisplay, 0);
                Utility.SetAlpha(anagramWrongDisplay, 0);
                tilesSelected.Clear();
                SyncDragTiles(alphaStr);
                SetAnswerWord("");
                wrongAnswersAnswer = 0;
                hintsGivenAnswer = 0;

                // A bulk mark from the previous anagram is applied to this one by pressing the
                // matching mark button in code; otherwise result starts fresh at 0.
                if(result == RESULT_ALL_CORRECT){
                    ButtonClicked(BTN_MARK_CORRECT);
                }else if(result == RESULT_ALL_WRONG){
                    ButtonClicked(BTN_MARK_WRONG);
                }else{
                    result = 0;
                    dividerBlocker.gameObject.SetActive(false);
                }
                

                while(awaitingAnswer){
                    // When the answer timer hits zero, the answer is marked wrong via the button.
                    // That fills answerWord with the closest word, so the length check below
                    // grades it as wrong.
                    if(timing_answer && answerTime <= 0){
                        ButtonClicked(BTN_MARK_WRONG);
                    }
                    // Reaching the per-answer wrong limit forces the same wrong mark as a timeout.
                    if(activeProfile.wrongPerAns > 0 && wrongAnswersAnswer >= activeProfile.wrongPerAns){
                        ButtonClicked(BTN_MARK_WRONG);
                    }
                    // Skipping records the closest remaining word (a random one if nothing is
                    // typed) as skipped and shows it on the rack. If no words remain, nothing is
                    // recorded.
                    if(skip || skipAll){
                        skipsUsedQuiz++;
                        awaitingAnswer = false;
                        dividerBlocker.gameObject.SetActive(true);
                        result = 0;
                        marked = 0;
                        Word skippedWord = FindClosestAnswer();
                        if(skippedWord != null){
                            skippedWord.Skipped();
                            ShiftWord(skippedWord);
                            SyncWord(skippedWord.word);
                            ansAnags++;
                            if(activeProfile.hideNumAns){
                                numAnagramText.SetText("Anagrams: " + ansAnags + " / ???");
                            }else{
                                numAnagramText.SetText("Anagrams: " + ansAnags + " / " + numAnags);
                            }
                            AddHistory(skippedWord.HistoryString(), STATUS_SKIP);
                            // Since skip or skipAll is set, this flash is the slower, blue-tinted
                            // one.
                            yield return CorrectResultCRT(false);
                            ReturnTiles();
                        }
                        // Only a single skip is cleared here; with skipAll the blocker stays up
                        // and the next anagram is skipped at once.
                        if(skip){
                            skip = false;
                            dividerBlocker.gameObject.SetActive(false);
                        }
                        
                        awaitingAnswer = false;

                    }else{
                        // Grading happens only once the answer is full length, whether typed,
                        // built from hints or filled in by a mark button.
                        if(answerWord.Length == length){ //Meaning CHECKING ANSWER
                            awaitingAnswer = false;
                            dividerBlocker.gameObject.SetActive(true);
                            Word w = activeQuestion.FindWord(answerWord);
                            if(w != null){
                                // A marked answer takes the mark's value, unless a bulk result is
                                // already in place, so that the bulk result keeps carrying over.
                                if(marked != 0){
                                    if(result != RESULT_ALL_CORRECT && result != RESULT_ALL_WRONG){
                                        result = marked;
                                    }                                    
                                }else{
                                    // result is still 0 if no wrong attempt was made. With
                                    // hintPerAns 2 and two hints used, a correct answer becomes
                                    // RESULT_CORRECT_UNCREDITED (3).
                                    if(result >= 0){ //If no wrong entries yet
                                        if(activeProfile.hintPerAns > 0 && hintsGivenAnswer >= activeProfile.hintPerAns){
                                            result = RESULT_CORRECT_UNCREDITED;
                                        }else{
                                            result = RESULT_CORRECT;
                                        }
                                    }else{ //got it wrong once
                                        if(activeProfile.hintPerAns > 0 && hintsGivenAnswer >= activeProfile.hintPerAns){
                                            result = RESULT_CORRECT_UNCREDITED;
                                        }else{
                                            result = RESULT_CORRECT_AFTER_WRONG;
                                        }
                                    }
                                }
                                
                            }else{
                                if(marked != 0){
                                    if(result != RESULT_ALL_CORRECT && result != RESULT_ALL_WRONG){
                                        result = marked;
                                    }
                                }else{
                                    // A typed word that is not in the question counts against both
                                    // the per-answer and the per-quiz wrong totals.
                                    result = RESULT_WRONG;
                                    wrongAnswersQuiz++;
                                    wrongAnswersAnswer++;
                                }
                            }
                            // Accepts any positive result, or a negative result that came from a
                            // wrong mark. A typed wrong answer has marked 0, so it goes to the
                            // retry branch below.
                            if(result > 0 || (result < 0 && marked < 0)){ //CORRECT ANS
                                ansAnags++;
                                if(activeProfile.hideNumAns){
                                    numAnagramText.SetText("Anagrams: " + ansAnags + " / ???");
                                }else{
                                    numAnagramText.SetText("Anagrams: " + ansAnags + " / " + numAnags);
                                }
                                // Fallback word for when the filled-in answer did not match any
                                // remaining word.
                                if(w == null){
                                    w = FindClosestAnswer();
                                }
                                ShiftWord(w);
                                // Credit: RESULT_CORRECT and RESULT_ALL_CORRECT earn 1, a correct
                                // answer after a wrong one earns 0.5, and an uncredited answer
                                // earns 0 and is logged as wrong, though it still flashes green.
                                if(result == RESULT_CORRECT || result == RESULT_ALL_CORRECT){
                                    corAnags += 1;
                                    w.Answer(true, wordCrow.activeListbox);
                                    AddHistory(w.HistoryString(), STATUS_CORRECT);
                                    //register correct
                                    yield return CorrectResultCRT(true);
                                }else if(result == RESULT_CORRECT_AFTER_WRONG){
                                    w.Answer(true, wordCrow.activeListbox);
                                    corAnags += 0.5f;
                                    AddHistory(w.HistoryString(), STATUS_CORRECT);
                                    //register correct
                                    yield return CorrectResultCRT(true);
                                }else if(result == RESULT_CORRECT_UNCREDITED){
                                    w.Answer(false, wordCrow.activeListbox);
                                    AddHistory(w.HistoryString(), STATUS_WRONG);
                                    //register correct
                                    yield return CorrectResultCRT(true);
                                }else{
                                    w.Answer(false, wordCrow.activeListbox);
                                    AddHistory(w.HistoryString(), STATUS_WRONG);
                                    //register wrong
                                    yield return CorrectResultCRT(false);
                                }
                                // marked is cleared so the next anagram is not treated as marked,
                                // while result is kept so bulk codes carry on.
                                marked = 0;
                                
                                awaitingAnswer = false;
                            }else{
                                //Incorrect answer, wrong result
                                yield return CorrectResultCRT(false);
                                // The tiles come back and input reopens; result stays
                                // RESULT_WRONG, so a later correct answer scores
                                // RESULT_CORRECT_AFTER_WRONG.
                                ReturnTiles();
                                result = RESULT_WRONG;
                                awaitingAnswer = true;
                                dividerBlocker.gameObject.SetActive(false);
                            }
                            
                        }
                    }
                    // Waits one frame between polls so Update can process input and timers.
                    yield return null;
                }
            }
            // With allowWrong, two thirds of full credit passes the question: with 3 anagrams, one
            // full plus two half credits gives 2.0, which passes. Without it, every anagram needs
            // full credit.
            if(activeProfile.allowWrong){
                if(corAnags >= numAnags*2/3f){
                    activeQuiz.correct+=1;
                }else{
                    activeQuiz.wrong+=1;
                }
            }else{
                if(corAnags >= numAnags){
                    activeQuiz.correct+=1;
                }else{
                    activeQuiz.wrong+=1;
                }
            }
            correctCounterText.SetText(activeQuiz.correct.ToString());
            wrongCounterText.SetText(activeQuiz.wrong.ToString());
        }
        // The summary appears only if every question was reached; an early end from a null
        // question skips it.
        if(activeQuiz.qnNumber >= activeQuiz.numQuestions){
            quizComp_Header.SetText("Quiz Complete!");
            QuizComplete();
        }
        quizRunning = false;
        yield return null;
    }
    /// <summary>
    /// Fades the flash up and then back down; each phase lasts 1/speed seconds, so 0.5 s each for a
    /// normal answer and 1 s each for bulk marks or skips. The counter's background tints blue for
    /// skips, green for correct and red for wrong.
    /// </summary>
    public IEnumerator CorrectResultCRT(bool cor){
        float col = 0;
        float speed = 2;
        if(result == RESULT_ALL_CORRECT || result == RESULT_ALL_WRONG || skip || skipAll){
            speed = 1;
        }
        Utility.SetAlpha(anagramCorrectDisplay, 0);
        Utility.SetAlpha(anagramWrongDisplay, 0);
        while(col < 1){
            col += Time.deltaTime*speed;
            if(col >= 1){ col = 1;}
            if(skip || skipAll){
                numAnagramCounter.images[0].color = new Color(1 - col, 1 - col, 1);
            }else if(cor){
                Utility.SetAlpha(anagramCorrectDisplay, col);
                numAnagramCounter.images[0].color = new Color(1 - col, 1, 1 - col);
            }else{
                Utility.SetAlpha(anagramWrongDisplay, col);
                numAnagramCounter.images[0].color = new Color(1, 1- col, 1 - col);
            }
            

            yield return null;
        }
        while(col > 0){
            col -= Time.deltaTime*speed;
            if(col <= 0){ col = 0;}
            if(skip || skipAll){
                numAnagramCounter.images[0].color = new Color(1 - col, 1 - col, 1);
            }else if(cor){
                Utility.SetAlpha(anagramCorrectDisplay, col);
                numAnagramCounter.images[0].color = new Color(1 - col, 1, 1 - col);
            }else{
                Utility.SetAlpha(anagramWrongDisplay, col);
                numAnagramCounter.images[0].color = new Color(1, 1- col, 1 - col);
            }
            yield return null;
        }
        yield return null;
    }
    /// <summary>
    /// Moves the word from the question's remaining list to its answered list, so FindClosestAnswer
    /// will not offer it again, and adds it to the quiz's summary list.
    /// </summary>
    public void ShiftWord(Word w){
        activeQuiz.answeredWords.Add(w);
        activeQuestion.words.Remove(w);
        activeQuestion.answered.Add(w);
    }
    /// <summary>
    /// Picks the rack's column count for a word length. Examples: 4 letters give 4 columns, 6 give
    /// 3, 7 give 4 (rows of 4 and 3), and 16 fall through to 1 + 16/3 = 6.
    /// </summary>
    public int CalculateColumns(int len){
        int ret = 1;
        if(len <= 5){ //Short answers
            ret = len;
        }else{
            switch(len){
                case 9:
                case 10:
                case 13:
                case 14:
                case 15:
                    ret = 5;
                break;
                case 7:
                case 8:
                case 11:
                case 12:
                    ret = 4;
                break;
                case 6:
                    ret = 3;
                break;
                default:
                    if(len%3 != 0){
                        ret = 1 + len / 3;
                    }else{
                        ret = len / 3;
                    }
                break;
            }
        }
        return ret;
    }
    public void SyncDragTiles(){
        SyncDragTiles(activeQuestion.alpha.alpha);
    }
    /// <summary>
    /// Multiple rows are used only while verticalResizer is active and single-row mode is off.
    /// Example: an 800×200 rack with 7 letters gets 4 columns and 2 rows, x1 = 200 and y1 = 100, so
    /// tiles are 100 wide, with rackXStart = 200 and rackYStart = 0.
    /// </summary>
    public void SyncDragTiles(string word){
        if(verticalResizer.gameObject.activeSelf && !forceSingleRow){
            RACK_COLUMNS = CalculateColumns(word.Length);
        }else{
            RACK_COLUMNS = word.Length;
        }
        int RACK_ROWS = Mathf.CeilToInt(1.0f * word.Length / RACK_COLUMNS);
        DragTile d;
        GameObject go;
        //Dimensions both dependent on row and column counts
        float x1 = rackAreaSize.x / RACK_COLUMNS;
        float y1 = rackAreaSize.y / RACK_ROWS;
        // The smaller of the column width and row height keeps the tiles square and inside the
        // rack on both axes.
        float newTileSize = x1;
        if(y1 < x1){
            newTileSize = y1;
        }
        float rackYStart = (rackAreaSize.y - (newTileSize * RACK_ROWS)) / 2; //2 becz center
        float rackXStart = (rackAreaSize.x - (newTileSize * RACK_COLUMNS)) / 2; //2 becz center
        float newX;
        float newY;
        Vector2 newTileSizing = new Vector2(newTileSize, newTileSize);
        activeKeys.Clear();
        // Tiles are pooled: existing ones are reused, new ones are created only when the word is
        // longer than the pool, and the surplus is hidden afterwards.
        for(int i = 0; i < word.Length; i++){
            if(i < tiles.Count){
                d = tiles[i];
                go = d.gameObject;
            }else{
                go = Instantiate(dragTilePrefab, rackArea.rects[0]);
                d = go.GetComponent<DragTile>();
                d.StartCall(this);
                tiles.Add(d);
            }
            go.SetActive(true);
            d.SetAlpha(1);
            d.selected = false;
            d.rect.sizeDelta = newTileSizing;
            KeyCode kc;
            char c = word[i];
            d.Set(c);
            // Only uppercase letters get a key binding, and a repeated letter is added to
            // activeKeys only once.
            if(c >= 'A' && c <= 'Z'){
                //input
                kc = Utility.LetterCharToKeyCode(c);
                if(!activeKeys.Contains(kc)){
                    activeKeys.Add(kc);
                }
            }

            // The first RACK_COLUMNS letters get the largest y offset, and each later row gets one
            // tile height less.
            if(RACK_ROWS > 1){
                newX = rackXStart + (d.rect.sizeDelta.x * (i % RACK_COLUMNS));
                newY = rackYStart + (d.rect.sizeDelta.y * (RACK_ROWS - 1 - (i / RACK_COLUMNS)));
            }else{
                newX = rackXStart + (d.rect.sizeDelta.x * (i % RACK_COLUMNS));
                newY = rackYStart;
            }
            
            d.rect.anchoredPosition = new Vector2(newX, newY);

            
        }
        for(int i = word.Length; i < tiles.Count; i++){
            tiles[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Clears the selection and the answer without changing the rack layout.
    /// </summary>
    public void ReturnTiles(){
        //Reset tiles
        tilesSelected.Clear();
        for(int i = 0; i < tiles.Count; i++){
            tiles[i].SetAlpha(1);
            tiles[i].selected = false;
        }
        //Reset Answer
        SetAnswerWord("");
    }
    /// <summary>
    /// Rebuilds the answer from the tiles' displayed letters, in the order they were selected.
    /// </summary>
    public void SyncWord(){
        answerWord = "";
        for(int i = 0; i < tilesSelected.Count; i++){
            answerWord += tilesSelected[i].letterText.text;
        }
        answerArea.texts[0].text = answerWord;
    }
    public void SetAnswerWord(string str){
        answerWord = str;
        answerArea.texts[0].SetText(str);
    }
    /// <summary>
    /// Marks tiles to match str letter by letter, taking the first unselected tile with each
    /// letter, so a doubled letter like "EE" uses two different tiles.
    /// </summary>
    public void SyncWord(string str){
        ReturnTiles();
        SetAnswerWord(str);
        int c = 0;
        for(int i = 0; i < answerWord.Length; i++){
            for(int k = 0; k < tiles.Count; k++){
                if(!tiles[k].selected && tiles[k].letter[0] == answerWord[c]){
                    tiles[k].SetAlpha(0.5f);
                    tiles[k].selected = true;
                    tilesSelected.Add(tiles[k]);
                    c++;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Clicking a tile toggles it: a selected tile is removed from the answer and an unselected one
    /// is appended; SyncWord then rebuilds answerWord.
    /// </summary>
    public override void TileDown(DragTile tile){
        if(tile.selected){
            //Unselect -> return
            tile.SetAlpha(1);
            tile.selected = false;
            tilesSelected.Remove(tile);
        }else{
            //Select => transfer to area
            tile.SetAlpha(0.5f);
            tile.selected = true;
            tilesSelected.Add(tile);
        }
        SyncWord();
    }
    /// <summary>
    /// The mark buttons do not grade directly. They fill the answer with the closest word and set
    /// marked, and RunQuizCRT grades it on its next poll.
    /// </summary>
    public override void ButtonClicked(int ind){
        Word w;
        switch(ind){
            case BTN_HINT: //hint
                w = FindClosestAnswer();
                if(w != null){
                    AddOne(w, answerWord);
                    hintsGivenQuiz += 1;
                    hintsGivenAnswer += 1;
                    // Once the per-quiz hint limit is reached, the hint button is hidden for the
                    // rest of the run; Cleanup shows it again.
                    if(activeProfile.hintPerQuiz > 0 && hintsGivenQuiz >= activeProfile.hintPerQuiz){
                        hintButton.Active(false);
                    }
                }
            break;
            case BTN_MARK_CORRECT: //correct
                w = FindClosestAnswer();
                if(w != null){
                    marked = RESULT_CORRECT;
                    SyncWord(w.word);
                }
            break;
            case BTN_ALL_CORRECT: //all correct
                w = FindClosestAnswer();
                if(w != null){
                    marked = RESULT_ALL_CORRECT;
                    SyncWord(w.word);
                }
            break;
            case BTN_MARK_WRONG: //wrong
                w = FindClosestAnswer();
                if(w != null){
                    marked = RESULT_WRONG;
                    SyncWord(w.word);
                }
                
            break;
            case BTN_ALL_WRONG: //all wrong
                w = FindClosestAnswer();
                if(w != null){
                    marked = RESULT_ALL_WRONG;
                    SyncWord(w.word);
                }
            break;
            case BTN_BACK: //back
                QuizEnded();
            break;
            case BTN_HISTORY: //history
                // Pausing stops the timers in Update; nothing in this class resumes them.
                Pause(true);
                wordCrow.ViewQuiz(activeQuiz);
            break;
            case BTN_ALL_SKIP: //all skip
                // skip and skipAll are kept mutually exclusive.
                skipAll = true;
                skip = false;
            break;
            case BTN_SKIP: //skip
                skip = true;
                skipAll = false;
            break;
            case BTN_SINGLE_ROW: //Single Row
                // Toggling the layout rebuilds the rack and clears whatever was typed.
                forceSingleRow = !forceSingleRow;
                ReturnTiles();
                SyncDragTiles();
            break;
            case BTN_RECALL:
                // return tiles
                ReturnTiles();
            break;
        }
    }
    /// <summary>
    /// The three endings differ only in the header text shown on the summary panel.
    /// </summary>
    public void QuizTimeout(){
        quizComp_Header.SetText("Oops, Quiz Over. Ran Outta Time...");
        QuizComplete();
        
    }
    public void QuizLost(){
        quizComp_Header.SetText("Oops, Quiz Over. Too Many Wrong Answers...");
        QuizComplete();
    }
    public void QuizEnded(){
        quizComp_Header.SetText("Quiz has been terminated");
        QuizComplete();
    }
    public void QuizCompleteButtonClicked(int code){
        switch(code){
            case QUIZCOMP_BACK: //Back
                quizComplete.Active(false);
                wordCrow.OpenApp(WordCrow.DB_MANAGER, true, false);
                //Go back!
            break;
            case QUIZCOMP_REGEN: //New
                quizRegenBox.Active(true);
            break;
            case QUIZCOMP_REPEAT: //Repeat
                // Repeating reruns the same quiz object and profile; RunQuiz calls Cleanup first.
                RunQuiz(activeQuiz, activeProfile);
            break;
            case QUIZCOMP_VIEWWORDS:
                ButtonClicked(BTN_HISTORY);
            break;
        }
    }
    /// <summary>
    /// Stops every coroutine on this object, including RunQuizCRT, and fills the summary panel. The
    /// listbox or DB is saved only if the panel was not already showing.
    /// </summary>
    public void QuizComplete(){
        paused = true;
        quizRunning = true;
        StopAllCoroutines();
        if(!quizComplete.gameObject.activeSelf){
            if(wordCrow.activeListbox != null){
                wordCrow.SaveListbox();
            }else{
                wordCrow.SaveDB();
            }
        }
        quizComplete.Active(true);
        quizComp_Hint.SetText(hintsGivenQuiz.ToString());
        quizComp_Skip.SetText(skipsUsedQuiz.ToString());
        quizComp_Time.SetText(timeTakenQuiz.ToString());
        quizComp_Wrong.SetText(activeQuiz.wrong.ToString());
        quizComp_Correct.SetText(activeQuiz.correct.ToString());

        string wordColText = "";
        string resultColText = "";
        
        int ct = activeQuiz.answeredWords.Count;
        Word w;
        string wordString;
        string rStr;
        // Builds two aligned columns with one line per answered word: "-" for skipped, "O" for
        // correct, "X" for wrong. There is no newline after the last line.
        for(int i = 0; i < ct; i++){
            w = activeQuiz.answeredWords[i];
            wordString = w.HistoryString();
            if(w.skipped){
                rStr = "-";
            }else if(w.quizAnswer){
                rStr = "O";
            }else{
                rStr = "X";
            }
            if(i == ct - 1){
                wordColText += wordString;
                resultColText += rStr;
            }else{
                wordColText += wordString + "\n";
                resultColText += rStr + "\n";
            }
        }
        // Scales are reset before measuring so the previous summary's stretch does not affect the
        // new heights.
        quizComplete.rects[2].localScale = Vector3.one;
        quizComplete.rects[3].localScale = Vector3.one;
        quizComp_ResultColumn.SetText(resultColText);
        quizComp_WordColumn.SetText(wordColText);
        //Get Text's preferred size
        quizComp_WordColumn.ForceMeshUpdate();
        quizComp_ResultColumn.ForceMeshUpdate();
        Vector2 v = quizComplete.rects[2].sizeDelta;
        v.y = quizComp_WordColumn.preferredHeight;
        quizComplete.rects[2].sizeDelta = v;
        float wordColHeight = v.y;
        v = quizComplete.rects[3].sizeDelta;
        v.y = quizComp_ResultColumn.preferredHeight;
        quizComplete.rects[3].sizeDelta = v;
        float resultColHeight = v.y;
        v = quizComplete.rects[1].sizeDelta;
        //Sync their heights
        if(wordColHeight > resultColHeight){
            quizComplete.rects[3].localScale = new Vector3(1, wordColHeight/resultColHeight, 1);
            v.y = wordColHeight;
        }else{
            // An empty word column would make the ratio a division by zero, so the scale is left
            // at 1.
            if(wordColHeight <= 0){
                quizComplete.rects[3].localScale = Vector3.one;
            }else{
                quizComplete.rects[3].localScale = new Vector3(1, resultColHeight/wordColHeight, 1);
            }
            v.y = resultColHeight;
        }
        quizComplete.rects[1].sizeDelta = v;
    }
    /// <summary>
    /// The default Backspace means removing the most recently selected tile; a letter key selects
    /// the first visible, unselected tile with that letter.
    /// </summary>
    public void PressKey(KeyCode code = KeyCode.Backspace){ //'Backspace' meaning UNPRESSED
        if(code == KeyCode.Backspace){
            if(tilesSelected.Count > 0){
                TileDown(tilesSelected[tilesSelected.Count-1]);
            }
        }else{
            char c = Utility.KeyCodeToLetterChar(code);
            if(c >= 'A' && c <= 'Z'){
                for(int i = 0; i < tiles.Count; i++){
                    if(tiles[i].letter[0] == c && !tiles[i].selected && tiles[i].gameObject.activeSelf){
                        TileDown(tiles[i]);
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// With one word left it returns that word; with none it returns null; with nothing typed it
    /// returns a random word. Otherwise it counts matching letters position by position against the
    /// typed prefix, and the first word with the highest count wins: typing "RA" against "ARTS" and
    /// "RATS" picks "RATS" (0 matches vs 2).
    /// </summary>
    public Word FindClosestAnswer(){
        if(activeQuestion != null){
            int ct = activeQuestion.words.Count;
            if(ct == 1){
                return activeQuestion.words[0];
            }else if(ct == 0){
                return null;
            }
            if(answerWord.Length > 0){
                int c = 0;
                int index = 0;
                int best = -1;
                int matches = 0;
                string ans = activeQuestion.words[0].word;
                string comp = answerWord;
                for(int i = 0; i < ct; i++){
                    matches = 0;
                    ans = activeQuestion.words[i].word;
                    for(c = 0; c < comp.Length; c++){
                        if(comp[c] == ans[c]){
                            matches++;
                        }
                    }
                    if(matches > best){
                        index = i;
                        best = matches;
                    }
                }
                return activeQuestion.words[index];
            }else{ //Empty word case
                int i = Random.Range(0, ct);
                return activeQuestion.words[i];
            }
            
        }
        return null;
    }
    /// <summary>
    /// Keeps the typed prefix up to the first wrong letter, replaces that letter with the target's
    /// letter and drops the rest; if there was no mismatch, it appends the next target letter. For
    /// target "RATS", "RT" becomes "RA" and "RA" becomes "RAT".
    /// </summary>
    public void AddOne(Word w, string ans){
        string target = w.word;
        answerWord = "";
        bool mismatch = false;
        for(int i = 0; i < ans.Length; i++){
            if(ans[i] == target[i]){
                answerWord += ans[i];
            }else{
                answerWord += target[i];
                mismatch = true;
                break;
            }
        }
        if(!mismatch){
            answerWord += target[answerWord.Length];
        }
        SyncWord(answerWord);
    }
    public void AddHistory(string str, int status){
        historyStrings.Add(str);
        historyStatuses.Add(status);
        SyncHistory();
    }
    /// <summary>
    /// Bar 0 shows the newest entry; once there are more entries than numHistoryBars, the oldest
    /// ones are not shown.
    /// </summary>
    public void SyncHistory(){
        int hs = historyStrings.Count;
        for(int i = 0; i < numHistoryBars; i++){
            if(i < hs){
                historyBars[i].Active(true);
                historyBars[i].texts[0].SetText(historyStrings[hs - 1 - i]);
                historyBars[i].images[1].sprite = historyIcons[historyStatuses[hs - 1 - i]];
            }else{
                historyBars[i].Active(false);
            }
        }
    }
    public void HistoryBarClicked(int ind){

    }
    /// <summary>
    /// Input and timers run only while an answer is awaited, so result flashes do not use up time.
    /// Backspace acts on key release, letters on key press, and at most one letter is taken per
    /// frame.
    /// </summary>
    void Update(){
        if(awaitingAnswer){
            if(Input.GetKeyUp(KeyCode.Backspace)){
                PressKey(KeyCode.Backspace);
            }else{
                for(int i = 0; i < activeKeys.Count; i++){
                    if(Input.GetKeyDown(activeKeys[i])){
                        PressKey(activeKeys[i]);
                        break;
                    }
                }
            }
            if(!paused && quizRunning){
                timeTakenQuiz+=Time.deltaTime;
                if(timing_answer){
                    // The answer timer is clamped at 0 and not reset here; RunQuizCRT sees the 0
                    // and marks the answer wrong.
                    if(answerTime > 0){
                        answerTime-=Time.deltaTime;
                        if(answerTime <= 0){
                            answerTime = 0;
                        }
                        answerTimeText.SetText(Utility.SecondsToTime(answerTime));
                    }
                }
                if(timing_total){
                    if(totalTime > 0){
                        totalTime-=Time.deltaTime;
                        // Reaching zero on the total timer ends the quiz at once through
                        // QuizTimeout.
                        if(totalTime <= 0){
                            totalTime = 0;
                            QuizTimeout();
                        }
                        totalTimeText.SetText(Utility.SecondsToTime(totalTime));
                    }
                }
            }
        }
    }
}
