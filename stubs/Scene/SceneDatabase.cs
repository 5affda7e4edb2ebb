// Part of the stand-in for WordCrow's Unity scene: the Database Manager, the Word Viewer, the
// progress dialog and the search filter prefab.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    private static readonly string[] DBBarButtons = { "Load", "Loaded", "View", "Active", "Inactive", "Quiz", "Quick" };
    private static readonly string[] NavButtonNames = { "UP1", "UP2", "UP3", "DOWN1", "DOWN2", "DOWN3", "LEFT", "RIGHT" };

    private static void DBManagerObjects(Transform root)
    {
        GUIObject list = Ui.Gui("DBList", root, 1920, 1080);
        Ui.ButtonGui("CreateDBButton", list.transform, "Create");
        Ui.ButtonGui("DBList_Listbox", list.transform, "Listboxes");
        Ui.ButtonGui("DBList_LoadList", list.transform, "Load List");
        Ui.ButtonGui("CrowsNestButton", list.transform, "Crow's Nest");
        Ui.ButtonGui("ResetButton", list.transform, "Reset");
        Ui.ButtonGui("RestoreButton", list.transform, "Restore");
        Ui.ButtonGui("ExitButton", list.transform, "Exit");
        GUIObject listView = Ui.Gui("ListView", list.transform, 1600, 800);
        RectTransform listContent = Ui.Rect("Content", listView.transform, 1600, 0);
        listView.rects = new RectTransform[] { listView.rects[0], listContent };
        GUIObject bar = Ui.Gui("DBBar", listContent, 1600, 80, true);
        bar.texts = new TextMeshProUGUI[] { Ui.Text("Name", bar.transform), Ui.Text("Date", bar.transform) };
        bar.buttons = new Button[DBBarButtons.Length];
        for (int i = 0; i < DBBarButtons.Length; i++)
        {
            bar.buttons[i] = Ui.Button(DBBarButtons[i], bar.transform, DBBarButtons[i]);
        }

        GUIObject create = Ui.Gui("CreateDB", root, 1920, 1080);
        create.texts = new TextMeshProUGUI[] { Ui.Text("Warning", create.transform) };
        Ui.Input("Input", Ui.Gui("NameInput", create.transform, 400, 60).transform);
        Ui.ButtonGui("WordButton", create.transform, "Words file");
        Ui.ButtonGui("DefButton", create.transform, "Definitions file");
        Ui.ButtonGui("TagButton", create.transform, "Tags file");
        Ui.ButtonGui("OrderButton", create.transform, "Order file");
        Ui.ButtonGui("GenerateButton", create.transform, "Generate");
        Ui.ButtonGui("BackButton", create.transform, "Back");

        GUIObject view = Ui.Gui("ViewDB", root, 1920, 1080);
        GUIObject upper = Ui.Gui("UpperPanel", view.transform, 1920, 300, true);
        GUIObject title = Ui.Gui("ViewTitle", upper.transform, 800, 60);
        title.texts = new TextMeshProUGUI[] { Ui.Text("Text", title.transform) };
        Ui.ButtonGui("ViewBackButton", upper.transform, "Back");
        Ui.ButtonGui("ViewSettingsButton", upper.transform, "Settings");
        Ui.ButtonGui("ViewQuizButton", upper.transform, "Quiz");
        Ui.ButtonGui("ViewQuickQuizButton", upper.transform, "Quick Quiz");
        Ui.ButtonGui("ResumeQuizButton", upper.transform, "Resume");
        Ui.ButtonGui("ListboxButton", upper.transform, "Listbox");
        Ui.ButtonGui("SaveSearchButton", upper.transform, "Save");
        Ui.ButtonGui("LoadSearchButton", upper.transform, "Load");
        Ui.ButtonGui("ModifyAllButton", upper.transform, "Modify All");
        Ui.ButtonGui("RemoveAllButton", upper.transform, "Remove All");
        Ui.ButtonGui("PerformSearchButton", upper.transform, "Search");
        GUIObject search = Ui.Gui("SearchView", upper.transform, 1600, 300);
        RectTransform filters = Ui.Rect("Filters", search.transform, 300, 300);
        search.rects = new RectTransform[] { search.rects[0], filters };
        GUIObject addFilter = Ui.ButtonGui("AddFilter", filters, "Add filter");
        addFilter.rects[0].sizeDelta = new Vector2(300, 300);

        GUIObject headerView = Ui.Gui("HeaderView", view.transform, 1600, 40);
        RectTransform headers = Ui.Rect("Headers", headerView.transform, 1600, 40);
        headerView.rects = new RectTransform[] { headerView.rects[0], headers };
        GUIObject header = Ui.ButtonGui("Header", headers, "Header");
        header.rects = new RectTransform[] { header.rects[0], Ui.Rect("Arrow", header.transform, 20, 20) };
        header.rects[0].sizeDelta = new Vector2(100, 40);

        // The table: its own rect is the viewport, 600 high with its bottom at y = 100.
        GUIObject wordView = Ui.Gui("WordView", view.transform, 1600, 600);
        wordView.rects[0].anchoredPosition = new Vector2(0, 100);
        wordView.gameObject.AddComponent<DragTile>();
        RectTransform content = Ui.Rect("Content", wordView.transform, 1600, 600);
        RectTransform columns = Ui.Rect("Columns", content, 1600, 600);
        RectTransform highlight = Ui.Rect("Highlight", content, 1600, 20);
        wordView.rects = new RectTransform[] { wordView.rects[0], content, columns, highlight };
        GUIObject column = Ui.Gui("WordColumn", columns, 100, 600, true);
        column.texts = new TextMeshProUGUI[] { Ui.Text("Text", column.transform) };

        GUIObject lower = Ui.Gui("LowerPanel", view.transform, 1920, 100, true);
        GUIObject wordText = Ui.Gui("WordText", lower.transform, 300, 60);
        wordText.texts = new TextMeshProUGUI[] { Ui.Text("Text", wordText.transform) };
        GUIObject viewText = Ui.Gui("ViewText", lower.transform, 300, 60);
        viewText.texts = new TextMeshProUGUI[] { Ui.Text("Text", viewText.transform) };
        Ui.ButtonGui("EditWordButton", lower.transform, "Edit word");
        GUIObject nav = Ui.Gui("NavButtons", lower.transform, 800, 60);
        nav.buttons = new Button[NavButtonNames.Length];
        for (int i = 0; i < NavButtonNames.Length; i++)
        {
            nav.buttons[i] = Ui.Button(NavButtonNames[i], nav.transform, NavButtonNames[i]);
        }

        GUIObject selection = Ui.Gui("SearchSelection", view.transform, 1200, 800);
        selection.texts = new TextMeshProUGUI[] { Ui.Text("Title", selection.transform) };
        selection.buttons = new Button[] { Ui.Button("Close", selection.transform, "Close") };
        selection.rects = new RectTransform[] { selection.rects[0], Ui.Rect("Commands", selection.transform, 1200, 600), Ui.Rect("Operators", selection.transform, 1200, 600) };
        GUIObject searchButton = Ui.ButtonGui("SearchButtonPrefab", selection.transform, "");
        searchButton.rects[0].sizeDelta = new Vector2(300, 60);

        GUIObject settings = Ui.Gui("DBSettings", view.transform, 1400, 900, true);
        Ui.ButtonGui("DBSettingsBack", settings.transform, "Back");
        Ui.ButtonGui("DBSettingsReset", settings.transform, "Reset");
        Ui.ButtonGui("DBSettingsSave", settings.transform, "Save");
        GUIObject visibility = Ui.Gui("HeaderVisibilitySettings", settings.transform, 1200, 200);
        GUIObject headerButton = Ui.ButtonGui("HeaderButtonPrefab", visibility.transform, "");
        headerButton.rects[0].sizeDelta = new Vector2(150, 60);
        Ui.ButtonGui("AddAnagrams", settings.transform, "No");
        Ui.ButtonGui("ListboxRank", settings.transform, "No");
        Ui.ButtonGui("QuizAnagrams", settings.transform, "No");
        Ui.ButtonGui("RemoveAnagrams", settings.transform, "No");
    }

    private static GameObject SearchFilterPrefab(Transform assets)
    {
        RectTransform rect = Ui.Rect("SearchFilter", assets, 300, 300);
        SearchFilterBox box = rect.gameObject.AddComponent<SearchFilterBox>();
        box.mainRect = rect;
        box.mainCommandButton = Ui.ButtonGui("Command", rect, "Anagram");
        box.operatorButton = Ui.ButtonGui("Operator", rect, "=");
        box.singleInputParent = Ui.Rect("Single", rect, 300, 60).gameObject;
        box.singleInput = Ui.Input("Input", box.singleInputParent.transform);
        box.dualInputParent = Ui.Rect("Dual", rect, 300, 60).gameObject;
        box.dualInputLeft = Ui.Input("Low", box.dualInputParent.transform, true);
        box.dualInputRight = Ui.Input("High", box.dualInputParent.transform, true);
        box.andButton = Ui.ButtonGui("And", rect, "AND");
        box.andButton.images[0].color = new Color(0.5f, 1f, 0.5f);
        box.orButton = Ui.ButtonGui("Or", rect, "OR");
        box.orButton.images[0].color = new Color(1f, 1f, 0.5f);
        box.notButton = Ui.ButtonGui("Not", rect, "NOT");
        box.notButton.images[0].color = new Color(1f, 0.5f, 0.5f);
        box.deleteButton = Ui.ButtonGui("Delete", rect, "X");
        box.warningText = Ui.Text("Warning", rect);
        return rect.gameObject;
    }

    private static void WordViewerObjects(Transform root)
    {
        GUIObject viewer = Ui.Gui("WordView", root, 1200, 900, true);
        GUIObject word = Ui.Gui("Word", viewer.transform, 600, 80);
        word.texts = new TextMeshProUGUI[] { Ui.Text("Text", word.transform) };
        GUIObject left = Ui.Gui("LeftArea", viewer.transform, 600, 700);
        foreach (string name in new string[] { "Alphagram", "FrontHook", "BackHook", "Tally", "LastSeen", "Value" })
        {
            GUIObject line = Ui.Gui(name, left.transform, 600, 60);
            line.texts = new TextMeshProUGUI[] { Ui.Text("Caption", line.transform, name), Ui.Text("Text", line.transform) };
        }
        GUIObject right = Ui.Gui("RightArea", viewer.transform, 600, 700);
        foreach (string name in new string[] { "Definition", "Tag", "Rank", "Score", "Order" })
        {
            Ui.InputGui(name, right.transform, name != "Definition" && name != "Tag", "Input");
        }
        Ui.ButtonGui("ViewerBack", viewer.transform, "Back");
        Ui.ButtonGui("ViewerSave", viewer.transform, "Save");
        GUIObject warning = Ui.Gui("WarningText", viewer.transform, 600, 120);
        warning.texts = new TextMeshProUGUI[] { Ui.Text("Text", warning.transform) };
    }

    private static void ProgressDialogObjects(Transform root)
    {
        GUIObject dialog = Ui.Gui("ProgressDialog", root, 800, 400, true);
        RectTransform background = Ui.Rect("BG", dialog.transform, 600, 40);
        RectTransform bar = Ui.Rect("Bar", background, 600, 40);
        Button close = Ui.Button("Close", dialog.transform, "OK");
        dialog.rects = new RectTransform[] { dialog.rects[0], bar, background, (RectTransform)close.transform };
        dialog.texts = new TextMeshProUGUI[] { Ui.Text("Title", dialog.transform), Ui.Text("Status", dialog.transform) };
        dialog.buttons = new Button[] { close };
    }
}
