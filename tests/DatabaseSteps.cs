using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

// Steps in the Database Manager that several tests take, done as a user does them.
public static class DatabaseSteps
{
    /// <summary>
    /// Parallel arrays: the definition and tag at an index belong to the word at that index.
    /// </summary>
    public static readonly string[] Words = { "AT", "CAT", "ATE", "EAT", "TEA", "RATE" };
    public static readonly string[] Definitions = { "IN", "A PET", "HAD A MEAL", "HAVE A MEAL", "A DRINK", "A SPEED" };
    public static readonly string[] Tags = { "PREP", "NOUN", "VERB", "VERB", "NOUN", "NOUN" };

    // Create, the words file and the other files given (null: none), the name, Generate; then OK and Back.
    public static void Create(Session s, string name, string[] words, string[] definitions = null, string[] tags = null, string[] order = null)
    {
        s.Driver.Click("CreateDBButton");
        Pick(s, "WordButton", name + "-words.txt", words);
        Pick(s, "DefButton", name + "-definitions.txt", definitions);
        Pick(s, "TagButton", name + "-tags.txt", tags);
        Pick(s, "OrderButton", name + "-order.txt", order);
        s.Driver.Type("NameInput", name);
        s.Driver.Click("GenerateButton");
        s.WaitFor(() => s.Text("ProgressDialog/Status") == "Done");
        s.Driver.Click("ProgressDialog/Close");
        s.Driver.Click("CreateDB/BackButton");
    }

    private static void Pick(Session s, string button, string file, string[] lines)
    {
        // Null leaves that button unclicked, so no such file is picked.
        if (lines == null) return;
        s.Driver.Click(button);
        s.Driver.Pick(s.File(file, lines));
    }

    // Load on the (first) database bar that offers it, until Done!, then OK.
    public static void Load(Session s)
    {
        s.Driver.Click("DBBar(Clone)/Load");
        // Loading ends on "Done!", creating on "Done"; the other text would not match.
        s.WaitFor(() => s.Text("ProgressDialog/Status") == "Done!");
        s.Driver.Click("ProgressDialog/Close");
    }

    // View on the first database bar: the table of the whole database.
    public static void View(Session s)
    {
        s.Driver.Click("DBBar(Clone)/View");
        s.WaitFor(() => !s.Shows("ProgressDialog"));
    }

    public static List<string> Headers(Session s)
    {
        return s.Driver.FindAll("Headers/Header(Clone)").ConvertAll(header => header.GetComponentInChildren<TMP_Text>().text);
    }

    // The lines of the table's column under HEADER, as the screen shows them.
    public static string[] Column(Session s, string header)
    {
        int index = Headers(s).IndexOf(header);
        string text = index < 0 ? null : s.Text("Columns/WordColumn(Clone)[" + index + "]");
        // Blank cells show as a space, so RemoveEmptyEntries keeps one line per row; a header not
        // shown gives no lines.
        return text == null ? new string[0] : text.Split('\n', StringSplitOptions.RemoveEmptyEntries);
    }

    // Add filter, then set it as a user does: the command and the operator from the selection grid, the
    // input (for the range "-": "LOW HIGH"), and OR and NOT when asked.
    public static void Filter(Session s, string command, string op, string input, bool or = false, bool not = false)
    {
        s.Driver.Click("AddFilter");
        // The new box is the last one, at the right of the others.
        GameObject box = s.Driver.FindAll("SearchFilter(Clone)").OrderBy(b => ((RectTransform)b.transform).anchoredPosition.x).Last();
        s.Driver.Click(Part(s, box, "Command"));
        s.Driver.Click(s.Labelled("Commands/SearchButtonPrefab(Clone)", command));
        if (op != null)
        {
            s.Driver.Click(Part(s, box, "Operator"));
            s.Driver.Click(s.Labelled("Operators/SearchButtonPrefab(Clone)", op));
        }
        // The range input must hold both bounds split by one space.
        if (op == "-")
        {
            s.Driver.Type(Part(s, box, "Dual/Low"), input.Split(' ')[0]);
            s.Driver.Type(Part(s, box, "Dual/High"), input.Split(' ')[1]);
        }
        else
        {
            s.Driver.Type(Part(s, box, "Single/Input"), input);
        }
        if (or) s.Driver.Click(Part(s, box, "Or"));
        if (not) s.Driver.Click(Part(s, box, "Not"));
    }

    // The path of PART (a child or grandchild) of that filter box.
    public static string Part(Session s, GameObject box, string part)
    {
        List<GameObject> found = s.Driver.FindAll("SearchFilter(Clone)/" + part);
        // The index counts all matches of that path, as the driver's [n] selects; the part sits
        // either directly under the box or one level down, as Dual/Low does.
        return "SearchFilter(Clone)/" + part + "[" + found.FindIndex(p => p.transform.parent == box.transform || p.transform.parent.parent == box.transform) + "]";
    }

    // Search; the words of the table, in alphabetical order, joined by spaces.
    public static string Found(Session s)
    {
        s.Driver.Click("PerformSearchButton");
        s.WaitFor(() => !s.Shows("ProgressDialog"));
        string[] words = Column(s, "Word");
        // Ordinal order, so the result does not depend on culture.
        Array.Sort(words, string.CompareOrdinal);
        return string.Join(" ", words);
    }

    // Deletes every filter, sets these (command, operator or null, input), and searches.
    public static string Search(Session s, params (string command, string op, string input)[] filters)
    {
        // Each click deletes the first box; the loop ends only once none is shown.
        while (s.Shows("SearchFilter(Clone)"))
        {
            s.Driver.Click("SearchFilter(Clone)/Delete");
        }
        foreach ((string command, string op, string input) in filters)
        {
            Filter(s, command, op, input);
        }
        return Found(s);
    }
}
