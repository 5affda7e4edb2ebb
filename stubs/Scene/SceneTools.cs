// Part of the stand-in for WordCrow's Unity scene: the Crow's Nest and the tools (Word Judge,
// Scoresheet, Chess Clock, Dictionary).
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    private static void CrowsNestObjects(Transform root)
    {
        foreach (string name in new string[] { "AppsScroll", "ToolsScroll", "GamesScroll" })
        {
            GUIObject scroll = Ui.Gui(name, root, 500, 800);
            scroll.rects = new RectTransform[] { scroll.rects[0], Ui.Rect("Content", scroll.transform, 500, 800) };
        }
        GUIObject button = Ui.ButtonGui("AppButton", root, "");
        button.rects[0].sizeDelta = new Vector2(400, 80);
        button.rects[0].anchoredPosition = new Vector2(0, -20);
        GUIObject active = Ui.Gui("ActiveDB", root, 400, 200);
        active.texts = new TextMeshProUGUI[]
        {
            Ui.Text("Label", active.transform), Ui.Text("Name", active.transform),
            Ui.Text("Hint", active.transform)
        };
    }

    private static void WordJudgeObjects(Transform root)
    {
        Ui.ButtonGui("BackButton", root, "Back");
        Ui.ButtonGui("CheckButton", root, "Check");
        GUIObject judge = Ui.Gui("JudgeScreen", root, 1200, 800);
        Ui.Gui("WordInput", judge.transform, 800, 400).gameObject.AddComponent<TMP_InputField>();
        GUIObject result = Ui.Gui("ResultScreen", root, 1200, 800, true);
        result.images = new Image[] { result.images[0], Ui.Image("Icon", result.transform) };
        result.texts = new TextMeshProUGUI[] { Ui.Text("Words", result.transform), Ui.Text("Verdict", result.transform) };
        result.buttons = new Button[] { Ui.Button("Close", result.transform, "OK") };
    }

    private static void ScoresheetObjects(Transform root)
    {
        foreach (string side in new string[] { "Left", "Right" })
        {
            GUIObject player = Ui.Gui(side + "Player", root, 600, 200);
            Ui.InputGui(side + "Name", player.transform, false, "Input");
            Ui.InputGui(side + "Final", player.transform, false, "Extra", "Penalty", "Total");
        }
        Ui.ButtonGui("DeleteRowButton", root, "Delete\nRow");
        Ui.ButtonGui("SettingsButton", root, "Settings");
        Ui.ButtonGui("ClearButton", root, "Clear");
        Ui.ButtonGui("JudgeButton", root, "Judge");
        Ui.ButtonGui("NestButton", root, "Crow's Nest");
        Ui.ButtonGui("SwitchButton", root, "Switch");

        GUIObject scroll = Ui.Gui("CombinedScroll", root, 1200, 800);
        RectTransform content = Ui.Rect("Content", scroll.transform, 1200, 800);
        RectTransform left = Ui.Rect("LeftBoxes", content, 500, 800);
        RectTransform numbers = Ui.Rect("Numbers", content, 60, 800);
        RectTransform right = Ui.Rect("RightBoxes", content, 500, 800);
        scroll.rects = new RectTransform[] { scroll.rects[0], content, left, numbers, right };
        Ui.InputGui("MoveBox", left, false, "Rack", "Move", "Score", "Total");
        Ui.ButtonGui("MoveBoxAdd", left, "+");
        GUIObject number = Ui.Gui("NumberBox", numbers, 60, 60);
        number.texts = new TextMeshProUGUI[] { Ui.Text("Number", number.transform) };
        number.buttons = new Button[] { Ui.Button("Delete", number.transform, "X") };
        Ui.ButtonGui("NumberBoxAdd", numbers, "+");

        GUIObject tracker = Ui.Gui("TileTracker", root, 1000, 400);
        tracker.rects = new RectTransform[] { tracker.rects[0], Ui.Rect("Tiles", tracker.transform, 1000, 400) };
        Ui.ButtonGui("TilePrefab", tracker.rects[1], "").rects[0].sizeDelta = new Vector2(100, 100);
        Ui.InputGui("InfoBox", root, false, "Tourney", "Date", "Round");
        Ui.InputGui("Notes", root, false, "Notes");
    }

    private static void DigitalClockObjects(Transform root)
    {
        Ui.ButtonGui("BackButton", root, "Back");
        Ui.ButtonGui("SettingsButton", root, "Settings");
        foreach (string side in new string[] { "Left", "Right" })
        {
            GUIObject timer = Ui.Gui(side + "Timer", root, 800, 600, true);
            timer.buttons = new Button[] { timer.gameObject.AddComponent<Button>() };
            RectTransform overtime = Ui.Rect("Overtime", timer.transform, 400, 60);
            timer.rects = new RectTransform[] { timer.rects[0], Ui.Rect("Running", timer.transform, 800, 600), overtime };
            timer.texts = new TextMeshProUGUI[] { Ui.Text("Time", timer.transform), Ui.Text("Turn", timer.transform), Ui.Text("Penalty", overtime) };
        }
        GUIObject middle = Ui.ButtonGui("MiddleTimer", root, "");
        middle.rects = new RectTransform[] { middle.rects[0], Ui.Rect("Play", middle.transform, 60, 60), Ui.Rect("Pause", middle.transform, 60, 60) };

        // The inputs in the order of DigitalClock's setting numbers, one past each.
        GUIObject settings = Ui.InputGui("TimerSettings", root, true, "LeftTime", "RightTime", "LeftIncrement", "RightIncrement", "LeftPenalty", "LeftOvertimeSeconds", "RightPenalty", "RightOvertimeSeconds");
        settings.buttons = new Button[]
        {
            Ui.Button("Close", settings.transform, "Back"), Ui.Button("Defaults", settings.transform, "Defaults"),
            Ui.Button("Reset", settings.transform, "Reset"), Ui.Button("Save", settings.transform, "Save")
        };
    }

    private static void DictionaryObjects(Transform root)
    {
        Ui.ButtonGui("BackButton", root, "Back");
        GUIObject edits = Ui.ButtonGui("EditsButton", root, "Edits");
        edits.texts = new TextMeshProUGUI[] { edits.texts[0], Ui.Text("Badge", edits.transform) };
        GUIObject save = Ui.ButtonGui("SaveButton", root, "Save");
        save.texts = new TextMeshProUGUI[] { save.texts[0], Ui.Text("Edited", save.transform) };
        Ui.ButtonGui("SaveFileButton", root, "Save to file");
        Ui.ButtonGui("LoadFileButton", root, "Load from file");
        Ui.InputGui("WordInputBG", root, false, "Input");
        Ui.InputGui("DefInputBG", root, false, "Input");
        Ui.InputGui("TagInputBG", root, false, "Input");

        GUIObject history = Ui.Gui("HistoryBG", root, 1600, 900, true);
        RectTransform leftPage = Ui.Rect("LeftPage", history.transform, 700, 800);
        history.rects = new RectTransform[] { history.rects[0], leftPage, Ui.Rect("RightPage", history.transform, 700, 800) };
        history.buttons = new Button[] { Ui.Button("Close", history.transform, "Close") };
        GUIObject entry = Ui.Gui("EntryBox", leftPage, 700, 200, true);
        RectTransform word = Ui.Rect("WordRect", entry.transform, 600, 40, 0, -10);
        RectTransform definition = Ui.Rect("DefRect", entry.transform, 600, 40, 0, -50);
        RectTransform tag = Ui.Rect("TagRect", entry.transform, 600, 40, 0, -90);
        entry.rects = new RectTransform[] { entry.rects[0], word, definition, tag };
        entry.texts = new TextMeshProUGUI[] { Ui.Text("Word", word), Ui.Text("Def", definition), Ui.Text("Tag", tag) };
        entry.buttons = new Button[] { Ui.Button("Load", entry.transform, "Load"), Ui.Button("Delete", entry.transform, "Delete") };
    }
}
