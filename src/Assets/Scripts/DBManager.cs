/*
 * Drives the word-database part of the interface: a list of databases, a form that builds a new
 * database from chosen text files, and a paged, sortable word table with search filters, a
 * settings overlay, and saving or loading of result lists. AssignObjects binds the scene's
 * GUIObjects by name. StartCall then wires their buttons, builds one table column and header per
 * VIEW_HEADERS entry, and restores column visibility and four option flags from a text file. Each
 * View method picks one word source (database, listbox, quiz or external list), fills fullWordList
 * through a coroutine and ends in SyncWordView, which sorts, pages and renders. Search filters are
 * grouped, run against that same source and refill fullWordList. headersVisible, the page window
 * and the sort state are shared by rendering, row picking, saving and loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SimpleFileBrowser;

using System.IO;

/// <summary>
/// StartCall reads the GUIObject fields that AssignObjects fills, so AssignObjects has to have run
/// before StartCall wires any button.
/// </summary>
public class DBManager : App
{
    // Database List View
    [Header("DBList")]
    private GUIObject dbListParent;
    private GUIObject dbListView;
    private RectTransform dbScrollContent;
    private GUIObject dbBarPrefab;
    private GUIObject createDBButton;
    private GUIObject dbListListboxButton;
    private GUIObject dbListLoadListButton;
    private GUIObject resetAppButton;
    private GUIObject restoreAppButton;
    private GUIObject exitButton;
    private GUIObject crowsNestButton;

    /// <summary>
    /// Bars are pooled by position: SyncDBList reuses bar i for database i and only instantiates
    /// when there are more databases than bars, hiding the surplus instead of destroying it.
    /// </summary>
    private List<GUIObject> dbBars;
    /// <summary>
    /// Measured from the bar prefab in StartCall; bar i sits at y = -dbBarHeight * i and the scroll
    /// content is this times the database count tall.
    /// </summary>
    private float dbBarHeight;

    // Create Database
    [Header("CreateDB")]
    private GUIObject createDBParent;
    private GUIObject nameInputObject;
    private TMP_InputField nameInput;
    private TextMeshProUGUI createDBWarningText;

    private GUIObject wordButton;
    private GUIObject defButton;
    private GUIObject tagButton;
    private GUIObject orderButton;
    private GUIObject generateButton;
    private GUIObject backButton;

    private Wordbank bank;
    /// <summary>
    /// Starts as an empty string because GenerateDB tests its Length to know whether a word file
    /// was chosen; the other three paths stay null until picked and are passed on as they are.
    /// </summary>
    private string wordPath = "";
    private string defPath;
    private string tagPath;
    private string orderPath;

    /// <summary>
    /// Refreshed from the wordbank in SyncDBList; the index a bar button reports is an index into
    /// this list, which ViewDB(int) reads.
    /// </summary>
    private List<WordDB> databases;
    /// <summary>
    /// After any View method at most one of these four sources is non-null; UpdateWordListCRT and
    /// PerformSearchCRT test them in this order and use the first one set.
    /// </summary>
    private WordDB viewingDB;
    private Listbox viewingBox;
    private Quiz viewingQuiz;
    private List<Word> viewingList;

    // ViewDB
    [Header("ViewDB")]
    private GUIObject viewDBParent;
    private GUIObject wordView;
    private GUIObject headerView;
    private GUIObject searchView;
    private DragTile wordViewPointerHandler;
    /// <summary>
    /// Child rect of the word view that marks the selected row; its height is set once in StartCall
    /// from the header text height, and TileDown moves it to -rowSelected * wordRowHeight.
    /// </summary>
    private RectTransform wordViewHighlight;
    private GUIObject wordColumnPrefab;
    private GUIObject headerPrefab;

    private GUIObject viewBackButton;
    private GUIObject viewQuizButton;
    private GUIObject viewQuickQuizButton;
    private GUIObject viewSettingsButton;
    private GUIObject viewResumeQuizButton;
    private GUIObject performSearchButton;
    private GUIObject editWordButton;
    private GUIObject listboxButton;
    private GUIObject modifyAllButton;
    private GUIObject removeAllButton;
    private GUIObject loadSearchButton;
    private GUIObject saveSearchButton;

    private GUIObject navButtonParent;
    /// <summary>
    /// The buttons of the NavButtons object; NavButtonClicked acts on each button's GameObject name
    /// (UP1 to DOWN3 scroll, LEFT and RIGHT page), so a button with any other name does nothing.
    /// </summary>
    private Button[] navButtons;

    private GUIObject viewTitle;
    private GUIObject wordText;
    private GUIObject viewText;

    private GUIObject upperPanel;
    private GUIObject lowerPanel;

    // Table Functionality
    [Header("Table")]
    private float wordColumnHeaderHeight;
    /// <summary>
    /// Content height per displayed row; SyncWordView recomputes it as the tallest column height
    /// divided by the rows on the page, and TileDown and the highlight use it to convert between
    /// content units and rows.
    /// </summary>
    private float wordRowHeight;
    /// <summary>
    /// Extra width added to each measured column text and header label.
    /// </summary>
    private const float wordColumnPadding = 16f;
    /// <summary>
    /// Both lists hold one entry per VIEW_HEADERS index, built once in StartCall and only shown or
    /// hidden afterwards, so index j in either list is header j.
    /// </summary>
    private List<GUIObject> wordColumns;
    private List<GUIObject> headers;
    /// <summary>
    /// Row within the current page, counted from the top of the displayed table, or -1 when nothing
    /// is selected; CanEditWord turns it into an index in fullWordList.
    /// </summary>
    private int rowSelected;
    /// <summary>
    /// The words the table shows, sorted in place. It is a list of its own, filled by copying from
    /// the current source or by the finder, so sorting it leaves a listbox's or quiz's own list in
    /// its order.
    /// </summary>
    private List<Word> fullWordList;
    /// <summary>
    /// Width of each header's label plus padding, measured once in StartCall; SyncWordView never
    /// makes a column narrower than this.
    /// </summary>
    private float[] headersMinWidth;
    /// <summary>
    /// The page is the half-open range [viewIndStart, viewIndEnd) of display positions, at most
    /// viewAmount long; SyncWordView clamps both against the word count before drawing.
    /// </summary>
    private int viewIndStart;
    private int viewIndEnd;
    private int viewAmount;

    // Filter objects
    [Header("Filters")]
    private List<SearchFilterBox> filterBoxes;
    /// <summary>
    /// Removed boxes are hidden and parked here, and AddSearchFilter takes from the end of this
    /// list before instantiating a new one.
    /// </summary>
    private List<SearchFilterBox> filterBoxPool;
    /// <summary>
    /// Rebuilt on every CheckSearchFilters call: filters is the flat list of each box's filter and
    /// filterGroups the grouping passed to the search.
    /// </summary>
    private List<SearchFilter> filters;
    private List<SearchFilterGroup> filterGroups;
    private GUIObject addFilter;
    private float filterBoxWidth;
    /// <summary>
    /// Button labels for the selection panel, read from SearchFilter in StartCall; label i is
    /// paired with value i of a filter's command or opcode, as the Select methods highlight the
    /// button at that cast value.
    /// </summary>
    private string[] SEARCH_FILTER_COMMANDS;
    private string[] SEARCH_FILTER_OPERATORS;
    /// <summary>
    /// The filter box whose command or operator the selection panel is currently choosing; the int
    /// overloads of SelectSearchCommand and SelectSearchOperator write to it.
    /// </summary>
    private SearchFilterBox activeFilterBox;

    // Searching
    [Header("Searching")]
    private GameObject searchFilterPrefab;
    /// <summary>
    /// One panel serves both command and operator choice; the Select methods show only one of its
    /// two grids at a time.
    /// </summary>
    private GUIObject searchSelection;
    private GUIObject searchButtonPrefab;
    private RectTransform searchCommandParent;
    private RectTransform searchOperatorParent;
    /// <summary>
    /// Built the first time the panel opens for commands or operators, then reused with their
    /// colours reset.
    /// </summary>
    private List<GUIObject> searchButtonsCommand;
    private List<GUIObject> searchButtonsOperator;
    /// <summary>
    /// Cell size of the selection grid, from the button prefab; with searchButtonCols it places
    /// button i at column i % cols and row i / cols.
    /// </summary>
    private Vector2 searchButtonSize;
    private int searchButtonCols;
    /// <summary>
    /// Progress-dialog text set by each View method before UpdateWordListCRT shows it.
    /// </summary>
    private string searchDBString;

    // Settings
    [Header("Settings")]
    private GUIObject dbSettings;
    private GUIObject dbSettingsBack;
    private GUIObject dbSettingsReset;
    private GUIObject dbSettingsSave;
    private GUIObject headerVisibilitySettings;
    private GUIObject headerButtonPrefab;
    private GUIObject dbSettingsAddAnagram;
    private GUIObject dbSettingsAddRank;
    private GUIObject dbSettingsQuizAnagram;
    private GUIObject dbSettingsRemoveAnagram;
    /// <summary>
    /// One button per header except the one whose title starts with 'C'; each button's index field
    /// holds the header position it toggles.
    /// </summary>
    private List<GUIObject> headerSettingsButtons;
    /// <summary>
    /// One flag per VIEW_HEADERS index: it drives which columns SyncWordView draws, is stored in
    /// the settings file, and is written into and read back from saved word lists.
    /// </summary>
    private bool[] headersVisible;
    /// <summary>
    /// The four database options toggled in the settings overlay; they reach the file only through
    /// SaveSettings and ResetSettings.
    /// </summary>
    private bool setting_addAnagramListbox;
    private bool setting_addRankListbox;
    private bool setting_quizAnagram;
    private bool setting_removeAnagramListbox;
    private string settingsFilepath;
    private Vector2 headerSettingsButtonSize;
    private int headerSettingsButtonCols;

    public static Color UPPER_PANEL_DB = Color.white;
    public static Color UPPER_PANEL_BOX = new Color(0.4f, 0.9f, 1f);
    public static Color UPPER_PANEL_QUIZ = new Color(1f, 0.37f, 0.9f);
    public static Color UPPER_PANEL_LIST = new Color(0.65f, 0.45f, 0.55f);

    public static Color DBBAR_LIGHT = new Color(0.35f, 0.35f, 0.35f);
    public static Color DBBAR_DARK = new Color(0.25f, 0.25f, 0.25f);

    public static Color SEARCH_IDLE = Color.white;
    public static Color SEARCH_SELECTED = Color.green;

    public static Color YES_BUTTON = new Color(0.05f, 0.85f, 0.1f);
    public static Color NO_BUTTON = new Color(0.85f, 0.05f, 0.1f);

    /// <summary>
    /// Column titles in display order. SyncWordView and HeaderClicked cast an index in this array
    /// to WordHeader, so this order and that enum's values have to match. StartCall gives every
    /// title except the one starting with 'C' ("Correct?") a visibility button.
    /// </summary>
    private static string[] VIEW_HEADERS = { "#", "Correct?", "Alpha", "F.Hooks", "F.-", "Word", "B.-", "B.Hooks", "Order", "# Seen", "# Right", "# Wrong", "Rank", "Score", "Last", "Def", "Tag" };
    /// <summary>
    /// Sizes headersVisible, headersMinWidth and the column and header lists, and is written as the
    /// first line of the settings file.
    /// </summary>
    private static int NUM_HEADERS = VIEW_HEADERS.Length;

    [Header("Constants")]
    public const int FILE_WORDS = 0;
    /// <summary>
    /// Codes passed from the four file buttons to LoadFileCRT to choose which path a picked file
    /// fills; FILE_WORDS is also the fallback for any other code.
    /// </summary>
    public const int FILE_DEF = 1;
    public const int FILE_TAG = 2;
    public const int FILE_ORDER = 3;

    /// <summary>
    /// Codes passed by the database bar buttons to DBBarClicked; SyncDBList wires BAR_LOAD,
    /// BAR_VIEW, BAR_INACTIVE, BAR_QUIZ and BAR_QUICK to buttons 0, 2, 4, 5 and 6.
    /// </summary>
    public const int BAR_LOAD = 0;
    public const int BAR_LOADED = 1;
    public const int BAR_VIEW = 2;
    public const int BAR_ACTIVE = 3;
    public const int BAR_INACTIVE = 4;
    public const int BAR_QUIZ = 5;
    public const int BAR_QUICK = 6;

    // Sorting
    [Header("Sorting")]
    private SortAlphagram sortAlphagram;
    /// <summary>
    /// One comparer per sortable column, created once in StartCall and picked by header in
    /// SyncWordView.
    /// </summary>
    private SortBackHook sortBackHook;
    private SortBackInner sortBackInner;
    private SortCorrect sortCorrect;
    private SortDefinition sortDefinition;
    private SortFrontHook sortFrontHook;
    private SortFrontInner sortFrontInner;
    private SortLastSeen sortLastSeen;
    private SortQuizzed sortQuizzed;
    private SortRank sortRank;
    private SortScore sortScore;
    private SortTag sortTag;
    private SortWord sortWord;
    private SortWrong sortWrong;
    private SortOrder sortOrder;
    private SortQuiz sortQuiz;

    /// <summary>
    /// Header fullWordList is currently sorted by, or -1; SyncWordView only sorts again when
    /// headerSelected differs, so flipping direction on the same header costs no sort.
    /// </summary>
    private int lastSortUsed;
    /// <summary>
    /// Header chosen for sorting, or -1 for the order the source gave.
    /// </summary>
    private int headerSelected;
    /// <summary>
    /// Descending order is not a separate sort: SyncWordView reads the ascending list from its end,
    /// and CanEditWord mirrors that mapping.
    /// </summary>
    private bool ascending;

    /// <summary>
    /// Z rotations of a header's arrow for ascending and descending order.
    /// </summary>
    private const float ASCEND_ANGLE = 90f;
    private const float DESCEND_ANGLE = 270f;

    /// <summary>
    /// Wires every button, measures the prefabs, builds the per-header columns and settings
    /// buttons, creates the comparers, loads settings and opens the database list.
    /// </summary>
    public override void StartCall(WordCrow wc)
    {
        base.StartCall(wc);

        bank = wordCrow.wordbank;
        // Sets .txt as the picker's filter and default filter, used by LoadFileCRT, SaveSearchCRT
        // and LoadSearchCRT alike.
        FileBrowser.SetFilters(false, new FileBrowser.Filter("Text Files", ".txt"));
        FileBrowser.SetDefaultFilter(".txt");
        // Each file button passes its FILE_ code so one coroutine can fill the matching path and
        // label.
        wordButton.buttons[0].onClick.AddListener(delegate { LoadFile(FILE_WORDS); });
        defButton.buttons[0].onClick.AddListener(delegate { LoadFile(FILE_DEF); });
        tagButton.buttons[0].onClick.AddListener(delegate { LoadFile(FILE_TAG); });
        orderButton.buttons[0].onClick.AddListener(delegate { LoadFile(FILE_ORDER); });
        createDBWarningText.SetText("");

        generateButton.buttons[0].onClick.AddListener(delegate { GenerateDB(); });
        backButton.buttons[0].onClick.AddListener(delegate { ShowDBList(); });

        createDBButton.buttons[0].onClick.AddListener(delegate { ShowCreateDB(); });

        dbListListboxButton.buttons[0].onClick.AddListener(delegate { ManageListboxes(); });
        viewBackButton.buttons[0].onClick.AddListener(delegate { ShowDBList(); });
        viewSettingsButton.buttons[0].onClick.AddListener(delegate { ShowSettings();  });
        viewQuizButton.buttons[0].onClick.AddListener(delegate { wordCrow.OpenApp(WordCrow.QUIZ_SETTINGS, false, true); });
        viewQuickQuizButton.buttons[0].onClick.AddListener(delegate { wordCrow.QuickQuiz(); });

        addFilter.buttons[0].onClick.AddListener(delegate { AddSearchFilter(); });

        performSearchButton.buttons[0].onClick.AddListener(delegate { CheckSearchFilters(); });

        editWordButton.buttons[0].onClick.AddListener(delegate { EditWord(); });
        listboxButton.buttons[0].onClick.AddListener(delegate { ManageListboxes(); });
        viewResumeQuizButton.buttons[0].onClick.AddListener(delegate { wordCrow.ResumeQuiz(); });
        // Reset and restore both end the application right after calling wordCrow.DeleteFiles or
        // wordCrow.RestoreFiles.
        resetAppButton.buttons[0].onClick.AddListener(delegate { wordCrow.DeleteFiles(); Application.Quit(); });
        restoreAppButton.buttons[0].onClick.AddListener(delegate { wordCrow.RestoreFiles(); Application.Quit(); });
        exitButton.buttons[0].onClick.AddListener(delegate { Application.Quit(); });
        crowsNestButton.buttons[0].onClick.AddListener(delegate { wordCrow.OpenApp(WordCrow.CROWS_NEST, true, false); });
        saveSearchButton.buttons[0].onClick.AddListener(delegate { SaveSearch(); });
        loadSearchButton.buttons[0].onClick.AddListener(delegate { LoadSearch(); });
        // The list screen and the table both load a saved list through the same coroutine, which
        // ends by opening the table on it.
        dbListLoadListButton.buttons[0].onClick.AddListener(delegate { LoadSearch(); });

        // Sizes are read from the prefabs before they are hidden; the prefabs stay in the scene
        // only as templates for Instantiate.
        dbBarHeight = dbBarPrefab.rects[0].sizeDelta.y;
        dbBarPrefab.Active(false);
        wordColumnHeaderHeight = headerPrefab.rects[0].sizeDelta.y;
        headerPrefab.Active(false);
        wordColumnPrefab.Active(false);
        searchFilterPrefab = wordCrow.searchFilterPrefab;
        // Filter boxes are spaced by the add button's width, so boxes and the button share one
        // slot size.
        filterBoxWidth = addFilter.rects[0].sizeDelta.x;
        headerSettingsButtonSize = headerButtonPrefab.rects[0].sizeDelta;
        headerButtonPrefab.Active(false);
        // Columns that fit across the panel, rounded: a 600-wide panel with 150-wide buttons gives
        // 4, so button 5 lands in column 1 of row 1.
        headerSettingsButtonCols = Mathf.RoundToInt(headerVisibilitySettings.rects[0].sizeDelta.x / headerSettingsButtonSize.x);
        searchButtonSize = searchButtonPrefab.rects[0].sizeDelta;
        searchButtonCols = Mathf.RoundToInt(searchOperatorParent.sizeDelta.x / searchButtonSize.x);
        searchButtonPrefab.gameObject.SetActive(false);

        SEARCH_FILTER_COMMANDS = SearchFilter.GetSearchFilterCommands();
        SEARCH_FILTER_OPERATORS = SearchFilter.GetSearchFilterOperators();

        // The selection panel's own button closes it without changing the filter.
        searchSelection.buttons[0].onClick.AddListener(delegate { searchSelection.Active(false); });
        searchSelection.Active(false);

        dbBars = new List<GUIObject>();
        wordColumns = new List<GUIObject>();
        headers = new List<GUIObject>();
        fullWordList = new List<Word>();
        filterBoxes = new List<SearchFilterBox>();
        filterBoxPool = new List<SearchFilterBox>();
        searchButtonsCommand = new List<GUIObject>();
        searchButtonsOperator = new List<GUIObject>();
        filters = new List<SearchFilter>();
        filterGroups = new List<SearchFilterGroup>();

        headersVisible = new bool[NUM_HEADERS];
        headersMinWidth = new float[NUM_HEADERS];
        headerSettingsButtons = new List<GUIObject>();


        GUIObject newColumn;
        GameObject newObject;
        // For each header: one hidden word column, one hidden header with a sort click, its
        // minimum width and, unless its title starts with 'C', a visibility button in the settings
        // grid.
        for (int i = 0; i < NUM_HEADERS; i++)
        {
            headersVisible[i] = true;
            newObject = Instantiate(wordColumnPrefab.gameObject, wordView.rects[2]);
            newColumn = newObject.GetComponent<GUIObject>();
            newObject.SetActive(false);
            wordColumns.Add(newColumn);

            newObject = Instantiate(headerPrefab.gameObject, headerView.rects[1]);
            newColumn = newObject.GetComponent<GUIObject>();
            // A per-iteration copy, because a delegate captures the loop variable itself and would
            // otherwise see its final value, NUM_HEADERS, on every click.
            int holder = i;
            newColumn.buttons[0].onClick.AddListener(delegate { HeaderClicked(holder); } );
            // rects[1] of a header is its sort arrow, hidden until that header is selected.
            newColumn.rects[1].gameObject.SetActive(false);
            newObject.SetActive(false);
            newColumn.texts[0].SetText(VIEW_HEADERS[i]);
            // The mesh is updated first so preferredWidth reflects the new title.
            newColumn.texts[0].ForceMeshUpdate();
            headersMinWidth[i] = newColumn.texts[0].preferredWidth + wordColumnPadding;

            headers.Add(newColumn);

            if (VIEW_HEADERS[i][0] != 'C')
            {
                newObject = Instantiate(headerButtonPrefab.gameObject, headerVisibilitySettings.rects[0]);
                newColumn = newObject.GetComponent<GUIObject>();
                headerSettingsButtons.Add(newColumn);
                // Position among the settings buttons, not the header index, so the grid has no
                // hole where the 'C' header is skipped; the header index is kept in the index
                // field for SyncSettings and HeaderSettingsButtonClicked.
                int holder2 = headerSettingsButtons.Count - 1;
                newColumn.buttons[0].onClick.AddListener(delegate { HeaderSettingsButtonClicked(holder2); });
                // Grid layout: with 4 columns, button 6 goes to x = 2 * width and y = -1 * height.
                newColumn.rects[0].anchoredPosition = new Vector2(holder2 % headerSettingsButtonCols * headerSettingsButtonSize.x, -(holder2 / headerSettingsButtonCols) * headerSettingsButtonSize.y);
                newColumn.texts[0].SetText(VIEW_HEADERS[i]);
                newColumn.index = i;

                newObject.SetActive(true);
            }
        }


        // All four option buttons share one handler, which tells them apart by GameObject name.
        dbSettingsAddAnagram.buttons[0].onClick.AddListener(delegate { DBSettingsButtonClicked(dbSettingsAddAnagram); });
        dbSettingsAddRank.buttons[0].onClick.AddListener(delegate { DBSettingsButtonClicked(dbSettingsAddRank); });
        dbSettingsRemoveAnagram.buttons[0].onClick.AddListener(delegate { DBSettingsButtonClicked(dbSettingsRemoveAnagram); });
        dbSettingsQuizAnagram.buttons[0].onClick.AddListener(delegate { DBSettingsButtonClicked(dbSettingsQuizAnagram); });
        // Closing the overlay redraws the table so visibility toggles take effect; Save has to be
        // pressed separately to keep them.
        dbSettingsBack.buttons[0].onClick.AddListener(delegate { ShowSettings(false); });
        dbSettingsReset.buttons[0].onClick.AddListener(delegate { ResetSettings(); });
        dbSettingsSave.buttons[0].onClick.AddListener(delegate { SaveSettings(); });

        {
            // Starting row height from one line of header text; SyncWordView replaces it once a
            // table is drawn, while the highlight keeps this height.
            wordRowHeight = headers[0].texts[0].preferredHeight;
            var tempSize = wordViewHighlight.sizeDelta;
            tempSize.y = wordRowHeight;
            wordViewHighlight.sizeDelta = tempSize;
            HideWordHighlight();

            rowSelected = -1;
            // Each nav button reports its array index; NavButtonClicked reads the button's name
            // from that index.
            for (int i = 0; i < navButtons.Length; i++)
            {
                int j = i;
                navButtons[i].onClick.AddListener(delegate { NavButtonClicked(j); });
            }
        }
        // Pages hold up to 1000 words; LEFT and RIGHT move by this amount.
        viewAmount = 1000;
        viewIndStart = 0;
        viewIndEnd = viewIndStart + viewAmount;
        headerSelected = -1;
        lastSortUsed = -1;
        sortAlphagram = new SortAlphagram();
        sortBackHook = new SortBackHook();
        sortBackInner = new SortBackInner();
        sortCorrect = new SortCorrect();
        sortDefinition = new SortDefinition();
        sortFrontHook = new SortFrontHook();
        sortFrontInner = new SortFrontInner();
        sortLastSeen = new SortLastSeen();
        sortQuizzed = new SortQuizzed();
        sortRank = new SortRank();
        sortScore = new SortScore();
        sortTag = new SortTag();
        sortWord = new SortWord();
        sortWrong = new SortWrong();
        sortOrder = new SortOrder();
        sortQuiz = new SortQuiz();

        // Stored under a Settings folder in the persistent data path; LoadSettings runs right away
        // so the toggles show the saved state before the list screen opens.
        settingsFilepath = (Application.persistentDataPath + "/Settings/DBSettings.txt");
        LoadSettings();
        dbSettings.Active(false);
        ShowDBList();
    }

    /// <summary>
    /// Reads the format SaveSettings writes: a header count, that many true/false lines, then the
    /// four option flags in fixed order. A missing file leaves the current values as they are.
    /// </summary>
    public void LoadSettings()
    {
        if (File.Exists(settingsFilepath))
        {
            try
            {
                using StreamReader reader = File.OpenText(settingsFilepath);

                // The stored count, not NUM_HEADERS, drives the loop, so lines for headers beyond
                // the current list are consumed and skipped and the four flags after them still
                // line up; blank lines leave that header as it was.
                int headerCount = int.Parse(reader.ReadLine());
                for (int i = 0; i < headerCount; i++)
                {
                    string s = reader.ReadLine();
                    if (i < NUM_HEADERS && s != null && s.Length > 0)
                    {
                        headersVisible[i] = bool.Parse(s);
                    }
                }
                // These four reads must stay in the same order as the writes in SaveSettings.
                setting_addAnagramListbox = bool.Parse(reader.ReadLine());
                setting_addRankListbox = bool.Parse(reader.ReadLine());
                setting_quizAnagram = bool.Parse(reader.ReadLine());
                setting_removeAnagramListbox = bool.Parse(reader.ReadLine());

                reader.Close();
            }
            catch (Exception e)
            {
                //What was read stays, and the buttons below show it
                Debug.Log("The settings file could not be read: " + e.Message);
            }
        }
        // Runs whether or not the file exists, so the buttons always reflect the fields.
        SyncSettings();
    }

    /// <summary>
    /// Turns every option on and every column visible, writes that to the file at once and repaints
    /// the buttons.
    /// </summary>
    public void ResetSettings()
    {
        setting_addAnagramListbox = true;
        setting_addRankListbox = true;
        setting_quizAnagram = true;
        setting_removeAnagramListbox = true;
        for (int i = 0; i < NUM_HEADERS; i++)
        {
            headersVisible[i] = true;
        }
        SaveSettings();
        SyncSettings();
    }

    /// <summary>
    /// Overwrites the settings file with the header count, one bool per header in header order,
    /// then the four flags, each written with bool.ToString so bool.Parse in LoadSettings can read
    /// it back.
    /// </summary>
    public void SaveSettings()
    {
        StreamWriter writer = File.CreateText(settingsFilepath);

        writer.WriteLine(NUM_HEADERS.ToString());
        for (int i = 0; i < NUM_HEADERS; i++)
        {
            writer.WriteLine(headersVisible[i].ToString());
        }
        writer.WriteLine(setting_addAnagramListbox.ToString());
        writer.WriteLine(setting_addRankListbox.ToString());
        writer.WriteLine(setting_quizAnagram.ToString());
        writer.WriteLine(setting_removeAnagramListbox.ToString());

        writer.Close();
    }

    /// <summary>
    /// Shows or hides the overlay; only hiding it redraws the table, which is when changed column
    /// visibility appears.
    /// </summary>
    public void ShowSettings(bool b = true)
    {
        dbSettings.Active(b);
        if (!b)
        {
            SyncWordView();
        }
    }

    /// <summary>
    /// Paints the option buttons and header toggles from the fields. A flag that is true is shown
    /// as "No" in NO_BUTTON colour and false as "Yes" in YES_BUTTON colour; DBSettingsButtonClicked
    /// uses the same mapping, so the two have to change together.
    /// </summary>
    public void SyncSettings()
    {
        if (setting_addAnagramListbox)
        {
            dbSettingsAddAnagram.images[0].color = NO_BUTTON;
            dbSettingsAddAnagram.texts[0].SetText("No");
        }
        else
        {
            dbSettingsAddAnagram.images[0].color = YES_BUTTON;
            dbSettingsAddAnagram.texts[0].SetText("Yes");
        }

        if (setting_addRankListbox)
        {
            dbSettingsAddRank.images[0].color = NO_BUTTON;
            dbSettingsAddRank.texts[0].SetText("No");
        }
        else
        {
            dbSettingsAddRank.images[0].color = YES_BUTTON;
            dbSettingsAddRank.texts[0].SetText("Yes");
        }

        if (setting_quizAnagram)
        {
            dbSettingsQuizAnagram.images[0].color = NO_BUTTON;
            dbSettingsQuizAnagram.texts[0].SetText("No");
        }
        else
        {
            dbSettingsQuizAnagram.images[0].color = YES_BUTTON;
            dbSettingsQuizAnagram.texts[0].SetText("Yes");
        }

        if (setting_removeAnagramListbox)
        {
            dbSettingsRemoveAnagram.images[0].color = NO_BUTTON;
            dbSettingsRemoveAnagram.texts[0].SetText("No");
        }
        else
        {
            dbSettingsRemoveAnagram.images[0].color = YES_BUTTON;
            dbSettingsRemoveAnagram.texts[0].SetText("Yes");
        }
        // Header toggles are fully opaque when their column is visible and at 0.3 alpha when
        // hidden; each button's index field points at its header.
        for (int i = 0; i < headerSettingsButtons.Count; i++)
        {
            if (headersVisible[headerSettingsButtons[i].index])
            {
                headerSettingsButtons[i].SetAlpha(1f);
            }
            else
            {
                headerSettingsButtons[i].SetAlpha(0.3f);
            }
        }
    }

    /// <summary>
    /// ind is the button's position in headerSettingsButtons; its index field gives the header
    /// whose flag is flipped. The table is only redrawn when the overlay closes, and nothing is
    /// saved here.
    /// </summary>
    public void HeaderSettingsButtonClicked(int ind)
    {
        GUIObject holder = headerSettingsButtons[ind];
        headersVisible[holder.index] = !headersVisible[holder.index];
        if (headersVisible[holder.index])
        {
            headerSettingsButtons[ind].SetAlpha(1f);
        }
        else
        {
            headerSettingsButtons[ind].SetAlpha(0.3f);
        }
    }

    /// <summary>
    /// Flips one option chosen by the clicked object's name; these are the same names AssignObjects
    /// matches, and an unknown name does nothing. The change stays in memory until SaveSettings.
    /// </summary>
    public void DBSettingsButtonClicked(GUIObject button)
    {
        switch (button.name)
        {
            case "AddAnagrams":
                setting_addAnagramListbox = !setting_addAnagramListbox;
                if (setting_addAnagramListbox)
                {
                    dbSettingsAddAnagram.images[0].color = NO_BUTTON;
                    dbSettingsAddAnagram.texts[0].SetText("No");
                }
                else
                {
                    dbSettingsAddAnagram.images[0].color = YES_BUTTON;
                    dbSettingsAddAnagram.texts[0].SetText("Yes");
                }
                break;
            case "ListboxRank":
                setting_addRankListbox = !setting_addRankListbox;
                if (setting_addRankListbox)
                {
                    dbSettingsAddRank.images[0].color = NO_BUTTON;
                    dbSettingsAddRank.texts[0].SetText("No");
                }
                else
                {
                    dbSettingsAddRank.images[0].color = YES_BUTTON;
                    dbSettingsAddRank.texts[0].SetText("Yes");
                }
                break;
            case "QuizAnagrams":
                setting_quizAnagram = !setting_quizAnagram;
                if (setting_quizAnagram)
                {
                    dbSettingsQuizAnagram.images[0].color = NO_BUTTON;
                    dbSettingsQuizAnagram.texts[0].SetText("No");
                }
                else
                {
                    dbSettingsQuizAnagram.images[0].color = YES_BUTTON;
                    dbSettingsQuizAnagram.texts[0].SetText("Yes");
                }
                break;
            case "RemoveAnagrams":
                setting_removeAnagramListbox = !setting_removeAnagramListbox;
                if (setting_removeAnagramListbox)
                {
                    dbSettingsRemoveAnagram.images[0].color = NO_BUTTON;
                    dbSettingsRemoveAnagram.texts[0].SetText("No");
                }
                else
                {
                    dbSettingsRemoveAnagram.images[0].color = YES_BUTTON;
                    dbSettingsRemoveAnagram.texts[0].SetText("Yes");
                } 
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Drops the row selection and hides both the highlight and the edit button; SyncWordView and
    /// scrolling call it because the row under the highlight no longer holds the same word.
    /// </summary>
    public void HideWordHighlight()
    {
        wordViewHighlight.gameObject.SetActive(false);
        editWordButton.Active(false);
        rowSelected = -1;
    }
    /// <summary>
    /// Binds fields by matching each GUIObject's name against fixed strings; names not listed are
    /// ignored, and if two objects share a name the later one in objects wins. Several cases also
    /// pull out child rects or components whose slots later code depends on.
    /// </summary>
    public override void AssignObjects()
    {
        GUIObject holder;
        for (int i = 0; i < objects.Count; i++)
        {
            holder = objects[i];
            switch (holder.name)
            {
                case "CreateDB":
                    createDBParent = holder; createDBWarningText = createDBParent.texts[0]; break;
                case "UpperPanel":
                    upperPanel = holder; break;
                case "LowerPanel":
                    lowerPanel = holder; break;
                case "WordButton":
                    wordButton = holder; break;
                case "DefButton":
                    defButton = holder; break;
                case "TagButton":
                    tagButton = holder; break;
                case "OrderButton":
                    orderButton = holder; break;
                case "GenerateButton":
                    generateButton = holder; break;
                case "BackButton":
                    backButton = holder; break;
                case "NameInput":
                    // The input field lives on a child of the NameInput object.
                    nameInputObject = holder; nameInput = nameInputObject.GetComponentInChildren<TMP_InputField>(); break;
                case "DBList":
                    dbListParent = holder; break;
                case "CreateDBButton":
                    createDBButton = holder; break;
                case "DBList_Listbox":
                    dbListListboxButton = holder; break;
                case "DBList_LoadList":
                    dbListLoadListButton = holder; break;
                case "CrowsNestButton":
                    crowsNestButton = holder; break;
                case "ListView":
                    // rects[1] of the list view is the scroll content the bars are parented to and
                    // resized with.
                    dbListView = holder; dbScrollContent = dbListView.rects[1]; break;
                case "DBBar":
                    dbBarPrefab = holder; break;
                case "ViewDB":
                    viewDBParent = holder; break;
                case "WordColumn":
                    wordColumnPrefab = holder; break;
                case "Header":
                    headerPrefab = holder; break;
                case "ViewTitle":
                    viewTitle = holder; break;
                case "WordView":
                    // Besides binding, this starts the table's DragTile with this manager and
                    // takes rects[3] as the row highlight.
                    wordView = holder; wordViewPointerHandler = wordView.GetComponent<DragTile>(); wordViewPointerHandler.StartCall(this); wordViewHighlight = wordView.rects[3]; break;
                case "HeaderView":
                    headerView = holder; break;
                case "SearchView":
                    searchView = holder; break;
                case "AddFilter":
                    addFilter = holder; break;
                case "ViewBackButton":
                    viewBackButton = holder; break;
                case "ViewSettingsButton":
                    viewSettingsButton = holder; break;
                case "ViewQuizButton":
                    viewQuizButton = holder; break;
                case "ViewQuickQuizButton":
                    viewQuickQuizButton = holder; break;
                case "ResumeQuizButton":
                    viewResumeQuizButton = holder; break;
                case "ViewText":
                    viewText = holder; break;
                case "WordText":
                    wordText = holder; break;
                case "SearchSelection":
                    // rects[1] and rects[2] of the selection panel hold the command and operator
                    // button grids.
                    searchSelection = holder; searchCommandParent = searchSelection.rects[1]; searchOperatorParent = searchSelection.rects[2]; break;
                case "SearchButtonPrefab":
                    searchButtonPrefab = holder; break;
                case "PerformSearchButton":
                    performSearchButton = holder; break;
                case "EditWordButton":
                    editWordButton = holder; break;
                case "ListboxButton":
                    listboxButton = holder; break;
                case "ResetButton":
                    resetAppButton = holder; break;
                case "RestoreButton":
                    restoreAppButton = holder; break;
                case "ExitButton":
                    exitButton = holder; break;
                case "NavButtons":
                    navButtonParent = holder; navButtons = navButtonParent.buttons; break;
                case "DBSettings":
                    dbSettings = holder; break;
                case "DBSettingsBack":
                    dbSettingsBack = holder; break;
                case "DBSettingsReset":
                    dbSettingsReset = holder; break;
                case "DBSettingsSave":
                    dbSettingsSave = holder; break;
                case "HeaderVisibilitySettings":
                    headerVisibilitySettings = holder; break;
                case "HeaderButtonPrefab":
                    headerButtonPrefab = holder; break;
                case "AddAnagrams":
                    dbSettingsAddAnagram = holder; break;
                case "ListboxRank":
                    dbSettingsAddRank = holder; break;
                case "QuizAnagrams":
                    dbSettingsQuizAnagram = holder; break;
                case "RemoveAnagrams":
                    dbSettingsRemoveAnagram = holder; break;
                case "ModifyAllButton":
                    modifyAllButton = holder; break;
                case "RemoveAllButton":
                    removeAllButton = holder; break;
                case "SaveSearchButton":
                    saveSearchButton = holder; break;
                case "LoadSearchButton":
                    loadSearchButton = holder; break;
            }
        }
    }

    /// <summary>
    /// Returns the live fullWordList, not a copy, when the table screen is open and has words, and
    /// null otherwise, including an open table with no results.
    /// </summary>
    public List<Word> ActiveWordList()
    {
        if (viewDBParent.gameObject.activeSelf && fullWordList.Count > 0)
        {
            return fullWordList;
        }
        return null;
    }

    /// <summary>
    /// Resets to the database list: hides the quiz-answer column, rescans the wordbank for
    /// databases, rebuilds the bars and shows the table buttons. Each View method calls this first
    /// and then switches the screen to the table.
    /// </summary>
    public override void StartupCall()
    {
        base.StartupCall();
        headersVisible[(int)WordHeader.QuizAnswer] = false;
        ShowDBList();
        wordCrow.wordbank.ScanForDBS();
        SyncDBList();
        HideButtons(false);
    }

    /// <summary>
    /// b is true for quiz and external-list views: back, settings, quick quiz, listbox and load are
    /// hidden, and Resume is shown only if a quiz is set. ViewQuiz sets viewingQuiz before calling
    /// this, which is why Resume appears there and not in ViewList.
    /// </summary>
    public void HideButtons(bool b)
    {
        viewResumeQuizButton.Active(b && viewingQuiz != null);
        viewQuickQuizButton.Active(!b);
        viewBackButton.Active(!b);
        viewSettingsButton.Active(!b);
        listboxButton.Active(!b);
        loadSearchButton.Active(!b);
    }

    public void ShowDBList()
    {
        dbListParent.Active(true);
        createDBParent.Active(false);
        viewDBParent.Active(false);
    }

    public void ShowCreateDB()
    {
        dbListParent.Active(false);
        createDBParent.Active(true);
        viewDBParent.Active(false);
    }

    /// <summary>
    /// True only when a listbox is being viewed and its name equals box's name; boxes are compared
    /// by name, not by reference, and with no listbox open the answer is false.
    /// </summary>
    public bool ListboxAddRedundancy(Listbox box)
    {
        if (viewingBox == null)
        {
            return false;
        }
        if (viewingBox.name == box.name)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// From the list screen no words are passed; from the table the current results in fullWordList
    /// are passed along.
    /// </summary>
    public void ManageListboxes()
    {
        if (dbListParent.gameObject.activeSelf)
        {
            wordCrow.ManageListboxes();
        }
        else
        {
            wordCrow.ManageListboxes(fullWordList);
        }
    }

    /// <summary>
    /// Shows one bar per database, reusing pooled bars by position. A bar's listeners are bound
    /// once with its position, which stays valid because bar i shows databases[i] after each sync.
    /// </summary>
    public void SyncDBList()
    {
        databases = bank.GetDatabases();

        GameObject newObject;
        GUIObject newBar;
        for (int i = 0; i < databases.Count; i++)
        {
            if (i < dbBars.Count)
            {
                newBar = dbBars[i];
                newObject = newBar.gameObject;
            }
            else
            {
                newObject = Instantiate(dbBarPrefab.gameObject, dbScrollContent);
                newBar = newObject.GetComponent<GUIObject>();
                dbBars.Add(newBar);
                int holder = i;
                newBar.buttons[0].onClick.AddListener(delegate { DBBarClicked(holder, BAR_LOAD); });
                newBar.buttons[2].onClick.AddListener(delegate { DBBarClicked(holder, BAR_VIEW); });
                newBar.buttons[5].onClick.AddListener(delegate { DBBarClicked(holder, BAR_QUIZ); });
                newBar.buttons[6].onClick.AddListener(delegate { DBBarClicked(holder, BAR_QUICK); });
                newBar.buttons[4].onClick.AddListener(delegate { DBBarClicked(holder, BAR_INACTIVE); });
                // The stripe colour depends only on position, so it is set once when the bar is
                // created.
                if (i % 2 == 0)
                {
                    newBar.images[0].color = DBBAR_LIGHT;
                }
                else
                {
                    newBar.images[0].color = DBBAR_DARK;
                }
            }
            newObject.SetActive(true);
            newBar.rects[0].anchoredPosition = new Vector2(0f, -dbBarHeight * i);
            newBar.texts[0].text = databases[i].name;
            newBar.texts[1].text = databases[i].date;
            // Button slots: 0 loads and shows only for an unloaded database; 1, 2, 5 and 6 show
            // only once it is loaded; 3 and 4 show whether a loaded database is active or not, and
            // both hide while it is unloaded.
            newBar.buttons[0].gameObject.SetActive(!databases[i].loaded);
            newBar.buttons[1].gameObject.SetActive(databases[i].loaded);

            newBar.buttons[2].gameObject.SetActive(databases[i].loaded);
            newBar.buttons[5].gameObject.SetActive(databases[i].loaded);
            newBar.buttons[6].gameObject.SetActive(databases[i].loaded);

            if (databases[i].loaded)
            {
                newBar.buttons[3].gameObject.SetActive(databases[i].active);
                newBar.buttons[4].gameObject.SetActive(!databases[i].active);
            }
            else
            {
                newBar.buttons[3].gameObject.SetActive(false);
                newBar.buttons[4].gameObject.SetActive(false);
            }
        }

        // Content height follows the count, e.g. 5 bars of height 40 make it 200 tall so the
        // scroll view reaches the last bar.
        Vector2 tempVec = dbScrollContent.sizeDelta;
        tempVec.y = dbBarHeight * databases.Count;
        dbScrollContent.sizeDelta = tempVec;

        // Bars beyond the current count are hidden, not destroyed, so a later sync can reuse them.
        for (int i = databases.Count; i < dbBars.Count; i++)
        {
            dbBars[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// BAR_LOAD only loads; every other code first makes the database active through wordCrow, then
    /// views it, quizzes it, or, for BAR_INACTIVE, stops there. ind goes to wordCrow unchanged and
    /// indexes databases in ViewDB, so both have to list databases in the same order.
    /// </summary>
    public void DBBarClicked(int ind, int code)
    {
        switch (code)
        {
            case BAR_LOAD:
                wordCrow.LoadDB(ind);
                break;
            case BAR_VIEW:
                wordCrow.SetActiveDB(ind);
                ViewDB(ind);
                break;
            case BAR_INACTIVE:
                wordCrow.SetActiveDB(ind);
                break;
            case BAR_QUICK:
                wordCrow.SetActiveDB(ind);
                wordCrow.QuickQuiz();
                break;
            case BAR_QUIZ:
                wordCrow.SetActiveDB(ind);
                wordCrow.OpenApp(WordCrow.QUIZ_SETTINGS, false, true);
                break;
        }
    }

    /// <summary>
    /// Scrolls the table vertically or pages it, by the clicked button's name. posHolder.y is the
    /// content offset, clamped to 0..maxHeight, the content height minus the viewport height.
    /// UP1/DOWN1 move one viewport, 2 a tenth and 3 a quarter of the content: with 10000 of content
    /// and an 800 viewport, DOWN2 from 0 moves to 1000 and UP3 from 1000 clamps to 0.
    /// </summary>
    public void NavButtonClicked(int ind)
    {
        bool shouldHide = true;
        Vector2 posHolder = wordView.rects[1].anchoredPosition;
        Vector2 spaceSizeHolder = wordView.rects[0].rect.size;
        Vector2 toScrollSize = wordView.rects[1].sizeDelta;
        float maxHeight = toScrollSize.y - spaceSizeHolder.y;
        float preHeight = posHolder.y;
        switch (navButtons[ind].name)
        {
            case "UP1":
                posHolder.y = Mathf.Clamp(posHolder.y - spaceSizeHolder.y, 0f, maxHeight);
                break;
            case "UP2":
                posHolder.y = Mathf.Clamp(posHolder.y - toScrollSize.y / 10f, 0f, maxHeight);
                break;
            case "UP3":
                posHolder.y = Mathf.Clamp(posHolder.y - toScrollSize.y / 4f, 0f, maxHeight);
                break;
            case "DOWN1":
                posHolder.y = Mathf.Clamp(posHolder.y + spaceSizeHolder.y, 0f, maxHeight);
                break;
            case "DOWN2":
                posHolder.y = Mathf.Clamp(posHolder.y + toScrollSize.y / 10f, 0f, maxHeight);
                break;
            case "DOWN3":
                posHolder.y = Mathf.Clamp(posHolder.y + toScrollSize.y / 4f, 0f, maxHeight);
                break;
            // LEFT only moves back while not on the first page; RIGHT moves on without a limit
            // here because SyncWordView clamps the start to the last full page.
            case "LEFT":
                if (viewIndStart > 0)
                {
                    viewIndStart -= viewAmount;
                    viewIndEnd = viewIndStart + viewAmount;
                }
                shouldHide = false;
                SyncWordView();
                break;
            case "RIGHT":
                viewIndStart += viewAmount;
                viewIndEnd = viewIndStart + viewAmount;
                shouldHide = false;
                SyncWordView();
                break;
        }
        // Paging already hid the highlight inside SyncWordView; a scroll that hit the clamp and
        // did not move keeps the selection.
        if (shouldHide && posHolder.y != preHeight)
        {
            wordView.rects[1].anchoredPosition = posHolder;
            HideWordHighlight();
        }
    }

    /// <summary>
    /// Opens the selected word for editing when the selection maps to a real word; the second
    /// argument is true unless a quiz is being viewed.
    /// </summary>
    public void EditWord()
    {
        int holder = CanEditWord();
        if (holder >= 0)
        {
            wordCrow.DisplayWord(fullWordList[holder], viewingQuiz == null);
        }
    }

    /// <summary>
    /// Turns the selected page row into an index in fullWordList, or -1. Ascending, it is
    /// viewIndStart + row; descending, SyncWordView shows the list from its end, so it is count - 1
    /// - (viewIndStart + row). With 2500 words, page start 1000 and row 3 that gives 1003 or 1496.
    /// Rows past the last word, as on a short final page, fall outside 0..count-1 and give -1.
    /// </summary>
    public int CanEditWord()
    {
        if(rowSelected >= 0)
        {
            int count = fullWordList.Count;
            int holder;
            // The same condition SyncWordView uses to read the list backwards.
            if(headerSelected >= 0 && !ascending)
            {
                holder = count - 1 - rowSelected - viewIndStart;
                if (holder >= 0 && holder < count)
                {
                    return holder;
                }
            }
            else
            {
                holder = rowSelected + viewIndStart;
                if (holder >= 0 && holder < count)
                {
                    return holder;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Reuses the most recently pooled box if there is one, otherwise instantiates a new one,
    /// starts it with this manager and gives it the add button's scale; either way the box is
    /// cleaned up and the row of boxes is laid out again.
    /// </summary>
    public void AddSearchFilter()
    {
        GameObject newFilter;
        SearchFilterBox filter;
        int num = filterBoxPool.Count;
        if (num > 0)
        {
            filter = filterBoxPool[num - 1];
            filterBoxPool.RemoveAt(num - 1);
            newFilter = filter.gameObject;
            filterBoxes.Add(filter);
        }
        else
        {
            newFilter = Instantiate(searchFilterPrefab, searchView.rects[1]);
            filter = newFilter.GetComponent<SearchFilterBox>();
            filter.StartCall(this);
            filter.mainRect.localScale = addFilter.rects[0].localScale;
            filterBoxes.Add(filter);
        }
        newFilter.SetActive(true);

        filter.Cleanup();
        SyncSearchFilterBoxes();
    }

    /// <summary>
    /// Removes by box.index, which matches the box's position because SyncSearchFilterBoxes
    /// renumbers boxes after every change; the box is hidden and pooled for AddSearchFilter.
    /// </summary>
    public void DeleteSearchFilter(SearchFilterBox box)
    {
        filterBoxes.RemoveAt(box.index);
        filterBoxPool.Add(box);
        box.gameObject.SetActive(false);
        SyncSearchFilterBoxes();
    }

    /// <summary>
    /// Lays boxes left to right, puts the add button after the last one, then widens the content to
    /// hold them all plus the button. With width 200, scale 0.5 and three boxes, boxes sit at 0,
    /// 100 and 200, the button at 300, and the content is 400 wide.
    /// </summary>
    public void SyncSearchFilterBoxes()
    {
        int num;
        for (num = 0; num < filterBoxes.Count; num++)
        {
            filterBoxes[num].mainRect.anchoredPosition = new Vector2(filterBoxWidth * num * filterBoxes[num].mainRect.localScale.x, 0f);
            // Renumbering here keeps each box's index equal to its list position.
            filterBoxes[num].index = num;
        }
        // num equals filterBoxes.Count after the loop, so this is the slot right after the last
        // box.
        addFilter.rects[0].anchoredPosition = new Vector2(filterBoxWidth * num * addFilter.rects[0].localScale.x, 0f);

        Vector2 size = searchView.rects[1].sizeDelta;
        size.x = (1 + filterBoxes.Count) * addFilter.rects[0].localScale.x * filterBoxWidth;
        searchView.rects[1].sizeDelta = size;
    }

    /// <summary>
    /// Opens the selection panel on its command grid for box. The command buttons are created on
    /// first use only, each reporting its position; later calls just reset their colours. The
    /// button at the box's current command value is then highlighted, which relies on button i
    /// matching command value i.
    /// </summary>
    public void SelectSearchCommand(SearchFilterBox box)
    {
        activeFilterBox = box;
        searchSelection.Active(true);
        searchCommandParent.gameObject.SetActive(true);
        searchOperatorParent.gameObject.SetActive(false);
        searchSelection.texts[0].SetText("Search Command Selection");

        if (searchButtonsCommand.Count <= 0)
        {
            {
                Vector2 pos;
                GUIObject newButton;
                GameObject newObject;
                for (int i = 0; i < SEARCH_FILTER_COMMANDS.Length; i++)
                {
                    newObject = Instantiate(searchButtonPrefab.gameObject, searchCommandParent);
                    newButton = newObject.GetComponent<GUIObject>();
                    int holder = i;
                    // holder gives each listener its own position; the click goes to the int
                    // overload below.
                    newButton.buttons[0].onClick.AddListener(delegate { SelectSearchCommand(holder); });
                    searchButtonsCommand.Add(newButton);
                    pos = new Vector2(searchButtonSize.x * (i % searchButtonCols), -searchButtonSize.y * (i / searchButtonCols));
                    newButton.rects[0].anchoredPosition = pos;

                    newButton.texts[0].SetText(SEARCH_FILTER_COMMANDS[i]);
                    newButton.images[0].color = SEARCH_IDLE;
                    newButton.index = i;
                    newObject.SetActive(true);
                }
            }
        }
        else
        {
            for(int i = 0; i < searchButtonsCommand.Count; i++)
            {
                searchButtonsCommand[i].images[0].color = SEARCH_IDLE;
            }
        }
        searchButtonsCommand[(int)box.filter.command].images[0].color = SEARCH_SELECTED;
    }

    /// <summary>
    /// Applies the chosen position as the active box's command and closes the panel.
    /// </summary>
    public void SelectSearchCommand(int ind)
    {
        activeFilterBox.SetCommand(ind);
        searchSelection.Active(false);
    }

    /// <summary>
    /// Same as the command variant but for the operator grid, built on first use from
    /// SEARCH_FILTER_OPERATORS and highlighting the box's current opcode.
    /// </summary>
    public void SelectSearchOperator(SearchFilterBox box)
    {
        activeFilterBox = box;
        searchSelection.Active(true);
        searchCommandParent.gameObject.SetActive(false);
        searchOperatorParent.gameObject.SetActive(true);
        searchSelection.texts[0].SetText("Search Operator Selection");

        if (searchButtonsOperator.Count <= 0)
        {
            {
                Vector2 pos;
                GUIObject newButton;
                GameObject newObject;
                for (int i = 0; i < SEARCH_FILTER_OPERATORS.Length; i++)
                {
                    newObject = Instantiate(searchButtonPrefab.gameObject, searchOperatorParent);
                    newButton = newObject.GetComponent<GUIObject>();
                    int holder = i;
                    newButton.buttons[0].onClick.AddListener(delegate { SelectSearchOperator(holder); });
                    searchButtonsOperator.Add(newButton);
                    pos = new Vector2(searchButtonSize.x * (i % searchButtonCols), -searchButtonSize.y * (i / searchButtonCols));
                    newButton.rects[0].anchoredPosition = pos;

                    newButton.texts[0].SetText(SEARCH_FILTER_OPERATORS[i]);
                    newButton.images[0].color = SEARCH_IDLE;
                    newButton.index = i;
                    newObject.SetActive(true);
                }
            }
        }
        else
        {
            for(int i = 0; i < searchButtonsOperator.Count; i++)
            {
                searchButtonsOperator[i].images[0].color = SEARCH_IDLE;
            }
        }
        searchButtonsOperator[(int)box.filter.opcode].images[0].color = SEARCH_SELECTED;
    }

    /// <summary>
    /// Applies the chosen position as the active box's operator and closes the panel.
    /// </summary>
    public void SelectSearchOperator(int ind)
    {
        activeFilterBox.SetOperator(ind);
        searchSelection.Active(false);
    }

    /// <summary>
    /// Checks every box, groups their filters, and starts the search only when each Check passed; a
    /// failing box does not stop the others being checked. A filter whose and flag is false starts
    /// a new group, and one whose flag is true joins the current group, or starts one if none
    /// exists yet: flags false, true, false, true give groups [1,2] and [3,4].
    /// </summary>
    public void CheckSearchFilters()
    {
        filters.Clear();
        filterGroups.Clear();
        int i;
        bool okay = true;
        SearchFilter f;
        SearchFilterGroup g = null;
        for (i = 0; i < filterBoxes.Count; i++)
        {
            if (!filterBoxes[i].Check())
            {
                okay = false;
            }
            f = filterBoxes[i].filter;
            filters.Add(f);
            if (!f.and)
            {
                g = new SearchFilterGroup();
                g.filters.Add(f);
                filterGroups.Add(g);
            }
            else
            {
                if (g == null)
                {
                    g = new SearchFilterGroup();
                    filterGroups.Add(g);
                }
                g.filters.Add(f);
            }
        }
        if (okay)
        {
            StartCoroutine(PerformSearchCRT());
        }
    }

    /// <summary>
    /// Runs the filter groups against the current source, not against the previous results, so each
    /// search starts from the whole database, listbox, quiz or list. The results replace
    /// fullWordList unsorted, so both sort markers are cleared before drawing; the page start is
    /// kept and clamped by SyncWordView.
    /// </summary>
    public IEnumerator PerformSearchCRT()
    {
        UpdateProgressDialog("Searching...", 0f, "Performing Search..");
        fullWordList.Clear();
        if (viewingDB != null)
        {
            yield return wordCrow.FindWordsCRT(viewingDB, fullWordList, filterGroups);
        }
        else if (viewingBox != null)
        {
            yield return wordCrow.FindWordsCRT(viewingBox.words, fullWordList, filterGroups);
        }
        else if (viewingQuiz != null)
        {
            yield return wordCrow.FindWordsCRT(viewingQuiz.answeredWords, fullWordList, filterGroups);
        }
        else if (viewingList != null)
        {
            yield return wordCrow.FindWordsCRT(viewingList, fullWordList, filterGroups);
        }

        RemoveDBProgress();
        
        lastSortUsed = -1;
        headerSelected = -1;
        SyncWordView();
    }

    /// <summary>
    /// ind indexes databases as of the last SyncDBList.
    /// </summary>
    public void ViewDB(int ind)
    {
        ViewDB(databases[ind]);
    }

    /// <summary>
    /// Opens the table on a database. StartupCall comes first because it resets the screen and
    /// button state that the rest of this method then overrides.
    /// </summary>
    public void ViewDB(WordDB db)
    {
        StartupCall();
        dbListParent.Active(false);
        createDBParent.Active(false);
        viewDBParent.Active(true);
        viewingDB = db;
        viewingBox = null;
        viewingQuiz = null;
        viewingList = null;
        viewTitle.texts[0].SetText("Database - " + viewingDB.name);
        searchDBString = "Searching Database " + viewingDB.name + "...";
        upperPanel.images[0].color = UPPER_PANEL_DB;
        lowerPanel.images[0].color = UPPER_PANEL_DB;
        StartCoroutine(UpdateWordListCRT());
        headersVisible[(int)WordHeader.QuizAnswer] = false;
        HideButtons(false);
    }

    /// <summary>
    /// Same as ViewDB but for a listbox, with its own title and colour; UpdateWordListCRT copies
    /// the box's words into fullWordList.
    /// </summary>
    public void ViewBox(Listbox box)
    {
        StartupCall();
        dbListParent.Active(false);
        createDBParent.Active(false);
        viewDBParent.Active(true);
        viewingDB = null;
        viewingBox = box;
        viewingQuiz = null;
        viewingList = null;
        viewTitle.texts[0].SetText("Listbox - " + viewingBox.name);
        searchDBString = "Searching Listbox " + viewingBox.name + "...";
        upperPanel.images[0].color = UPPER_PANEL_BOX;
        lowerPanel.images[0].color = UPPER_PANEL_BOX;
        StartCoroutine(UpdateWordListCRT());
        headersVisible[(int)WordHeader.QuizAnswer] = false;
        HideButtons(false);
    }

    /// <summary>
    /// Opens the table on the current quiz's answered words, with the quiz-answer column shown and
    /// the quiz-mode buttons.
    /// </summary>
    public void ViewQuiz(Quiz quiz)
    {
        StartupCall();
        dbListParent.Active(false);
        createDBParent.Active(false);
        viewDBParent.Active(true);
        viewTitle.texts[0].SetText("Current Quiz");
        searchDBString = "Searching Quiz Words";
        viewingDB = null;
        viewingBox = null;
        viewingQuiz = quiz;
        viewingList = null;
        upperPanel.images[0].color = UPPER_PANEL_QUIZ;
        lowerPanel.images[0].color = UPPER_PANEL_QUIZ;
        // Set before StartCoroutine: the quiz path of UpdateWordListCRT has no yield, so Unity
        // runs it to its end, drawing included, inside StartCoroutine, and an assignment after
        // that call would miss the draw.
        headersVisible[(int)WordHeader.QuizAnswer] = true;
        StartCoroutine(UpdateWordListCRT());
        HideButtons(true);
    }

    /// <summary>
    /// Opens the table on an external list. Passing a list makes it the stored one; calling with no
    /// argument, as LoadSearchCRT does after filling viewingList, shows the stored list again.
    /// </summary>
    public void ViewList(List<Word> list = null)
    {
        if(list != null)
        {
            viewingList = list;
        }
        if(viewingList.Count <= 0)
        {
            viewingList = list;
        }
        StartupCall();
        dbListParent.Active(false);
        createDBParent.Active(false);
        viewDBParent.Active(true);
        viewTitle.texts[0].SetText("External List");
        searchDBString = "Searching List Words";
        viewingDB = null;
        viewingBox = null;
        viewingQuiz = null;
        upperPanel.images[0].color = UPPER_PANEL_LIST;
        lowerPanel.images[0].color = UPPER_PANEL_LIST;
        headersVisible[(int)WordHeader.QuizAnswer] = false;
        StartCoroutine(UpdateWordListCRT());
        HideButtons(true);
    }

    /// <summary>
    /// Fills fullWordList from the one source set, resets the page to the first, and clears
    /// lastSortUsed but not headerSelected, so SyncWordView sorts the new words by the column
    /// already chosen. Listbox, quiz and list words are copied into fullWordList, so sorting there
    /// leaves the source in its order.
    /// </summary>
    public IEnumerator UpdateWordListCRT()
    {
        wordCrow.UpdateProgressDialog("Searching", 0f, searchDBString);
        if (viewingDB != null)
        {
            // Only the database path yields; the others finish within the same frame.
            yield return wordCrow.FindWordsCRT(viewingDB, fullWordList);
        }
        else if (viewingBox != null)
        {
            fullWordList.Clear();
            fullWordList.AddRange(viewingBox.words);
        }
        else if (viewingQuiz != null)
        {
            fullWordList.Clear();
            fullWordList.AddRange(viewingQuiz.answeredWords);
        }
        else if (viewingList != null)
        {
            fullWordList.Clear();
            fullWordList.AddRange(viewingList);
        }
        RemoveDBProgress();
        lastSortUsed = -1;
        viewIndStart = 0;
        viewIndEnd = viewAmount + viewIndStart;
        if (viewIndEnd > fullWordList.Count)
        {
            viewIndEnd = fullWordList.Count;
        }
        SyncWordView();
    }

    /// <summary>
    /// Picks the sort column; the Number column is ignored, as it only shows positions and has no
    /// comparer. Clicking the selected header flips direction, while another header is selected
    /// ascending; the sort itself happens in SyncWordView.
    /// </summary>
    public void HeaderClicked(int ind)
    {
        if(ind == (int)WordHeader.Number)
        {
            return;
        }
        if (headerSelected == ind)
        {
            ascending = !ascending;
        }
        else
        {
            headerSelected = ind;
            ascending = true;
        }
        SyncWordView();
    }

    /// <summary>
    /// Sorts if needed, clamps the page, then for each visible header builds one newline-joined
    /// string for the page and sizes its column and header, laying visible columns out left to
    /// right. Columns shorter than the tallest are stretched, and the row height, content sizes and
    /// counters are updated from the result.
    /// </summary>
    public void SyncWordView()
    {
        int i;
        string s;
        float width = 0;
        float newWidth;
        float height;
        float maxHeight = 0;

        bool ascend = true;
        bool whiteText = true;
        int wordCount = fullWordList.Count;
        if (headerSelected > -1)
        {
            // Sorts only when the column changed; a change of direction alone is handled by
            // reading the list backwards.
            if (lastSortUsed != headerSelected)
            {
                switch ((WordHeader)headerSelected)
                {
                    case WordHeader.Alpha:
                        fullWordList.Sort(sortAlphagram);
                        break;
                    case WordHeader.BHook:
                        fullWordList.Sort(sortBackHook);
                        break;
                    case WordHeader.BInner:
                        fullWordList.Sort(sortBackInner);
                        break;
                    case WordHeader.Def:
                        fullWordList.Sort(sortDefinition);
                        break;
                    case WordHeader.FHook:
                        fullWordList.Sort(sortFrontHook);
                        break;
                    case WordHeader.FInner:
                        fullWordList.Sort(sortFrontInner);
                        break;
                    case WordHeader.Last:
                        fullWordList.Sort(sortLastSeen);
                        break;
                    case WordHeader.Rank:
                        fullWordList.Sort(sortRank);
                        break;
                    case WordHeader.Right:
                        fullWordList.Sort(sortCorrect);
                        break;
                    case WordHeader.Score:
                        fullWordList.Sort(sortScore);
                        break;
                    case WordHeader.Seen:
                        fullWordList.Sort(sortQuizzed);
                        break;
                    case WordHeader.Tags:
                        fullWordList.Sort(sortTag);
                        break;
                    case WordHeader.Word:
                        fullWordList.Sort(sortWord);
                        break;
                    case WordHeader.Wrong:
                        fullWordList.Sort(sortWrong);
                        break;
                    case WordHeader.Order:
                        fullWordList.Sort(sortOrder);
                        break;
                    case WordHeader.QuizAnswer:
                        fullWordList.Sort(sortQuiz);
                        break;
                }
                lastSortUsed = headerSelected;
            }
            if (!ascending)
            {
                ascend = false;
            }
        }
        HideWordHighlight();

        // Clamps the page start to 0..count-viewAmount. Paging right from 1000 over 2500 words
        // gives 2000, which exceeds 1500, so the last page is 1500-2499; over 600 words the start
        // falls back to 0.
        if (viewIndStart <= 0)
        {
            viewIndStart = 0;
        }
        else if (viewIndStart > wordCount - viewAmount)
        {
            viewIndStart = wordCount - viewAmount;
            if(viewIndStart <= 0)
            {
                viewIndStart = 0;
            }
        }

        // The end is exclusive and capped by the count: start 0 over 600 words ends at 600.
        viewIndEnd = viewAmount + viewIndStart;
        if (viewIndEnd > wordCount)
        {
            viewIndEnd = wordCount;
        }

        for (int j = 0; j < headersVisible.Length; j++)
        {
            if (headersVisible[j])
            {
                // Visible columns sit at the running width, so hidden ones leave no gap.
                wordColumns[j].Active(true);
                wordColumns[j].rects[0].anchoredPosition = new Vector2(width, 0);
                wordColumns[j].rects[0].localScale = Vector3.one;
                headers[j].Active(true);
                headers[j].rects[0].anchoredPosition = new Vector2(width, 0);

                if (headerSelected == j)
                {
                    headers[j].rects[1].gameObject.SetActive(true);
                    if (ascending)
                    {
                        headers[j].rects[1].localRotation = Quaternion.Euler(0f, 0f, ASCEND_ANGLE);
                    }
                    else
                    {
                        headers[j].rects[1].localRotation = Quaternion.Euler(0f, 0f, DESCEND_ANGLE);
                    }
                }
                else
                {
                    headers[j].rects[1].gameObject.SetActive(false);
                }

                // Shades alternate over visible columns only, so the stripes stay regular when
                // columns are hidden.
                if (whiteText)
                {
                    wordColumns[j].images[0].color = DBBAR_LIGHT;
                    headers[j].images[0].color = DBBAR_LIGHT;
                    whiteText = false;
                }
                else
                {
                    wordColumns[j].images[0].color = DBBAR_DARK;
                    headers[j].images[0].color = DBBAR_DARK;
                    whiteText = true;
                }

                // Each case emits one line per page row; descending, position i reads
                // fullWordList[count - 1 - i].
                s = "";
                switch ((WordHeader)j)
                {
                    // The number column counts display positions from viewIndStart + 1 and is the
                    // same in both directions.
                    case WordHeader.Number:
                        for (i = viewIndStart; i < viewIndEnd; i++)
                        {
                            s += (i + 1).ToString();
                            s += '\n';
                        }
                        break;
                    case WordHeader.Alpha:
                        if (ascend)
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                s += fullWordList[i].alphagram; s += '\n';
                            }
                        }
                        else
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                s += fullWordList[wordCount - 1 - i].alphagram; s += '\n';
                            }
                        }
                        break;
                    case WordHeader.Word:
                        if (ascend)
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                s += fullWordList[i].word; s += '\n';
                            }
                        }
                        else
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                s += fullWordList[wordCount - 1 - i].word; s += '\n';
                            }
                        }
                        break;
                    case WordHeader.Right:
                        if (ascend)
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                s += (fullWordList[i].correct).ToString(); s += '\n';
                            }
                        }
                        else
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                s += (fullWordList[wordCount - 1 - i].correct).ToString(); s += '\n';
                            }
                        }
                        break;
                    case WordHeader.Wrong:
                        if (ascend)
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                s += (fullWordList[i].wrong).ToString(); s += '\n';
                            }
                        }
                        else
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                s += (fullWordList[wordCount - 1 - i].wrong).ToString(); s += '\n';
                            }
                        }
                        break;
                    case WordHeader.Order:
                        if (ascend)
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                s += (fullWordList[i].order).ToString(); s += '\n';
                            }
                        }
                        else
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                s += (fullWordList[wordCount - 1 - i].order).ToString(); s += '\n';
                            }
                        }
                        break;
                    case WordHeader.Rank:
                        if (ascend)
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                s += (fullWordList[i].rank).ToString(); s += '\n';
                            }
                        }
                        else
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                s += (fullWordList[wordCount - 1 - i].rank).ToString(); s += '\n';
                            }
                        }
                        break;
                    case WordHeader.Score:
                        if (ascend)
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                s += (fullWordList[i].score).ToString(); s += '\n';
                            }
                        }
                        else
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                s += (fullWordList[wordCount - 1 - i].score).ToString(); s += '\n';
                            }
                        }
                        break;
                    case WordHeader.Seen:
                        if (ascend)
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                s += (fullWordList[i].quizzed).ToString(); s += '\n';
                            }
                        }
                        else
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                s += (fullWordList[wordCount - 1 - i].quizzed).ToString(); s += '\n';
                            }
                        }
                        break;
                    case WordHeader.Last:
                        if (ascend)
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {

                                s += (fullWordList[i].last).ToString(); s += '\n';
                            }
                        }
                        else
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                s += (fullWordList[wordCount - 1 - i].last).ToString(); s += '\n';
                            }
                        }
                        break;
                    // The boolean columns show '-' (or 'O' for the quiz answer) when set and a
                    // space otherwise.
                    case WordHeader.BInner:
                        if (ascend)
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                if (fullWordList[i].removeBack)
                                {
                                    s += "-";
                                }
                                else
                                {
                                    s += " ";
                                } s += '\n';
                            }
                        }
                        else
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                if (fullWordList[wordCount - 1 - i].removeBack)
                                {
                                    s += "-";
                                }
                                else
                                {
                                    s += " ";
                                } s += '\n';
                            }
                        }
                        break;
                    case WordHeader.FInner:
                        if (ascend)
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                if (fullWordList[i].removeFront)
                                {
                                    s += "-";
                                }
                                else
                                {
                                    s += " ";
                                } s += '\n';
                            }
                        }
                        else
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                if (fullWordList[wordCount - 1 - i].removeFront)
                                {
                                    s += "-";
                                }
                                else
                                {
                                    s += " ";
                                } s += '\n';
                            }
                        }
                        break;
                    // Empty hook, tag and definition text is written as a single space before the
                    // row's newline.
                    case WordHeader.FHook:
                        if (ascend)
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                if (fullWordList[i].front.Length > 0)
                                {
                                    s += fullWordList[i].front;
                                }
                                else
                                {
                                    s += " ";
                                } s += '\n';
                            }
                        }
                        else
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                if (fullWordList[wordCount - 1 - i].front.Length > 0)
                                {
                                    s += fullWordList[wordCount - 1 - i].front;
                                }
                                else
                                {
                                    s += " ";
                                } s += '\n';
                            }
                        }
                        break;
                    case WordHeader.BHook:
                        if (ascend)
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                if (fullWordList[i].back.Length > 0)
                                {
                                    s += fullWordList[i].back;
                                }
                                else
                                {
                                    s += " ";
                                } s += '\n';
                            }

                        }
                        else
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                if (fullWordList[wordCount - 1 - i].back.Length > 0)
                                {
                                    s += fullWordList[wordCount - 1 - i].back;
                                }
                                else
                                {
                                    s += " ";
                                } s += '\n';
                            }

                        }
                        break;
                    case WordHeader.QuizAnswer:
                        if (ascend)
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                if (fullWordList[i].quizAnswer)
                                {
                                    s += "O";
                                }
                                else
                                {
                                    s += " ";
                                } s += '\n';
                            }
                        }
                        else
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                if (fullWordList[wordCount - 1 - i].quizAnswer)
                                {
                                    s += "O";
                                }
                                else
                                {
                                    s += " ";
                                } s += '\n';
                            }
                        }
                        break;
                    case WordHeader.Tags:
                        if (ascend)
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                if (fullWordList[i].tags.Length > 0)
                                {
                                    s += fullWordList[i].tags;
                                }
                                else
                                {
                                    s += " ";
                                } s += '\n';
                            }
                        }
                        else
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                if (fullWordList[wordCount - 1 - i].tags.Length > 0)
                                {
                                    s += fullWordList[wordCount - 1 - i].tags;
                                }
                                else
                                {
                                    s += " ";
                                } s += '\n';
                            }
                        }
                        break;
                    case WordHeader.Def:
                        if (ascend)
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                if (fullWordList[i].definition.Length > 0)
                                {
                                    s += fullWordList[i].definition;
                                }
                                else
                                {
                                    s += " ";
                                } s += '\n';
                            }
                        }
                        else
                        {
                            for (i = viewIndStart; i < viewIndEnd; i++)
                            {
                                if (fullWordList[wordCount - 1 - i].definition.Length > 0)
                                {
                                    s += fullWordList[wordCount - 1 - i].definition;
                                }
                                else
                                {
                                    s += " ";
                                } s += '\n';
                            }
                        }
                        break;
                }
                // The mesh is updated so the preferred size reflects this page's text before it is
                // measured.
                wordColumns[j].texts[0].SetText(s);
                wordColumns[j].texts[0].ForceMeshUpdate();
                // The width is the text width plus padding, but never less than the header's own
                // minimum.
                newWidth = wordColumns[j].texts[0].preferredWidth + wordColumnPadding;
                if(newWidth < headersMinWidth[j])
                {
                    newWidth = headersMinWidth[j];
                }
                height = wordColumns[j].texts[0].preferredHeight;
                wordColumns[j].rects[0].sizeDelta = new Vector2(newWidth, height);
                
                headers[j].rects[0].sizeDelta = new Vector2(newWidth, wordColumnHeaderHeight);
                width += newWidth;
                if (height > maxHeight)
                {
                    maxHeight = height;
                }
            }
            else
            {
                wordColumns[j].Active(false);
                headers[j].Active(false);
            }
        }

        // A second pass stretches every shorter visible column vertically to the tallest: a
        // 900-high column beside a 1000-high one gets a y scale of about 1.11, so rows stay level
        // across columns.
        for (int j = 0; j < headersVisible.Length; j++)
        {
            if (headersVisible[j])
            {
                height = wordColumns[j].rects[0].sizeDelta.y;
                if(height < maxHeight)
                {
                    wordColumns[j].rects[0].localScale = new Vector3(1f, maxHeight / height, 1f);
                }
            }
        }

        // Average height per row on this page: 1000 rows in 20000 units gives 20, which TileDown
        // uses to find the clicked row.
        wordRowHeight = (maxHeight / (viewIndEnd - viewIndStart));
        wordView.rects[1].sizeDelta = new Vector2(width, maxHeight);
        headerView.rects[1].sizeDelta = new Vector2(width, wordColumnHeaderHeight);
        // Shown 1-based and inclusive: start 1000, end 2000 reads "Viewing: 1001 - 2000".
        viewText.texts[0].SetText("Viewing: " + (viewIndStart + 1).ToString() + " - " + viewIndEnd.ToString());
        wordText.texts[0].SetText("Words: " + fullWordList.Count.ToString());
    }

    public void LoadFile(int filetype)
    {
        StartCoroutine(LoadFileCRT(filetype));
    }

    /// <summary>
    /// Waits on a single-file load dialog and, if a file was picked, stores its path for the
    /// matching file type and shows it on that button. FILE_WORDS and any unmatched code fill
    /// wordPath; cancelling leaves all paths as they were.
    /// </summary>
    public IEnumerator LoadFileCRT(int filetype)
    {
        yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.Files, false, null, null, "Load", "Select");
        if (FileBrowser.Success)
        {
            string holder = FileBrowser.Result[0];
            GUIObject b = wordButton;
            if (filetype == FILE_DEF)
            {
                b = defButton;
                defPath = holder;
            }
            else if (filetype == FILE_TAG)
            {
                b = tagButton;
                tagPath = holder;
            }
            else if (filetype == FILE_ORDER)
            {
                b = orderButton;
                orderPath = holder;
            }
            else
            {
                wordPath = holder;
            }
            b.texts[0].text = holder;
        }
    }

    public void SaveSearch()
    {
        StartCoroutine(SaveSearchCRT());
    }

    public void LoadSearch()
    {
        StartCoroutine(LoadSearchCRT());
    }

    /// <summary>
    /// Writes the current results to a chosen file: the marker line "#-WordCrowList", a string with
    /// '1' or '0' per header, then one line per word from Word.SaveString with the same visibility
    /// flags and its position. Words are written in fullWordList order, which is the ascending
    /// order even when the table shows it reversed.
    /// </summary>
    public IEnumerator SaveSearchCRT()
    {
        yield return FileBrowser.WaitForSaveDialog(FileBrowser.PickMode.Files, false, null, null, "Save", "Save");
        if (FileBrowser.Success)
        {
            string filepath = FileBrowser.Result[0];
            List<string> strings = new List<string>();
            strings.Add("#-WordCrowList");
            string visibilitySave = "";
            for(int i = 0; i < NUM_HEADERS; i++)
            {
                if (headersVisible[i])
                {
                    visibilitySave += "1";
                }
                else
                {
                    visibilitySave += "0";
                }
            }
            strings.Add(visibilitySave);
            // Yields at i = 0, 5000, 10000 and so on, so long lists are built over several frames.
            int step = 5_000;
            for(int i = 0; i < fullWordList.Count; i++)
            {
                strings.Add(fullWordList[i].SaveString(headersVisible, i));
                if(i % step == 0)
                {
                    yield return null;
                }
            }
            yield return wordCrow.wordbank.ListToFile(strings, filepath);
        }
        yield return null;
    }

    /// <summary>
    /// Reads a file in the format SaveSearchCRT writes. It needs at least two lines and the marker
    /// line first; otherwise nothing changes apart from the first line being logged.
    /// </summary>
    public IEnumerator LoadSearchCRT()
    {
        yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.Files, false, null, null, "Load", "Select");

        if (FileBrowser.Success)
        {
            string filepath = FileBrowser.Result[0];
            List<string> strings = new List<string>();
            yield return wordCrow.wordbank.FileToList(strings, filepath);
            if (strings != null)
            {
                int lineCount = strings.Count;
                if (lineCount > 1)
                {
                    Debug.Log(strings[0]);
                    if (strings[0] == "#-WordCrowList")
                    {
                        // Each character sets one header's visibility: '1' shows it and any other
                        // character hides it; characters beyond NUM_HEADERS are skipped, and
                        // headers past a short string keep their flags.
                        string visibilitySave = strings[1];
                        for (int j = 0; j < visibilitySave.Length; j++)
                        {
                            if(j < NUM_HEADERS)
                            {
                                if (visibilitySave[j] == '1')
                                {
                                    headersVisible[j] = true;
                                }
                                else
                                {
                                    headersVisible[j] = false;
                                }
                            }
                        }

                        // The stored list object is reused and cleared, then refilled with one
                        // Word per remaining line, parsed with the just-loaded visibility so the
                        // fields match what SaveString wrote.
                        if (viewingList == null)
                        {
                            viewingList = new List<Word>();
                        }
                        else
                        {
                            viewingList.Clear();
                        }
                        for (int j = 2; j < lineCount; j++)
                        {
                            viewingList.Add(new Word(strings[j], headersVisible));
                        }
                        // No argument, so ViewList shows the list just filled.
                        ViewList();
                    }
                }
            }
        }
        yield return null;
    }

    /// <summary>
    /// Builds a database only when a word file has been picked and the name is non-empty and free
    /// in the wordbank. Underscores are stripped from the name and the cleaned name is written back
    /// to the input, so "my_db_2" becomes "mydb2"; definition, tag and order paths are passed even
    /// if never picked.
    /// </summary>
    public void GenerateDB()
    {
        if (wordPath.Length > 0)
        {
            string holder = nameInput.text;
            holder = holder.Replace("_", "");
            nameInput.text = holder;
            if (holder.Length > 0 && bank.NameFree(holder))
            {
                bank.GenerateDatabase(holder, wordPath, defPath, tagPath, orderPath);
            }
        }
    }

    /// <summary>
    /// Turns a press on the table into a selected row. Heights are scaled by resizer into screen
    /// units; clickOffset counts rows from the viewport's y up to the pointer, clickRowHeight
    /// counts rows from the content top to the far edge of the viewport, and their difference,
    /// floored, is the row. With row height 20, scale 1, viewport y 100 and height 800, scroll 400
    /// and pointer y 700, 60 - 30 gives row 30.
    /// </summary>
    public override void TileDown(DragTile tile)
    {
        float y = wordView.rects[0].anchoredPosition.y * resizer.localScale.y;

        float rowVisibleHeight = wordRowHeight * resizer.localScale.y;
        float clickOffset = (Input.mousePosition.y - y) / rowVisibleHeight;
        float clickRowHeight = (wordView.rects[1].anchoredPosition.y + wordView.rects[0].rect.size.y) / wordRowHeight;
        rowSelected = Mathf.FloorToInt(clickRowHeight - clickOffset);
        // The highlight and edit button only appear when the row maps to a word; otherwise the
        // selection is cleared.
        if (CanEditWord() >= 0)
        {
            wordViewHighlight.gameObject.SetActive(true);
            editWordButton.Active(true);
            // Rows go down from the content top, so row 30 sits at -600 with 20-unit rows.
            wordViewHighlight.anchoredPosition = new Vector2(0f, -rowSelected * wordRowHeight);
        }
        else
        {
            rowSelected = -1;
            wordViewHighlight.gameObject.SetActive(false);
            editWordButton.Active(false);
        }
    }

    /// <summary>
    /// Each frame, after every Update, copies the table content's horizontal offset onto the header
    /// strip so headers stay over their columns, while the strip keeps its own vertical position.
    /// </summary>
    private void LateUpdate()
    {
        Vector2 v1 = wordView.rects[1].anchoredPosition;
        Vector2 v2 = headerView.rects[1].anchoredPosition;
        v2.x = v1.x;
        headerView.rects[1].anchoredPosition = v2;
    }
}
