// Part of the stand-in for WordCrow's Unity scene: the Quizzer and the Quiz Settings.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    private static void QuizzerObjects(Transform root)
    {
        GUIObject upper = Ui.Gui("UpperPanel", root, 1920, 200, true);
        Ui.ButtonGui("BackButton", upper.transform, "Back");
        Ui.ButtonGui("SettingsButton", upper.transform, "Settings");
        foreach (string name in new string[] { "QuestionNumber", "Correct", "Wrong", "TotalTime", "AnswerTime" })
        {
            GUIObject counter = Ui.Gui(name, upper.transform, 200, 60);
            counter.texts = new TextMeshProUGUI[] { Ui.Text("Text", counter.transform) };
        }
        GUIObject anagrams = Ui.Gui("NumAnagrams", upper.transform, 400, 60, true);
        anagrams.texts = new TextMeshProUGUI[] { Ui.Text("Text", anagrams.transform) };
        anagrams.images = new Image[] { anagrams.images[0], Ui.Image("CorrectFlash", anagrams.transform), Ui.Image("WrongFlash", anagrams.transform) };

        GUIObject answer = Ui.Gui("AnswerArea", root, 800, 100);
        answer.texts = new TextMeshProUGUI[] { Ui.Text("Text", answer.transform) };
        GUIObject divider = Ui.Gui("Divider", root, 1920, 20);
        divider.rects = new RectTransform[] { divider.rects[0], divider.rects[0], divider.rects[0], Ui.Rect("Blocker", divider.transform, 1920, 20) };
        Ui.Gui("RackArea", root, 800, 200);
        GUIObject workspace = Ui.Gui("Workspace", root, 800, 400);
        workspace.rects = new RectTransform[] { workspace.rects[0], Ui.Rect("History", workspace.transform, 800, 400) };
        GUIObject historyBar = Ui.ButtonGui("HistoryBar", workspace.rects[1], "");
        historyBar.rects[0].sizeDelta = new Vector2(400, 50);
        historyBar.images = new Image[] { historyBar.images[0], Ui.Image("Icon", historyBar.transform) };

        Ui.ButtonGui("CorrectButton", root, "Mark correct");
        Ui.ButtonGui("WrongButton", root, "Mark wrong");
        Ui.ButtonGui("CorrectAllButton", root, "All correct");
        Ui.ButtonGui("WrongAllButton", root, "All wrong");
        Ui.ButtonGui("SkipButton", root, "Skip");
        Ui.ButtonGui("SkipAllButton", root, "Skip all");
        Ui.ButtonGui("HintButton", root, "Hint");
        Ui.ButtonGui("HistoryButton", root, "View words");
        Ui.ButtonGui("SingleRowButton", root, "Single row");
        Ui.ButtonGui("RecallButton", root, "Recall");
        Ui.Gui("LowerPanel", root, 1920, 200, true);

        GUIObject complete = Ui.Gui("QuizComplete", root, 1200, 900, true);
        RectTransform resultColumns = Ui.Rect("Columns", complete.transform, 1000, 600);
        TextMeshProUGUI wordColumn = Ui.Text("WordColumn", resultColumns);
        TextMeshProUGUI resultColumn = Ui.Text("ResultColumn", resultColumns);
        complete.rects = new RectTransform[] { complete.rects[0], resultColumns, (RectTransform)wordColumn.transform, (RectTransform)resultColumn.transform };
        complete.texts = new TextMeshProUGUI[]
        {
            Ui.Text("QuizHeader", complete.transform), Ui.Text("Correct", complete.transform), Ui.Text("Wrong", complete.transform),
            Ui.Text("Time", complete.transform), Ui.Text("Hint", complete.transform), Ui.Text("Skip", complete.transform), wordColumn, resultColumn
        };
        complete.buttons = new Button[]
        {
            Ui.Button("Back", complete.transform, "Back"), Ui.Button("Repeat", complete.transform, "Repeat"),
            Ui.Button("Regen", complete.transform, "New"), Ui.Button("ViewWords", complete.transform, "View words")
        };

        GUIObject regen = Ui.Gui("RegenPrompt", root, 800, 400, true);
        regen.buttons = new Button[] { Ui.Button("Close", regen.transform, "Close"), Ui.Button("Same", regen.transform, "Same"), Ui.Button("Refresh", regen.transform, "Refresh") };
    }

    private static void QuizSettingsObjects(Transform root)
    {
        foreach (string name in new string[] { "NumQuestions", "TotalTime", "AnswerTime" })
        {
            Ui.InputGui(name, root, true, "Input");
        }
        Tabs("Ask", root, "Alphagram", "Definition", "Word", "Tag");
        Tabs("Answer", root, "Word", "NoYes", "Hook", "Tag");
        GUIObject difficulty = Tabs("DiffOpt", root, "Hints", "Mark", "NumberHidden", "WrongAnswers", "Phony");
        RectTransform hintInputs = Ui.Rect("HintInputs", difficulty.transform, 600, 60);
        RectTransform wrongInputs = Ui.Rect("WrongInputs", difficulty.transform, 600, 60);
        RectTransform Number(string name, Transform parent) => (RectTransform)Ui.Input(name, parent, true).transform;
        difficulty.rects = new RectTransform[]
        {
            difficulty.rects[0], hintInputs, wrongInputs,
            Number("HintsPerAnswer", hintInputs), Number("HintsPerQuiz", hintInputs), Number("WrongPerAnswer", wrongInputs), Number("WrongPerQuiz", wrongInputs)
        };
        Tabs("QnOpt", root, "Time", "Quizzed", "Wrong", "Correct", "Rank", "Score", "High", "Low", "Zero");
        Ui.ButtonGui("BackButton", root, "Back");
        Ui.ButtonGui("HelpButton", root, "Help");
        Ui.ButtonGui("StartButton", root, "Start");
    }

    // A row of tab buttons, each named and labelled.
    private static GUIObject Tabs(string name, Transform parent, params string[] tabs)
    {
        GUIObject gui = Ui.Gui(name, parent, 1200, 60);
        gui.buttons = new Button[tabs.Length];
        for (int i = 0; i < tabs.Length; i++)
        {
            gui.buttons[i] = Ui.Button(tabs[i], gui.transform, tabs[i]);
        }
        return gui;
    }
}
