/*
 * Acts as the central hub of the program. On Start it creates the data folders under the
 * persistent data path and copies them into the temporary cache as a backup. It then starts the
 * wordbank, registers every app component in an array indexed by the constants below, runs each
 * app through start, startup and shutdown, and finally starts the database manager. After that it
 * holds the shared selection state (database, listbox, quiz, word lists, quiz profile) that other
 * components read and change through its methods. Word searches run as coroutines: a
 * database-level pass narrows each filter group's allowed word lengths, then one coroutine per
 * wordlist filters words into a shared results list while a counter tracks how many are still
 * running. Quiz generation builds on this by drawing random words from the active word list into a
 * new Quiz and handing it to the quizzer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WordCrow : MonoBehaviour
{
    #region Variables

    #region Components

    /// <summary>
    /// Data layer behind every database operation here. Start calls its StartCall before any app is
    /// initialized, and the load and save coroutines below yield on its LoadDatabase and
    /// SaveDatabase calls.
    /// </summary>
    public Wordbank wordbank;

    [Header("LandingPage")]
    public RectTransform landingPageParent;
    public Button[] landingPageButtons;

    [Header("Apps")]
    public DBManager dbManager;
    public CrowsNest crowsNest;
    public Quizzer quizzer;
    public ListboxManager listboxManager;
    public Dictionary dictionary;
    [Header("Overlays")]
    public QuizSettings quizSettings;
    public TilebagEditor tilebagEditor;
    public BoardEditor boardEditor;
    public ProgressDialog progressDialog;
    public WordViewer wordViewer;
    [Header("Games")]
    public LostSlotLots lostSlotLots;
    public Chesswords chesswords;
    public Gridlock gridlock;
    public WordBoard wordBoard;
    [Header("Tools")]
    public Scoresheet scoresheet;
    public WordJudge wordJudge;
    public DigitalClock digitalClock;
    #endregion

    [Header("Layers")]
    public RectTransform layerApp;
    public RectTransform layerGames;
    /// <summary>
    /// OpenApp moves an opened app into layerFocusedApp or, for overlays, into layerFocusedOverlay;
    /// ManageListboxes also uses layerFocusedOverlay.
    /// </summary>
    public RectTransform layerFocusedApp;
    public RectTransform layerOverlay;       // Overlays
    public RectTransform layerFocusedOverlay;// Overlays
    public RectTransform layerDialog;        // Toasts, Alerts

    // A list of all programs
    public const int DB_MANAGER = 0;
    /// <summary>
    /// These values index the apps array and are the codes passed to OpenApp(int), so each must be
    /// unique and below NUM_APPS.
    /// </summary>
    public const int QUIZZER = 1;
    public const int QUIZ_SETTINGS = 2;
    public const int PROGRESS_DIALOG = 3;
    public const int WORD_VIEWER = 4;
    public const int LISTBOX_MANAGER = 5;
    public const int SCORESHEET = 6;
    public const int WORD_JUDGE = 7;
    public const int LOST_SLOT_LOTS = 8;
    public const int CHESSWORDS = 9;
    public const int CROWS_NEST = 10;
    public const int GRIDLOCK = 11;
    public const int TILEBAG_EDITOR = 12;
    public const int BOARD_EDITOR = 13;
    public const int DIGITAL_CLOCK = 14;
    public const int DICTIONARY = 15;
    public const int WORD_BOARD = 16;
    /// <summary>
    /// Sizes the apps array and bounds the startup and shutdown loops, so it must stay one more
    /// than the highest index above; adding an app needs a new index, a larger count here and an
    /// assignment in Start.
    /// </summary>
    public const int NUM_APPS = 17;

    /// <summary>
    /// Filled in Start in the order of the index constants; OpenApp(int) and ShutdownApps read it,
    /// so neither may run before Start has finished filling it.
    /// </summary>
    private App[] apps;

    [Header("SharedAssets")]
    public Sprite toggleOn;
    public Sprite toggleOff;

    public Sprite correctIcon;
    public Sprite wrongIcon;
    public Sprite skipIcon;

    public GameObject squarePrefab;
    public GameObject dragTilePrefab;
    public GameObject searchFilterPrefab;
    public GameObject consPrefab;

    public Sprite[] squareTypes;

    [Header("SharedConstants")]
    public const string SETTINGS_FOLDER = "/Settings/";
    public const string LISTBOXES_FOLDER = "/Listboxes/";
    public const string DATABASES_FOLDER = "/Databases/";
    public const string TILEBAGS_FOLDER = "/Tilebags/";
    public const string BOARDS_FOLDER = "/Boards/";

    /// <summary>
    /// Each entry is appended to Application.persistentDataPath in InitializeDirectories, so the
    /// leading and trailing slashes yield full folder paths; the order here fixes the order of
    /// topLevelDirectories.
    /// </summary>
    public static string[] ALL_DIRECTORIES =
    {
        SETTINGS_FOLDER, LISTBOXES_FOLDER, DATABASES_FOLDER, TILEBAGS_FOLDER, BOARDS_FOLDER
    };
    /// <summary>
    /// Set from ALL_DIRECTORIES.Length at the top of Start. Until then it is zero, and
    /// InitializeDirectories would loop zero times and create nothing.
    /// </summary>
    private int NUM_DIRECTORIES;

    public const string DBSETTINGS_FILE = "DBSettings";
    public const string CLOCKSETTINGS_FILE = "ClockSettings";
    public const string WORDLIST_HASHTAG = "#-WordCrowList";
    public const string DICTIONARY_HASHTAG = "#-WordCrowDict";

    public const char NEWLINE = '\n';
    public const char TICK_CHAR = 'O';
    public const char CROSS_CHAR = 'X';
    public const char SEPARATOR = '_';
    public const char SUB_SEPARATOR = ',';
    public const char WILDCARD = '?';
    public const char WILDCARD_MULT = '*';

    [Header("BackupFiles")]
    private List <string> topLevelDirectories;

    /// <summary>
    /// At most one database carries the active flag, because both SetActiveDB overloads clear the
    /// previous database's flag before flagging the new one.
    /// </summary>
    [HideInInspector]
    public WordDB activeDatabase;
    /// <summary>
    /// Cleared whenever SetActiveDB runs. When both this and activeDatabase are set,
    /// DictionaryEdited and CheckWord use the database, while UpdateActiveWordListCRT takes its
    /// words from the listbox.
    /// </summary>
    [HideInInspector]
    public Listbox activeListbox;
    [HideInInspector]
    public Quiz activeQuiz;
    [HideInInspector]
    public List<Word> activeWordList;
    /// <summary>
    /// Working pool that GenerateQuizCRT removes drawn words from, so a word is not drawn twice
    /// until the pool is refilled from activeWordList by UpdateActiveWordListCRT.
    /// </summary>
    [HideInInspector]
    public List<Word> quizzingWordList;
    /// <summary>
    /// Settings used by GenerateQuizCRT; GenerateQuiz and RegenerateQuiz set it, falling back to
    /// quizSettings.QuickQuiz() when no profile is given.
    /// </summary>
    [HideInInspector]
    public QuizSettingsProfile activeQuizProfile;

    [Header("User Profile")]
    private float playtime;
    private float sessionTime;


    [HideInInspector]
    public WaitForSeconds halfSecondWait;

    [HideInInspector]
    public int searchRunning;
    #endregion

    /// <summary>
    /// The order matters here. Folders must exist before BackupFiles copies them, and the wordbank
    /// starts before any app is initialized. dbManager.StartupCall runs last, so the database
    /// manager is the one app started again after the loop has shut every app down.
    /// </summary>
    private void Start()
    {
        halfSecondWait = new WaitForSeconds(.5f);

        NUM_DIRECTORIES = ALL_DIRECTORIES.Length;

        InitializeDirectories();
        // Copies the persistent data into the temporary cache on every launch; RestoreFiles copies
        // it back the other way.
        BackupFiles();

        wordbank.StartCall();

        apps = new App [NUM_APPS];
        apps[DB_MANAGER] = dbManager;
        apps[QUIZZER] = quizzer;
        apps[QUIZ_SETTINGS] = quizSettings;
        apps[PROGRESS_DIALOG] = progressDialog;
        apps[WORD_VIEWER] = wordViewer;
        apps[LISTBOX_MANAGER] = listboxManager;
        apps[SCORESHEET] = scoresheet;
        apps[WORD_JUDGE] = wordJudge;
        apps[LOST_SLOT_LOTS] = lostSlotLots;
        apps[CHESSWORDS] = chesswords;
        apps[CROWS_NEST] = crowsNest;
        apps[GRIDLOCK] = gridlock;
        apps[DIGITAL_CLOCK] = digitalClock;
        apps[BOARD_EDITOR] = boardEditor;
        apps[TILEBAG_EDITOR] = tilebagEditor;
        apps[DICTIONARY] = dictionary;
        apps[WORD_BOARD] = wordBoard;

        for (int i = 0; i < NUM_APPS; i++)
        {
            InitializeApp(apps[i]);
        }

        dbManager.StartupCall();

        playtime = 0;
        sessionTime = 0;
    }

    /// <summary>
    /// Rebuilds the path list only when it holds fewer entries than NUM_DIRECTORIES, so repeat
    /// calls reuse the cached paths and only recreate folders that were deleted since, for example
    /// after DeleteFiles.
    /// </summary>
    public void InitializeDirectories()
    {
        if (topLevelDirectories == null)
        {
            topLevelDirectories = new List<string>();
        }

        if (topLevelDirectories.Count < NUM_DIRECTORIES)
        {
            // Clearing first keeps a partly filled list from getting duplicate paths before it is
            // refilled in order.
            topLevelDirectories.Clear();

            for (int i = 0; i < NUM_DIRECTORIES; i++)
            {
                topLevelDirectories.Add(Application.persistentDataPath + ALL_DIRECTORIES[i]);
            }
        }

        for (int i = 0; i < NUM_DIRECTORIES; i++)
        {
            if (!System.IO.Directory.Exists(topLevelDirectories[i]))
            {
                System.IO.Directory.CreateDirectory(topLevelDirectories[i]);
            }
        }
    }

    /// <summary>
    /// Walks exactly two folder levels below fromPath. Files directly in fromPath are left alone.
    /// Each second-level folder is emptied of its files and then deleted non-recursively, so it
    /// must hold no subfolders, or Directory.Delete throws an IOException. Each first-level folder
    /// is then deleted recursively with whatever files remain in it.
    /// </summary>
    public void DeleteFiles(string fromPath)
    {
        string[] firstDirectories = System.IO.Directory.GetDirectories(fromPath);

        for (int i = 0; i < firstDirectories.Length; i++)
        {
            string[] secondDirectories = System.IO.Directory.GetDirectories(firstDirectories[i]);

            for (int j = 0; j < secondDirectories.Length; j++)
            {
                string[] files = System.IO.Directory.GetFiles(secondDirectories[j]);
                for (int k = 0; k < files.Length; k++)
                {
                    System.IO.File.Delete(files[k]);
                }
                System.IO.Directory.Delete(secondDirectories[j]);
            }

            System.IO.Directory.Delete(firstDirectories[i], true);
        }
    }

    /// <summary>
    /// Mirrors the persistent tree into the cache through CopyFiles. Existing backup files are
    /// overwritten, but files that exist only in the cache are not removed.
    /// </summary>
    public void BackupFiles()
    {
        CopyFiles(Application.persistentDataPath, Application.temporaryCachePath);
    }

    /// <summary>
    /// Same two-level copy in the opposite direction, overwriting persistent files with their
    /// cached copies.
    /// </summary>
    public void RestoreFiles()
    {
        CopyFiles(Application.temporaryCachePath, Application.persistentDataPath);
    }

    public void DeleteFiles()
    {
        DeleteFiles(Application.persistentDataPath);
    }

    /// <summary>
    /// Empties the cache copy made by BackupFiles with the same two-level walk that DeleteFiles
    /// uses on the persistent data.
    /// </summary>
    public void DeleteBackup()
    {
        DeleteFiles(Application.temporaryCachePath);
    }

    /// <summary>
    /// Copies the same two-level tree that DeleteFiles walks. Destination folders are created as
    /// needed, but only files inside second-level folders are copied. For example, fromPath/A/B/f
    /// is copied, while fromPath/f and fromPath/A/f are not, and deeper folders are never entered.
    /// </summary>
    public void CopyFiles(string fromPath, string toPath)
    {
        string[] firstDirectories = System.IO.Directory.GetDirectories(fromPath);

        for (int i = 0; i < firstDirectories.Length; i++)
        {
            // Each destination path is made by string replacement of fromPath with toPath, and
            // String.Replace rewrites every occurrence of that text in the path.
            string firstDir = firstDirectories[i].Replace(fromPath, toPath);
            if (!System.IO.Directory.Exists(firstDir))
            {
                System.IO.Directory.CreateDirectory(firstDir);
            }

            string [] secondDirectories = System.IO.Directory.GetDirectories(firstDirectories[i]);

            for (int j = 0; j < secondDirectories.Length; j++)
            {
                string secondDir = secondDirectories[j].Replace(fromPath, toPath);
                if (!System.IO.Directory.Exists(secondDir))
                {
                    System.IO.Directory.CreateDirectory(secondDir);
                }

                string [] files = System.IO.Directory.GetFiles(secondDirectories[j]);
                for (int k = 0; k < files.Length; k++)
                {
                    string myFile = files[k].Replace(fromPath, toPath);
                    // Each file is copied as text: ReadAllLines splits it into lines and
                    // WriteAllLines writes each one back with the platform newline after it. The
                    // copy therefore matches line by line, though not necessarily byte for byte.
                    string [] lines = System.IO.File.ReadAllLines(files[k]);
                    System.IO.File.WriteAllLines(myFile, lines);
                }
            }
        }
    }

    // Initializing and shutting down apps
    public void InitializeApp(App app)
    {
        // StartCall hands the app this owner. The StartupCall and ShutdownCall pair that follows
        // runs the app's startup once and then leaves it shut down until OpenApp, or Start for the
        // database manager, raises it.
        app.StartCall(this);
        app.StartupCall();
        app.ShutdownCall();
    }

    /// <summary>
    /// Calls ShutdownCall on every registered app whether it is open or not, so each app's
    /// ShutdownCall has to cope with being called while already shut down.
    /// </summary>
    public void ShutdownApps()
    {
        for (int i = 0; i < NUM_APPS; i++)
        {
            apps[i].ShutdownCall();
        }
    }

    /// <summary>
    /// The code must be one of the index constants. With focused true, every app is shut down
    /// first, including the target, so an app that was already open is shut down and started again.
    /// overlay chooses layerFocusedOverlay over layerFocusedApp.
    /// </summary>
    public void OpenApp(int code, bool focused = true, bool overlay = false)
    {
        if (focused)
        {
            ShutdownApps();
        }

        apps[code].StartupCall();

        if (overlay)
        {
            apps[code].MoveToLayer(layerFocusedOverlay);
        }
        else
        {
            apps[code].MoveToLayer(layerFocusedApp);
        }
    }

    /// <summary>
    /// Same steps as the index overload but takes the component itself. ViewListbox and ViewQuiz
    /// pass focused false, so whatever else is open keeps running, while GenerateQuizCRT passes
    /// true to leave only the quizzer.
    /// </summary>
    public void OpenApp(App app, bool focused = true, bool overlay = false)
    {
        if (focused)
        {
            ShutdownApps();
        }

        app.StartupCall();

        if (overlay)
        {
            app.MoveToLayer(layerFocusedOverlay);
        }
        else
        {
            app.MoveToLayer(layerFocusedApp);
        }
    }

    /// <summary>
    /// Starts the load on this MonoBehaviour so callers need not be coroutines. The only visible
    /// sign of completion is dbManager's list being synced at the end.
    /// </summary>
    public void LoadDB(int dbIndex)
    {
        StartCoroutine(LoadDBCRT(dbIndex));
    }

    /// <summary>
    /// Waits for the wordbank to load the database at dbIndex, then makes it active only if no
    /// database is active yet. Loading while another is active leaves the active one unchanged, but
    /// SyncDBList runs in both cases.
    /// </summary>
    public IEnumerator LoadDBCRT(int dbIndex)
    {
        yield return wordbank.LoadDatabase(dbIndex);

        if (activeDatabase == null)
        {
            activeDatabase = wordbank.GetDatabase(dbIndex);
            activeDatabase.active = true;
        }

        dbManager.SyncDBList();
    }

    /// <summary>
    /// A negative index such as -1 clears the active database; any other index flags the database
    /// at that index as the only active one. In both cases activeListbox is set to null after the
    /// list is synced, so choosing a database drops the listbox selection.
    /// </summary>
    public void SetActiveDB(int dbIndex)
    {
        if (activeDatabase != null)
        {
            activeDatabase.active = false;
        }

        if (dbIndex < 0)
        {
            activeDatabase = null;
            
        }
        else
        {
            activeDatabase = wordbank.GetDatabase(dbIndex);
            activeDatabase.active = true;
        }

        dbManager.SyncDBList();

        activeListbox = null;
    }

    /// <summary>
    /// Same rules as the index overload, with null in place of a negative index.
    /// SetActiveListbox(null) uses it to return to the wordbank's active database.
    /// </summary>
    public void SetActiveDB(WordDB db)
    {
        if (activeDatabase != null)
        {
            activeDatabase.active = false;
        }

        if (db == null)
        {
            activeDatabase = null;
        }
        else
        {
            activeDatabase = db;
            activeDatabase.active = true;
        }

        dbManager.SyncDBList();

        activeListbox = null;
    }

    /// <summary>
    /// A non-null box is recorded, the wordbank is told through NotUsing and the list is resynced;
    /// this method does not change activeDatabase. A null box hands over to SetActiveDB with
    /// wordbank.GetActiveDB(), which also sets activeListbox to null again.
    /// </summary>
    public void SetActiveListbox(Listbox box)
    {
        activeListbox = box;

        if (box != null)
        {
            wordbank.NotUsing();
            dbManager.SyncDBList();
        }
        else
        {
            SetActiveDB(wordbank.GetActiveDB());
        }
    }

    /// <summary>
    /// Sets the listbox like SetActiveListbox but does not fall back to a database on null. It then
    /// opens dbManager without shutting other apps and passes the box, even a null one, to
    /// dbManager.ViewBox.
    /// </summary>
    public void ViewListbox(Listbox box)
    {
        activeListbox = box;

        if (box != null)
        {
            wordbank.NotUsing();
            dbManager.SyncDBList();
        }

        OpenApp(dbManager, false);

        dbManager.ViewBox(box);
    }

    /// <summary>
    /// Records the quiz so ResumeQuiz can later return to it, then opens dbManager unfocused on top
    /// of the running apps to show it.
    /// </summary>
    public void ViewQuiz(Quiz quiz)
    {
        activeQuiz = quiz;

        OpenApp(dbManager, false);

        dbManager.ViewQuiz(quiz);
    }

    /// <summary>
    /// Does nothing without an active quiz. Otherwise it shuts only the database manager and
    /// unpauses the quizzer, which pairs with ViewQuiz opening dbManager without shutting the
    /// quizzer.
    /// </summary>
    public void ResumeQuiz()
    {
        if (activeQuiz != null)
        {
            dbManager.ShutdownCall();
            quizzer.Pause(false);
        }
    }

    public void SetActiveWordList(List <Word> list)
    {
        activeWordList = list;
    }

    /// <summary>
    /// Saves the database if one is active, otherwise the listbox; when both are set only the
    /// database is saved.
    /// </summary>
    public void DictionaryEdited()
    {
        if (activeDatabase != null)
        {
            SaveDB();
        }
        else if (activeListbox != null)
        {
            SaveListbox();
        }
    }

    public void SaveDB()
    {
        StartCoroutine(SaveDBCRT());
    }

    /// <summary>
    /// activeDatabase must be set before SaveDB is called, because its name is read for the dialog
    /// title before anything else. The dialog starts at 0 and is removed once the wordbank's save
    /// coroutine completes.
    /// </summary>
    public IEnumerator SaveDBCRT()
    {
        UpdateProgressDialog("Saving...", 0, "Saving Database " + activeDatabase.name);

        yield return wordbank.SaveDatabase(activeDatabase);

        RemoveDBProgress();

        yield return null;
    }

    public void SaveListbox()
    {
        if (activeListbox != null)
        {
            StartCoroutine(SaveListboxCRT());
        }
    }

    /// <summary>
    /// Same dialog sequence as the database save, closed with RemoveDBProgress after the listbox
    /// manager's save coroutine completes.
    /// </summary>
    public IEnumerator SaveListboxCRT()
    {
        UpdateProgressDialog("Saving...", 0, "Saving Listbox " + activeListbox.name);

        yield return listboxManager.SaveListboxCRT(activeListbox);

        RemoveDBProgress();

        yield return null;
    }

    /// <summary>
    /// Takes dbManager's current list if it holds words. Otherwise it builds a fresh list from the
    /// active listbox's words or, failing that, from the active database's full word list. With
    /// neither set, the list stays empty.
    /// </summary>
    public IEnumerator UpdateActiveWordListCRT(bool refresh = true)
    {
        activeWordList = dbManager.ActiveWordList();

        if (activeWordList == null || activeWordList.Count <= 0)
        {

            activeWordList = new List<Word>();

            if (activeListbox != null)
            {
                activeWordList.AddRange(activeListbox.words);
            }
            else if (activeDatabase != null)
            {
                // An empty full list is first filled by FindWordsCRT(db), and this yield waits
                // until that search has finished before the copy below.
                if (activeDatabase.fullWordList == null || activeDatabase.fullWordList.Count <= 0)
                {
                    yield return FindWordsCRT(activeDatabase);
                }
                activeWordList.AddRange(activeDatabase.fullWordList);
            }
        }

        // First call: the pool is created from activeWordList. refresh true: its contents are
        // replaced. refresh false: the leftovers are kept, for example 30 remaining words stay 30,
        // and only an empty pool is refilled.
        if (quizzingWordList == null)
        {
            quizzingWordList = new List<Word>();
            quizzingWordList.AddRange(activeWordList);
        }
        else if (refresh)
        {
            quizzingWordList.Clear();
            quizzingWordList.AddRange(activeWordList);
        }
        else if (quizzingWordList.Count <= 0)
        {
            quizzingWordList.AddRange(activeWordList);
        }

        yield return null;
    }

    public void QuickQuiz ()
    {
        GenerateQuiz(null);
    }

    /// <summary>
    /// Reuses the current profile, defaulting to QuickQuiz settings. refresh defaults to false
    /// here, so the next quiz draws from words left over by earlier quizzes until the pool empties,
    /// whereas GenerateQuiz always refreshes the pool.
    /// </summary>
    public void RegenerateQuiz(bool refresh = false)
    {
        if(activeQuizProfile == null)
        {
            activeQuizProfile = quizSettings.QuickQuiz();
        }

        StartCoroutine(GenerateQuizCRT(refresh));
    }

    /// <summary>
    /// A null profile means QuickQuiz settings. The coroutine then starts with refresh true, so the
    /// pool is rebuilt from the active word list.
    /// </summary>
    public void GenerateQuiz(QuizSettingsProfile prof)
    {
        if (prof == null)
        {
            activeQuizProfile = quizSettings.QuickQuiz();
        }
        else
        {
            activeQuizProfile = prof;
        }

        StartCoroutine(GenerateQuizCRT());
    }

    /// <summary>
    /// activeQuizProfile must be set before this starts. It draws up to numQuestions random words
    /// without replacement from quizzingWordList and adds each word's linked alphagram as a
    /// question. If the pool runs dry first, the quiz's numQuestions is set to its question count.
    /// For example, 50 requested with 23 words left draws 23.
    /// </summary>
    public IEnumerator GenerateQuizCRT(bool refresh = true)
    {
        string title = "Generating Quiz...";

        activeQuiz = new Quiz();

        int numQuestions = activeQuizProfile.numQuestions;

        UpdateProgressDialog("0 / " + numQuestions, 0.0f, title);

        int questionsAdded = 0;

        int updateSteps = 10;

        yield return UpdateActiveWordListCRT(refresh);

        while (questionsAdded < numQuestions)
        {
            if (quizzingWordList.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, quizzingWordList.Count);

                Word word = quizzingWordList[index];

                quizzingWordList.RemoveAt(index);

                Alphagram theAlphagram = word.linkedAlphagram;

                activeQuiz.AddQuestion(theAlphagram);

                questionsAdded++;

                // Progress updates only at multiples of 10, each followed by a frame yield. For 50
                // questions that gives 10/50 at 0.2, 20/50 at 0.4 and so on, while a 7-question
                // quiz shows no intermediate step.
                if (questionsAdded % updateSteps == 0)
                {
                    // Multiplying by 1.0F forces float division. Integer division would give 0 at
                    // every step before the last, for example 10/50.
                    UpdateProgressDialog(questionsAdded + " / " + numQuestions, (1.0F * questionsAdded) / numQuestions, title);
                    yield return null;
                }
            }
            else
            {
                activeQuiz.numQuestions = activeQuiz.questions.Count;
                numQuestions = activeQuiz.numQuestions;
                break;  // Quiz totally run out
            }
        }

        // Shows 0.99 rather than 1 and holds it for half a second before the quizzer opens.
        UpdateProgressDialog(questionsAdded + " / " + numQuestions, .99f, title);
        yield return halfSecondWait;

        // The focused open shuts every other app, including dbManager, before the quizzer runs the
        // new quiz with the active profile.
        OpenApp(quizzer, true);
        quizzer.RunQuiz(activeQuiz, activeQuizProfile);

        yield return null;
    }

    /// <summary>
    /// Clears searchResults first. With no groups and a filled full list, it just copies the
    /// database's full list. Otherwise each group's validLengths is narrowed from its filters so
    /// that wordlists of impossible lengths can skip the group, then one list-level search per
    /// wordlist runs and this waits until searchRunning returns to zero.
    /// </summary>
    public IEnumerator FindWordsCRT(WordDB db, List<Word> searchResults, List<SearchFilterGroup> groups = null)
    {
        searchResults.Clear();

        if (groups == null && db.fullWordList.Count > 0)
        {
            searchResults.AddRange(db.fullWordList);
            yield return null;
        }
        else
        {
			searchRunning = 0;
            if (groups != null)
            {
                for (int g = 0; g < groups.Count; g++)
                {
                    SearchFilterGroup group = groups[g];

                    // Starts from every length the database holds; the filters below only remove
                    // lengths or replace them with one.
                    group.validLengths.AddRange(db.lengths);

                    // Filter through to find out which lengths are worth looking at
                    for (int f = 0; f < group.filters.Count; f++)
                    {
                        SearchFilter filter = group.filters[f];
                        int tempLength;
                        switch(filter.command)
                        {
                            // A positive anagram fixes the length to the input's length; for
                            // example, a 7-character input leaves only length 7. A negated anagram
                            // prunes nothing.
                            case SearchFilterCommand.Anagram:
                                if (!filter.not)
                                {
                                    group.validLengths.Clear();
                                    group.validLengths.Add(filter.input.Length);
                                }
                               break;
                            // A word built from the input's letters cannot be longer than the
                            // input, so lengths above it are dropped; a 5-letter input removes 6
                            // and up.
                            case SearchFilterCommand.Subanagram:
                                tempLength = filter.input.Length;
                                if (!filter.not)
                                {
                                    // After RemoveAt the next length shifts into index g1, so g1--
                                    // makes the loop examine that slot again. Every pruning loop
                                    // below uses the same step.
                                    for(int g1=0; g1 < group.validLengths.Count; g1++)
                                    {
                                        if(group.validLengths[g1] > tempLength)
                                        {
                                            group.validLengths.RemoveAt(g1);
                                            g1--;
                                        }
                                    }
                                }
                                break;
                            // Length filters mirror the word test: without not, lengths that fail
                            // the comparison are removed, and with not, lengths that pass it are
                            // removed. For example, from 2..15, LessEqual 5 keeps 2..5 and not
                            // LessEqual 5 keeps 6..15.
                            case SearchFilterCommand.Length:
                                tempLength = filter.firstNumber;
                                switch(filter.opcode)
                                {
                                    case SearchFilterOperator.LessEqual:
                                        for (int g1 = 0; g1 < group.validLengths.Count; g1++)
                                        {
                                            if (filter.not)
                                            {
                                                if (group.validLengths[g1] <= tempLength)
                                                {
                                                    group.validLengths.RemoveAt(g1);
                                                    g1--;
                                                }
                                            }
                                            else
                                            {
                                                if (group.validLengths[g1] > tempLength)
                                                {
                                                    group.validLengths.RemoveAt(g1);
                                                    g1--;
                                                }
                                            }
                                        }
                                        break;
                                    case SearchFilterOperator.Less:
                                        for (int g1 = 0; g1 < group.validLengths.Count; g1++)
                                        {
                                            if (filter.not)
                                            {
                                                if (group.validLengths[g1] < tempLength)
                                                {
                                                    group.validLengths.RemoveAt(g1);
                                                    g1--;
                                                }
                                            }
                                            else
                                            {
                                                if (group.validLengths[g1] >= tempLength)
                                                {
                                                    group.validLengths.RemoveAt(g1);
                                                    g1--;
                                                }
                                            }
                                        }
                                        break;
                                    case SearchFilterOperator.MoreEqual:
                                        for (int g1 = 0; g1 < group.validLengths.Count; g1++)
                                        {
                                            if (filter.not)
                                            {
                                                if (group.validLengths[g1] >= tempLength)
                                                {
                                                    group.validLengths.RemoveAt(g1);
                                                    g1--;
                                                }
                                            }
                                            else
                                            {
                                                if (group.validLengths[g1] < tempLength)
                                                {
                                                    group.validLengths.RemoveAt(g1);
                                                    g1--;
                                                }
                                            }
                                        }
                                        break;
                                    case SearchFilterOperator.More:
                                        for (int g1 = 0; g1 < group.validLengths.Count; g1++)
                                        {
                                            if (filter.not)
                                            {
                                                if (group.validLengths[g1] > tempLength)
                                                {
                                                    group.validLengths.RemoveAt(g1);
                                                    g1--;
                                                }
                                            }
                                            else
                                            {
                                                if (group.validLengths[g1] <= tempLength)
                                                {
                                                    group.validLengths.RemoveAt(g1);
                                                    g1--;
                                                }
                                            }
                                        }
                                        break;
                                    // A negated Equal removes only that one length, and
                                    // List.Remove does nothing if it is absent. A plain Equal
                                    // replaces the whole set with that length.
                                    case SearchFilterOperator.Equal:
                                        if (filter.not)
                                        {
                                            group.validLengths.Remove(filter.firstNumber);
                                        }
                                        else
                                        {
                                            group.validLengths.Clear();
                                            group.validLengths.Add(filter.firstNumber);
                                        }
                                        break;
                                    // Both ends of the range are inclusive, so Range 4..6 keeps 4,
                                    // 5 and 6, and its negation removes exactly those.
                                    case SearchFilterOperator.Range:
                                        for (int g1 = 0; g1 < group.validLengths.Count; g1++)
                                        {
                                            if (filter.not)
                                            {
                                                if (group.validLengths[g1] >= filter.firstNumber && group.validLengths[g1] <= filter.secondNumber)
                                                {
                                                    group.validLengths.RemoveAt(g1);
                                                    g1--;
                                                }
                                            }
                                            else
                                            {
                                                if (group.validLengths[g1] < filter.firstNumber || group.validLengths[g1] > filter.secondNumber)
                                                {
                                                    group.validLengths.RemoveAt(g1);
                                                    g1--;
                                                }
                                            }
                                        }
                                        break;
                                }
                                break;
                            // A word that contains the input must be at least as long as it, so
                            // shorter lengths are dropped.
                            case SearchFilterCommand.Contains:
                                tempLength = filter.input.Length;
                                if (!filter.not)
                                {
                                    for (int g1 = 0; g1 < group.validLengths.Count; g1++)
                                    {
                                        if (group.validLengths[g1] < tempLength)
                                        {
                                            group.validLengths.RemoveAt(g1);
                                            g1--;
                                        }
                                    }
                                }
                                break;
                            // For these commands only firstNumber prunes lengths: MoreEqual, Equal
                            // and Range drop lengths below it, and More drops lengths at or below
                            // it. Other opcodes and negated filters leave the lengths unchanged.
                            case SearchFilterCommand.FrontToBack:
                            case SearchFilterCommand.FrontSubset:
                            case SearchFilterCommand.BackToFront:
                            case SearchFilterCommand.BackSubset:
                                if (!filter.not)
                                {
                                    switch(filter.opcode)
                                    {
                                        case SearchFilterOperator.MoreEqual:
                                            for (int g1 = 0; g1 < group.validLengths.Count; g1++)
                                            {
                                                if (group.validLengths[g1] < filter.firstNumber)
                                                {
                                                    group.validLengths.RemoveAt(g1);
                                                    g1--;
                                                }
                                            }
                                            break;
                                        case SearchFilterOperator.More:
                                            for (int g1 = 0; g1 < group.validLengths.Count; g1++)
                                            {
                                                if (group.validLengths[g1] <= filter.firstNumber)
                                                {
                                                    group.validLengths.RemoveAt(g1);
                                                    g1--;
                                                }
                                            }
                                            break;
                                        case SearchFilterOperator.Equal:
                                            for (int g1 = 0; g1 < group.validLengths.Count; g1++)
                                            {
                                                if (group.validLengths[g1] < filter.firstNumber)
                                                {
                                                    group.validLengths.RemoveAt(g1);
                                                    g1--;
                                                }
                                            }
                                            break;
                                        case SearchFilterOperator.Range:
                                            for (int g1 = 0; g1 < group.validLengths.Count; g1++)
                                            {
                                                if (group.validLengths[g1] < filter.firstNumber)
                                                {
                                                    group.validLengths.RemoveAt(g1);
                                                    g1--;
                                                }
                                            }
                                            break;
                                    }
                                }
                                break;
                        }

                        // Once one length or none remains, further pruning cannot narrow the
                        // group, so its remaining filters are skipped here. They still apply when
                        // words are tested, and a group with no lengths left is dropped by every
                        // list-level call given a length.
                        if(group.validLengths.Count <= 1)
                        {
                            break;
                        }
                    }
                }
            }

            // Unity runs a started coroutine up to its first yield at once. The list-level search
            // has no yield before its decrement, so each wordlist is fully searched inside
            // StartCoroutine. Adding the count beforehand keeps searchRunning from dropping below
            // zero while the coroutines start.
            for (int i = 0; i < db.lists.Count; i++)
            {
                List<Wordlist> wordlists = db.lists[i].lists;
				searchRunning += wordlists.Count;
                for (int j = 0; j < wordlists.Count; j++)
                {
                    StartCoroutine(FindWordsCRT(wordlists[j].words, searchResults, groups, wordlists[j].length));
                }
                yield return null;
            }

            // Waits for any list-level search that has not yet decremented the counter.
            while (searchRunning > 0)
            {
                yield return null;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Adds to resultsList each word of searchList that passes a group. Within a group every filter
    /// must pass; across groups any one passing group is enough, and each word is added at most
    /// once by this call. With no groups the whole list is appended. A positive length first drops
    /// the groups whose validLengths lack it, while -1 keeps all groups.
    /// </summary>
    public IEnumerator FindWordsCRT(List <Word> searchList, List<Word> resultsList, List<SearchFilterGroup> groups, int length = -1)
    {
        if (groups == null || groups.Count <= 0)
        {
            resultsList.AddRange(searchList);
        }
        else
        {
            // The copy lets groups be dropped for this wordlist without changing the caller's
            // list, which the searches of the other wordlists also read.
            List<SearchFilterGroup> cloneGroups = new List<SearchFilterGroup>();
            cloneGroups.AddRange(groups);

            if (length > 0)
            {
                for (int g = 0; g < cloneGroups.Count; g++)
                {
                    if (!cloneGroups[g].validLengths.Contains(length))
                    {
                        cloneGroups.RemoveAt(g);
                        g--;
                    }
                }
            }


            for (int i = 0; i < searchList.Count; i++)
            {
                Word nxtWord = searchList[i];
                for (int g = 0; g < cloneGroups.Count; g++)
                {
                    SearchFilterGroup group = cloneGroups[g];
                    bool valid = true;
                    for (int f = 0; f < group.filters.Count; f++)
                    {
                        // The value -1 marks commands that set valid directly; numeric commands
                        // replace it with a count that the opcode then compares below.
                        int tempAnswer = -1;
                        SearchFilter filter = group.filters[f];
                        switch (filter.command)
                        {
                            // Without wildcards, the word's alphagram must equal the input
                            // exactly, so the input has to be given in alphagram form. With
                            // wildcards, only the fixed letters are checked through
                            // Utility.Contains.
                            case SearchFilterCommand.Anagram:
                                if(filter.wildcards <= 0) {
                                    if (nxtWord.alphagram != filter.input)
                                        valid = false;
                                }
                                else
                                {
                                    valid = Utility.Contains(nxtWord.word, filter.inputWithoutWildcards);
                                }
                                    break;
                            case SearchFilterCommand.Subanagram:
                                if(filter.wildcards <= 0) {
                                    valid = Utility.Contains(filter.input, nxtWord.word);
                                }
                                else
                                {
                                    // Removes one occurrence of each fixed input letter from the
                                    // word's letters and passes if no more letters remain than
                                    // there are wildcards. For example, word CRATE with fixed
                                    // letters ACERX and 1 wildcard: removing A, C, E and R leaves
                                    // T, X is absent, and 1 <= 1 passes.
                                    List<char> left = new List<char>(nxtWord.word);
                                    foreach (char letter in filter.inputWithoutWildcards) left.Remove(letter);
                                    valid = left.Count <= filter.wildcards;
                                }
                                    break;
                            case SearchFilterCommand.Pattern:
                                    valid = Utility.PatternMatch(filter, nxtWord.word);
                                    break;
                            case SearchFilterCommand.Contains:
                                valid = Utility.Contains(nxtWord.word, filter.input);
                                break;
                            case SearchFilterCommand.Length:
                                tempAnswer = nxtWord.word.Length;
                                break;
                            case SearchFilterCommand.Value:
                                // A non-positive stored value is computed once and written back
                                // onto the word, so later searches reuse it.
                                if(nxtWord.value <= 0)
                                {
                                    nxtWord.value = Utility.EnglishScrabbleWordValue(nxtWord);
                                }
                                tempAnswer = nxtWord.value;
                                break;
                            case SearchFilterCommand.NumAnagrams:
                                tempAnswer = nxtWord.linkedAlphagram.number;
                                break;
                            case SearchFilterCommand.Vowels:
                                tempAnswer = Utility.NumberOfVowels(nxtWord.word);
                                break;
                            case SearchFilterCommand.Consonants:
                                tempAnswer = Utility.NumberOfConsonants(nxtWord.word);
                                break;
                            case SearchFilterCommand.LightConsonants:
                                tempAnswer = Utility.NumberOfLightConsonants(nxtWord.word);
                                break;
                            case SearchFilterCommand.HeavyConsonants:
                                tempAnswer = Utility.NumberOfHeavyConsonants(nxtWord.word);
                                break;
                            case SearchFilterCommand.Order:
                                tempAnswer = nxtWord.order;
                                break;
                            case SearchFilterCommand.FrontHook:
                                valid = Utility.Contains(nxtWord.front, filter.input);
                                break;
                            case SearchFilterCommand.BackHook:
                                valid = Utility.Contains(nxtWord.back, filter.input);
                                break;
                            case SearchFilterCommand.FrontInner:
                                // A non-empty input requires removeFront to be true, and an empty
                                // input requires it to be false; BackInner applies the same rule
                                // to removeBack.
                                if ((filter.input.Length > 0 && nxtWord.removeFront) || (filter.input.Length <= 0 && !nxtWord.removeFront))
                                {
                                    valid = true;
                                }
                                else
                                {
                                    valid = false;
                                }
                                break;
                            case SearchFilterCommand.BackInner:
                                if ((filter.input.Length > 0 && nxtWord.removeBack) || (filter.input.Length <= 0 && !nxtWord.removeBack))
                                {
                                    valid = true;
                                }
                                else
                                {
                                    valid = false;
                                }
                                break;
                            case SearchFilterCommand.Seen:
                                tempAnswer = nxtWord.quizzed;
                                break;
                            case SearchFilterCommand.Right:
                                tempAnswer = nxtWord.correct;
                                break;
                            case SearchFilterCommand.Wrong:
                                tempAnswer = nxtWord.wrong;
                                break;
                            case SearchFilterCommand.Score:
                                tempAnswer = nxtWord.score;
                                break;
                            case SearchFilterCommand.Rank:
                                tempAnswer = nxtWord.rank;
                                break;
                            case SearchFilterCommand.Last:
                                valid = nxtWord.lastString.Contains(filter.input);
                                break;
                            case SearchFilterCommand.Definition:
                                // Definition and tags are uppercased before the substring test, so
                                // the input must be uppercase to match; lastString is compared as
                                // stored.
                                valid = nxtWord.definition.ToUpper().Contains(filter.input);
                                break;
                            case SearchFilterCommand.Tag:
                                valid = nxtWord.tags.ToUpper().Contains(filter.input);
                                break;
                        }

                        // Only numeric commands reach this check, because every count is
                        // non-negative. valid is reset to false and set by the opcode; for
                        // example, Range 3..5 passes 3, 4 and 5, and an opcode not listed leaves
                        // the filter failing.
                        if (tempAnswer >= 0)
                        {
                            valid = false;
                            switch (filter.opcode)
                            {
                                case SearchFilterOperator.Equal:
                                    if (tempAnswer == filter.firstNumber)
                                        valid = true;
                                    break;
                                case SearchFilterOperator.Less:
                                    if (tempAnswer < filter.firstNumber)
                                        valid = true;
                                    break;
                                case SearchFilterOperator.LessEqual:
                                    if (tempAnswer <= filter.firstNumber)
                                        valid = true;
                                    break;
                                case SearchFilterOperator.More:
                                    if (tempAnswer > filter.firstNumber)
                                        valid = true;
                                    break;
                                case SearchFilterOperator.MoreEqual:
                                    if (tempAnswer >= filter.firstNumber)
                                        valid = true;
                                    break;
                                case SearchFilterOperator.Range:
                                    if (tempAnswer >= filter.firstNumber && tempAnswer <= filter.secondNumber)
                                        valid = true;
                                    break;
                                default:
                                    break;
                            }
                        }

                        // not inverts the final result of any command, after the numeric
                        // comparison.
                        if (filter.not)
                        {
                            valid = !valid;
                        }

                        // The first failing filter ends this group, and the next group is tried.
                        if (!valid)
                        {
                            break;
                        }
                    }

                    // Stops at the first passing group so the word is added only once.
                    if (valid)
                    {
                        resultsList.Add(nxtWord);
                        break;
                    }
                }
            }
        }

        // The decrement runs on both paths. The yield after it is this coroutine's only yield, so
        // the whole list is processed within one frame.
        searchRunning--;

        yield return null;
    }

    public bool ListboxAddRedundancy(Listbox box)
    {
        return dbManager.ListboxAddRedundancy(box);
    }

    /// <summary>
    /// Fills db.fullWordList from every wordlist when it is empty, using the list-level search with
    /// no groups, which appends each list whole; a filled list is left as it is. The searchRunning
    /// bookkeeping is the same as in the filtered overload.
    /// </summary>
    public IEnumerator FindWordsCRT(WordDB db)
    {
        if (db.fullWordList.Count > 0)
        {
            yield return null;
        }
        else
        {
			searchRunning = 0;
            for (int i = 0; i < db.lists.Count; i++)
            {
                List<Wordlist> wordlists = db.lists[i].lists;
				searchRunning += wordlists.Count;
                for (int j = 0; j < wordlists.Count; j++)
                {
                    StartCoroutine(FindWordsCRT(wordlists[j].words, db.fullWordList, null, wordlists[j].length));
                }
                yield return null;
            }

            while(searchRunning > 0)
            {
                yield return null;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Looks up one word in the active database, else in the active listbox. Null or empty input,
    /// or neither being set, returns null, and when both are set only the database is searched.
    /// </summary>
    public Word CheckWord(string str)
    {
        if (activeDatabase != null)
        {
            if (str != null && str.Length > 0)
            {
                return activeDatabase.FindWord(str);
            }
        }
        else if (activeListbox != null)
        {
            if (str != null && str.Length > 0)
            {
                return activeListbox.FindWord(str);
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true only if every non-empty entry is found in the database, or in the listbox when
    /// no database is active. Null and empty entries are skipped, so an array of only empty strings
    /// returns true, while having no active source returns false.
    /// </summary>
    public bool CheckWord (string [] splits)
    {
        if (activeDatabase != null)
        {
            for (int i = 0; i < splits.Length; i++)
            {
                if (splits[i] != null && splits[i].Length > 0)
                {
                    if (activeDatabase.FindWord(splits[i]) == null)
                        return false;
                }
            }

            return true;
        }
        else if (activeListbox != null)
        {
            for (int i = 0; i < splits.Length; i++)
            {
                if (splits[i] != null && splits[i].Length > 0)
                {
                    if (activeListbox.FindWord(splits[i]) == null)
                        return false;
                }
            }

            return true;
        }

        return false;
    }

    public void SummonPopup(string text)
    {
        progressDialog.SummonPopup(text);
    }

    /// <summary>
    /// The title defaults to the database-generation text; the save and quiz paths pass their own
    /// titles.
    /// </summary>
    public void UpdateProgressDialog(string statusText, float perc, string title = "Generating Database...")
    {
        progressDialog.UpdateProgressDialog(statusText, perc, title);
    }

    public void RemoveDBProgress()
    {
        progressDialog.RemoveDBProgress();
    }

    public void DisplayWord(Word word, bool editAllowed)
    {
        wordViewer.DisplayWord(word, editAllowed);
    }

    /// <summary>
    /// Starts the listbox manager with an optional word list and raises it to the focused overlay
    /// layer without shutting other apps, unlike a focused OpenApp.
    /// </summary>
    public void ManageListboxes(List<Word> wordList = null)
    {
        listboxManager.StartupCall(wordList);
        listboxManager.MoveToLayer(layerFocusedOverlay);
    }

    /// <summary>
    /// Both timers add Time.deltaTime, so they follow scaled time and stop growing while Update is
    /// not called, for example while the component is disabled.
    /// </summary>
    private void Update()
    {
        playtime += Time.deltaTime;
        sessionTime += Time.deltaTime;
    }
}
