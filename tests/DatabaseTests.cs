/*
 * End-to-end tests drive the word-database app through a Session. Each test starts the app,
 * clicks, types and picks files through s.Driver, then checks what the screen shows and what is
 * written under s.Data. Shared steps such as Create, Load, View, Column, Headers, Filter and Found
 * come in through the static import of DatabaseSteps. Calling s.Start again within one Session is
 * used as a restart, so the tests can check what survives it: databases, sort order and settings.
 * Each test asserts that Debug.exceptions is empty, so any exception logged during the run fails
 * it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static DatabaseSteps;

public class DatabaseTests
{
    /// <summary>
    /// Generate is tried twice where it must refuse: once with no words file and once with a taken
    /// name. In between, a real Create is checked through the files it wrote, their fields and the
    /// database bar.
    /// </summary>
    [Fact]
    public void CreateWritesEachLengthWithHooksAndMarksThenListsTheDatabaseLoadedAndActive()
    {
        using Session s = new Session();
        s.Start();
        // No words file picked yet: Generate makes nothing.
        s.Driver.Click("CreateDBButton");
        s.Driver.Type("NameInput", "Six");
        s.Driver.Click("GenerateButton");
        // No progress dialog showing is the sign that generation did not start.
        Assert.False(s.Shows("ProgressDialog"));
        s.Driver.Click("CreateDB/BackButton");
        // The last array gives each word's Order value, so the six word lines below end in 6 down
        // to 1 in that order.
        Create(s, "Six", Words, Definitions, Tags, new string[] { "6", "5", "4", "3", "2", "1" });
        Assert.Empty(Debug.exceptions);
        // The ordinal sort puts the upper-case ALPHA files before the words files, which the
        // Skip(3) below depends on. There is one file of each kind per word length, 2, 3 and 4.
        string[] files = Directory.GetFiles(s.Data("Databases", "Six")).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        Assert.Equal(new string[] { "ALPHA02.txt", "ALPHA03.txt", "ALPHA04.txt", "words02.txt", "words03.txt", "words04.txt" }, files);
        // Word_Front_Back_Alpha_RemoveFront_RemoveBack_Seen_Right_Wrong_(Last)_Def_Tag_Rank_Score_Order
        string[] lines = files.Skip(3).SelectMany(f => File.ReadAllLines(s.Data("Databases", "Six", f)))
            .Select(line => string.Join("_", line.Split('_').Where((field, i) => i != 9))).ToArray();
        // Field 9, the Last field in the header comment, is dropped before comparing. Reading AT:
        // front hooks C and E (CAT, EAT), back hook E (ATE), and both remove flags False. CAT has
        // RemoveFront True because AT is a word, and ATE has RemoveBack True for the same reason.
        Assert.Equal(new string[]
        {
            "AT_CE_E_AT_False_False_0_0_0_IN_PREP_0_0_6",
            "CAT___ACT_True_False_0_0_0_A PET_NOUN_0_0_5",
            "ATE_R__AET_False_True_0_0_0_HAD A MEAL_VERB_0_0_4",
            "EAT___AET_True_False_0_0_0_HAVE A MEAL_VERB_0_0_3",
            "TEA___AET_False_False_0_0_0_A DRINK_NOUN_0_0_2",
            "RATE___AERT_True_False_0_0_0_A SPEED_NOUN_0_0_1",
        }, lines);
        // ALPHA03 groups the length-3 words under their alphagram. Each line is the alphagram, an
        // underscore, then every word followed by *0, all joined by *.
        Assert.Equal(new string[] { "ACT_CAT*0", "AET_ATE*0*EAT*0*TEA*0" }, File.ReadAllLines(s.Data("Databases", "Six", "ALPHA03.txt")));
        Assert.Equal("Six", s.Text("DBBar(Clone)/Name"));
        // A freshly created database is listed as already loaded and active, so View is offered
        // and Load is not.
        Assert.True(s.Shows("DBBar(Clone)/Loaded") && s.Shows("DBBar(Clone)/Active") && s.Shows("DBBar(Clone)/View"));
        Assert.False(s.Shows("DBBar(Clone)/Load") || s.Shows("DBBar(Clone)/Inactive"));

        // The name is taken: Generate makes nothing.
        s.Driver.Click("CreateDBButton");
        s.Driver.Click("WordButton");
        // other.txt holds only DOG, so finding DOG in words03 would mean the existing database had
        // been rewritten.
        s.Driver.Pick(s.File("other.txt", "DOG"));
        s.Driver.Type("NameInput", "Six");
        s.Driver.Click("GenerateButton");
        // The one-second wait gives any generation time to show its dialog before the check.
        s.Driver.Wait(1);
        Assert.False(s.Shows("ProgressDialog"));
        Assert.DoesNotContain("DOG", File.ReadAllText(s.Data("Databases", "Six", "words03.txt")));
        s.Driver.Click("CreateDB/BackButton");
        // There is still one bar, so the refused create added no second entry.
        Assert.Single(s.Driver.FindAll("DBBar(Clone)"));
    }

    /// <summary>
    /// A database is created, then the app restarts. The bar comes back unloaded, offering Load
    /// instead of View, and loading reads the word files back into the table.
    /// </summary>
    [Fact]
    public void LoadReadsASavedDatabaseBackAfterARestart()
    {
        using Session s = new Session();
        s.Start();
        Create(s, "Six.2", Words, Definitions, Tags);
        // The second Start acts as the restart: the database is still listed, but the bar now
        // offers Load.
        s.Start();
        Assert.Equal("Six.2", s.Text("DBBar(Clone)/Name"));
        Assert.True(s.Shows("DBBar(Clone)/Load"));
        Assert.False(s.Shows("DBBar(Clone)/View"));
        Load(s);
        Assert.True(s.Shows("DBBar(Clone)/Loaded") && s.Shows("DBBar(Clone)/Active"));
        Assert.False(s.Shows("DBBar(Clone)/Load"));
        View(s);
        Assert.Equal(Words, Column(s, "Word"));
        Assert.Equal(new string[] { "AT", "ACT", "AET", "AET", "AET", "AERT" }, Column(s, "Alpha"));
        // Empty hook cells show a single space. B.- shows - only for ATE, the one word whose
        // RemoveBack field is True.
        Assert.Equal(new string[] { "CE", " ", "R", " ", " ", " " }, Column(s, "F.Hooks"));
        Assert.Equal(new string[] { " ", " ", "-", " ", " ", " " }, Column(s, "B.-"));
        Assert.Equal(Definitions, Column(s, "Def"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void ViewShowsTheTableSortsByAHeaderAndPagesPastAThousandWords()
    {
        using Session s = new Session();
        s.Start();
        // ZZ, 1999 words AAA, AAB, ..., CYW, ZZZZ: 2001 words.
        string[] words = Enumerable.Range(0, 1999).Select(i => "" + (char)('A' + i / 676) + (char)('A' + i / 26 % 26) + (char)('A' + i % 26)).Prepend("ZZ").Append("ZZZZ").ToArray();
        s.CreateDatabase("Big", words);
        View(s);
        Assert.Equal(new string[] { "#", "Alpha", "F.Hooks", "F.-", "Word", "B.-", "B.Hooks", "Order", "# Seen", "# Right", "# Wrong", "Rank", "Score", "Last", "Def", "Tag" }, Headers(s));
        // A page holds 1000 rows. Before any header is clicked, the rows keep creation order, so
        // ZZ comes first.
        Assert.Equal(("Words: 2001", "Viewing: 1 - 1000"), (s.Text("WordText"), s.Text("ViewText")));
        Assert.Equal(("ZZ", 1000), (Column(s, "Word")[0], Column(s, "Word").Length));
        // In either order, page 2 starts at word 1001, and its first row opens that word.
        string FirstRowOpens()
        {
            // The click at (100, 690) lands on the first visible row. Trim('-') strips the - marks
            // the editor shows on the word, as in ATE-.
            s.Driver.Click("WordView", 100, 690);
            s.Driver.Click("EditWordButton");
            string word = s.Text("WordView/Word").Trim('-');
            s.Driver.Click("ViewerBack");
            return word;
        }
        s.Driver.Click("RIGHT");
        // This is page 2 in creation order. Row 1001's word must match what the first row opens,
        // which shows that row clicks map to the page on screen.
        Assert.Equal(("Viewing: 1001 - 2000", Column(s, "Word")[0]), (s.Text("ViewText"), FirstRowOpens()));
        s.Driver.Click("LEFT");

        // The first click on a header sorts ascending and the second descending. Ordinal order
        // puts ZZ before ZZZZ, so in descending order they come ZZZZ, then ZZ.
        s.Driver.Click(s.Labelled("Header(Clone)", "Word"));
        Assert.Equal(new string[] { "AAA", "AAB" }, Column(s, "Word").Take(2));
        s.Driver.Click(s.Labelled("Header(Clone)", "Word"));
        Assert.Equal(new string[] { "ZZZZ", "ZZ" }, Column(s, "Word").Take(2));

        s.Driver.Click("RIGHT");
        Assert.Equal(("Viewing: 1001 - 2000", "1001", Column(s, "Word")[0]), (s.Text("ViewText"), Column(s, "#")[0], FirstRowOpens()));
        // The last page is a full one: the last 1000 words.
        s.Driver.Click("RIGHT");
        // With 2001 words, the third page starts at 1002, not 2001, so it overlaps page 2 by 999
        // rows. In descending order, AAA is its last row, at index 999.
        Assert.Equal(("Viewing: 1002 - 2001", "1002", "AAA"), (s.Text("ViewText"), Column(s, "#")[0], Column(s, "Word")[999]));
        s.Driver.Click("LEFT");
        s.Driver.Click("LEFT");
        // Two LEFT clicks from the last page reach page 1, still in descending order.
        Assert.Equal(("Viewing: 1 - 1000", "1", "ZZZZ"), (s.Text("ViewText"), Column(s, "#")[0], Column(s, "Word")[0]));
        // Viewed again, the list is sorted by the header still marked.
        s.Driver.Click("ViewBackButton");
        View(s);
        Assert.Equal(new string[] { "ZZZZ", "ZZ" }, Column(s, "Word").Take(2));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void SearchTakesFiltersFromTheSelectionGridJoinedByAndOrNot()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Six", Words);
        View(s);
        s.Driver.Click("AddFilter");
        s.Driver.Click("SearchFilter(Clone)/Command");
        Assert.Equal("Search Command Selection", s.Text("SearchSelection/Title"));
        // 24 command buttons fill the grid. Picking Length and then an operator closes the
        // selection panel.
        Assert.Equal(24, s.Driver.FindAll("Commands/SearchButtonPrefab(Clone)").Count);
        s.Driver.Click(s.Labelled("Commands/SearchButtonPrefab(Clone)", "Length"));
        s.Driver.Click("SearchFilter(Clone)/Operator");
        Assert.Equal(new string[] { "<", "<=", ">=", "=", "-", ">" }, s.Driver.FindAll("Operators/SearchButtonPrefab(Clone)").Select(b => b.GetComponentInChildren<TMPro.TMP_Text>().text));
        s.Driver.Click(s.Labelled("Operators/SearchButtonPrefab(Clone)", "="));
        Assert.False(s.Shows("SearchSelection"));
        Assert.Equal(("Length", "="), (s.Text("SearchFilter(Clone)/Command"), s.Text("SearchFilter(Clone)/Operator")));
        s.Driver.Type("SearchFilter(Clone)/Single/Input", "3");
        // Length = 3 AND NOT Contains C, OR Anagram TA.
        Filter(s, "Contains Letters", null, "c", not: true);
        Filter(s, "Anagram", null, "ta", or: true);
        // Filters apply left to right. Length = 3 gives CAT ATE EAT TEA, AND NOT C drops CAT, and
        // OR Anagram TA adds AT, giving four words.
        Assert.Equal("AT ATE EAT TEA", Found(s));
        Assert.Equal("Words: 4", s.Text("WordText"));

        // Delete[2] removes the third filter, the Anagram one. With it gone, AT falls out and two
        // filters remain.
        s.Driver.Click("SearchFilter(Clone)/Delete[2]");
        Assert.Equal(2, s.Driver.FindAll("SearchFilter(Clone)").Count);
        Assert.Equal("ATE EAT TEA", Found(s));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void SaveWritesTheViewedWordsAsAListAndLoadShowsItAsExternalList()
    {
        using Session s = new Session();
        s.Start();
        Create(s, "Six", Words, Definitions, Tags);
        View(s);
        // Each column is captured as one comma-joined string per header, so the reloaded list can
        // be compared cell for cell.
        string[] table = Headers(s).Select(header => string.Join(",", Column(s, header))).ToArray();
        string list = Path.Combine(s.Dir, "six-list.txt");
        s.Driver.Click("SaveSearchButton");
        s.Driver.Pick(list);
        s.WaitFor(() => File.Exists(list));
        string[] lines = File.ReadAllLines(list);
        // The file has two header lines, then one line per word: 8 lines for the six words.
        // lines[3] is the second word, CAT.
        Assert.Equal(new string[] { "#-WordCrowList", "10111111111111111" }, lines.Take(2));
        Assert.Equal(8, lines.Length);
        Assert.StartsWith("1_ACT__-_CAT_ __0_0_0_0_0_0_", lines[3]);
        Assert.EndsWith("_A PET_NOUN", lines[3]);

        s.Driver.Click("ViewBackButton");
        s.Driver.Click("DBList_LoadList");
        s.Driver.Pick(list);
        // Loading the list titles the view External List and must restore exactly the table that
        // was saved.
        s.WaitFor(() => s.Text("ViewTitle") == "External List");
        Assert.Equal(table, Headers(s).Select(header => string.Join(",", Column(s, header))));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void SettingsToggleSaveResetAndShowAgainAfterARestart()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Six", Words);
        View(s);
        s.Driver.Click("ViewSettingsButton");
        Assert.Equal(new string[] { "Yes", "Yes", "Yes", "Yes" }, Settings(s));
        // Alpha's button hides that column, and the two toggle clicks flip AddAnagrams and
        // QuizAnagrams before Save writes DBSettings.txt.
        s.Driver.Click(s.Labelled("HeaderButtonPrefab(Clone)", "Alpha"));
        s.Driver.Click("AddAnagrams");
        s.Driver.Click("QuizAnagrams");
        s.Driver.Click("DBSettingsSave");
        s.Driver.Click("DBSettingsBack");
        Assert.DoesNotContain("Alpha", Headers(s));
        string[] saved = File.ReadAllLines(s.Data("Settings", "DBSettings.txt"));
        // Only the first four lines and the four lines from index 18 on are checked. The latter
        // hold the four toggles in the order the Settings helper reads them.
        Assert.Equal(new string[] { "17", "True", "False", "False" }, saved.Take(4));
        Assert.Equal(new string[] { "True", "False", "True", "False" }, saved.Skip(18));

        // After the restart, the hidden column stays hidden and the toggles read back as saved.
        s.Start();
        Load(s);
        View(s);
        Assert.DoesNotContain("Alpha", Headers(s));
        s.Driver.Click("ViewSettingsButton");
        Assert.Equal(new string[] { "No", "Yes", "No", "Yes" }, Settings(s));
        // An alpha of 0.3 marks a hidden column's button and 1 a shown one.
        Assert.Equal(0.3f, Alpha(s, "Alpha"), 3);
        // Reset shows every column again and sets all four toggles to No. It also writes True for
        // all four into the file without a separate Save.
        s.Driver.Click("DBSettingsReset");
        Assert.Equal(new string[] { "No", "No", "No", "No" }, Settings(s));
        Assert.Equal(1f, Alpha(s, "Alpha"), 3);
        s.Driver.Click("DBSettingsBack");
        Assert.Contains("Alpha", Headers(s));
        Assert.Equal(new string[] { "True", "True", "True", "True" }, File.ReadAllLines(s.Data("Settings", "DBSettings.txt")).Skip(18));

        // A file cut short after the first setting: what it holds still shows.
        File.WriteAllLines(s.Data("Settings", "DBSettings.txt"), saved.Take(19));
        s.Start();
        Load(s);
        View(s);
        s.Driver.Click("ViewSettingsButton");
        Assert.Equal(0.3f, Alpha(s, "Alpha"), 3);
        Assert.Equal(new string[] { "No", "Yes", "Yes", "Yes" }, Settings(s));
        Assert.Empty(Debug.exceptions);
    }

    /// <summary>
    /// Reads the four toggle labels in a fixed order, which the expected arrays above follow.
    /// </summary>
    private static string[] Settings(Session s)
    {
        return new string[] { "AddAnagrams", "ListboxRank", "QuizAnagrams", "RemoveAnagrams" }.Select(s.Text).ToArray();
    }

    // How bright the column's visibility button shows.
    private static float Alpha(Session s, string header)
    {
        return s.Driver.Find(s.Labelled("HeaderButtonPrefab(Clone)", header)).GetComponent<Image>().color.a;
    }

    [Fact]
    public void EditWordShowsTheClickedRowAndSavesTheChangesToTheDatabase()
    {
        using Session s = new Session();
        s.Start();
        Create(s, "Six", Words, Definitions, Tags, new string[] { "6", "5", "4", "3", "2", "1" });
        View(s);
        // Sorted by word, reversed: TEA, RATE, EAT, CAT, ATE, AT. Row 4 is ATE.
        s.Driver.Click(s.Labelled("Header(Clone)", "Word"));
        s.Driver.Click(s.Labelled("Header(Clone)", "Word"));
        // Rows are 20 pixels apart, with the first at y 690, so 690 - 20 * 4 = 610 is the fifth
        // row, ATE.
        s.Driver.Click("WordView", 100, 690 - 20 * 4);
        s.Driver.Click("EditWordButton");
        // ATE shows as ATE-, with front hook R from RATE and no back hook. The Order input holds
        // the 4 given at Create.
        Assert.Equal(("ATE-", "AET", "R", "", "0 - 0 (0)", "3"), (s.Text("WordView/Word"), s.Text("Alphagram/Text"), s.Text("FrontHook/Text"), s.Text("BackHook/Text"), s.Text("Tally/Text"), s.Text("Value/Text")));
        Assert.Equal(("HAD A MEAL", "VERB", "0", "0", "4"), (s.Text("Definition/Input"), s.Text("Tag/Input"), s.Text("Rank/Input"), s.Text("Score/Input"), s.Text("Order/Input")));

        s.Driver.Type("Definition/Input", "DINED");
        s.Driver.Type("Tag/Input", "PAST");
        s.Driver.Type("Rank/Input", "2");
        s.Driver.Type("Score/Input", "144");
        s.Driver.Type("Order/Input", "9");
        s.Driver.Click("ViewerSave");
        Assert.Equal("Saved!", s.Text("WarningText"));
        // The last five fields of a word line are Def, Tag, Rank, Score and Order, so the edits
        // appear in that order.
        s.WaitFor(() => File.ReadAllLines(s.Data("Databases", "Six", "words03.txt")).Any(line => line.EndsWith("_DINED_PAST_2_144_9")));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void EditWordRevertsEmptyOrNegativeNumbersAndSavesNothingUnchanged()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Six", Words);
        View(s);
        // The first row is AT, a two-letter word, so words02.txt is the file watched for changes.
        s.Driver.Click("WordView", 100, 690);
        s.Driver.Click("EditWordButton");
        string before = File.ReadAllText(s.Data("Databases", "Six", "words02.txt"));
        s.Driver.Type("Rank/Input", "");
        s.Driver.Type("Score/Input", "-5");
        s.Driver.Type("Order/Input", "-1");
        s.Driver.Click("ViewerSave");
        // Each bad number gets its own line in one warning, in the order Rank, Score, Order, and
        // each input falls back to its saved 0.
        Assert.Equal("Rank cannot be left empty. Reverting to saved value.\nScore cannot be negative. Reverting to saved value.\nOrder cannot be negative. Reverting to saved value.", s.Text("WarningText"));
        Assert.Equal(("0", "0", "0"), (s.Text("Rank/Input"), s.Text("Score/Input"), s.Text("Order/Input")));
        s.Driver.Type("Rank/Input", "-2");
        s.Driver.Type("Score/Input", "");
        s.Driver.Type("Order/Input", "");
        s.Driver.Click("ViewerSave");
        // An empty Rank reads "left empty" while an empty Score or Order reads "empty", and the
        // assertions match each wording exactly.
        Assert.Equal("Rank cannot be negative. Reverting to saved value.\nScore cannot be empty. Reverting to saved value.\nOrder cannot be empty. Reverting to saved value.", s.Text("WarningText"));
        // A lone minus sign is no number either.
        s.Driver.Type("Rank/Input", "-");
        s.Driver.Click("ViewerSave");
        Assert.Equal(("Rank cannot be negative. Reverting to saved value.", "0"), (s.Text("WarningText"), s.Text("Rank/Input")));
        // With every input reverted, a second Save finds nothing changed. The one-second wait then
        // confirms the file was not rewritten.
        s.Driver.Click("ViewerSave");
        Assert.Equal("Nothing was changed, so nothing to save.", s.Text("WarningText"));
        s.Driver.Wait(1);
        Assert.Equal(before, File.ReadAllText(s.Data("Databases", "Six", "words02.txt")));

        // A definition changed beside an empty rank: the warning shows, and the definition is saved.
        s.Driver.Type("Definition/Input", "NEAR");
        s.Driver.Type("Rank/Input", "");
        s.Driver.Click("ViewerSave");
        Assert.Equal("Rank cannot be left empty. Reverting to saved value.", s.Text("WarningText"));
        // A valid change to one field is saved even when another field is reverted with a warning.
        s.WaitFor(() => File.ReadAllText(s.Data("Databases", "Six", "words02.txt")).Contains("_NEAR_"), 3);
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void ResetDeletesTheDataRestoreBringsBackTheBackupAndExitQuits()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Six", Words);
        View(s);
        s.Driver.Click("ViewSettingsButton");
        // Saving settings writes DBSettings.txt, so Reset below has a settings file to delete.
        s.Driver.Click("DBSettingsSave");
        // The next start backs the database up.
        s.Start();
        // Reset quits the app and deletes both the database folder and the settings file.
        s.Driver.Click("ResetButton");
        Assert.True(s.Driver.Quit);
        Assert.Empty(Debug.exceptions);
        Assert.False(Directory.Exists(s.Data("Databases", "Six")) || File.Exists(s.Data("Settings", "DBSettings.txt")));

        s.Start();
        Assert.Empty(s.Driver.FindAll("DBBar(Clone)"));
        // Restore is run with no database listed and also quits. The next start lists Six again
        // from the backup made at the earlier start.
        s.Driver.Click("RestoreButton");
        Assert.True(s.Driver.Quit);

        s.Start();
        Assert.Equal("Six", s.Text("DBBar(Clone)/Name"));
        Load(s);
        View(s);
        Assert.Equal(Words, Column(s, "Word"));
        s.Driver.Click("ViewBackButton");
        s.Driver.Click("ExitButton");
        Assert.True(s.Driver.Quit);
        Assert.Empty(Debug.exceptions);
    }
}
