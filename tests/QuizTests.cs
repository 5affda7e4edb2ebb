/*
 * Each test here starts its own Session, makes a small word database through the database screens
 * and runs a Quick quiz or one set up in QuizSettings. It then plays that quiz by key presses and
 * button clicks, reading on-screen text by object path. It checks the question and anagram
 * counters, the timers and the QuizComplete screen, and one test also checks the word stats
 * written to words03.txt. The private helpers at the end build on each other: AnswerAll uses Rack,
 * Alphagram and Press, Finish uses Press, and Results restarts the quiz from QuizComplete, so it
 * only works once that screen is up. Each test ends by checking that Debug.exceptions is still
 * empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class QuizTests
{
    [Fact]
    public void QuickQuizAsksFiftyAlphagramsOfTheListsWords()
    {
        using Session s = new Session();
        s.Start();
        List<string> words = new List<string> { "ACT", "CAT" };
        // Adds 5 × 5 × 6 = 150 made-up words, such as BAL or HUS. The consonant sets BDFGH and
        // LMNPRS share no letter, so no two of these words share an alphagram, and none shares one
        // with ACT or CAT.
        foreach (char a in "BDFGH") foreach (char b in "AEIOU") foreach (char c in "LMNPRS") words.Add("" + a + b + c);
        // The first 60 words are ACT, CAT and 58 made-up ones, which gives 59 alphagrams, enough
        // for the fifty questions the counter shows.
        s.CreateDatabase("Many", words.Take(60).ToArray());
        s.Driver.Click("DBBar(Clone)/Quick");
        // The quiz starts a little later, so the test waits until the first rack tile exists.
        s.WaitFor(() => s.Shows("RackArea/DragTile(Clone)"));
        Assert.Empty(Debug.exceptions);
        Assert.Equal("1/50", s.Text("QuestionNumber/Text"));
        string rack = Rack(s);
        // The rack is shown in sorted order, so it equals its own alphagram.
        Assert.Equal(Alphagram(rack), rack);
        // Counts the words in the list that the rack can spell; a rack of ACT would give 2.
        int anagrams = words.Take(60).Count(w => Alphagram(w) == rack);
        Assert.True(anagrams > 0, rack);
        Assert.Equal("Anagrams: 0 / " + anagrams, s.Text("NumAnagrams/Text"));
        Assert.Equal(("0", "0", ""), (s.Text("Correct/Text"), s.Text("Wrong/Text"), s.Text("AnswerArea/Text")));
    }

    [Fact]
    public void QuizFollowsItsSettingsAndEndsWhenTheTotalTimeRunsOut()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Three", "DOG", "CAT", "BEE");
        s.Driver.Click("DBBar(Clone)/Quiz");
        Assert.True(s.Shows("QuizSettings"));
        // Two questions with a total time of 1; the timer readings below show that this 1 means
        // one minute.
        s.Driver.Type("NumQuestions", "2");
        s.Driver.Type("TotalTime", "1");
        // An answer time of "-" hides the answer-time panel, as the check further down shows.
        s.Driver.Type("AnswerTime", "-");
        // After these three option clicks, the anagram count reads ??? and only the Wrong button
        // is left among the marking buttons.
        s.Driver.Click("DiffOpt/NumberHidden");
        s.Driver.Click("DiffOpt/Hints");
        s.Driver.Click("DiffOpt/Mark");
        s.Driver.Click("QuizSettings/Horizontal/StartButton");
        s.WaitFor(() => s.Shows("RackArea/DragTile(Clone)"));
        Assert.False(s.Shows("QuizSettings"));
        Assert.Equal("1/2", s.Text("QuestionNumber/Text"));
        Assert.Equal("Anagrams: 0 / ???", s.Text("NumAnagrams/Text"));
        Assert.False(s.Shows("HintButton") || s.Shows("CorrectButton") || s.Shows("CorrectAllButton") || s.Shows("SkipButton") || s.Shows("SkipAllButton"));
        Assert.True(s.Shows("WrongButton"));
        Assert.False(s.Shows("Quizzer/Horizontal/UpperPanel/AnswerTime"));
        s.Driver.Wait(1);
        // One second in, the one-minute timer has dropped to 00:5x.
        Assert.StartsWith("00:5", s.Text("Quizzer/Horizontal/UpperPanel/TotalTime/Text"));

        // At 58 seconds the quiz is still running; by 61 seconds it is over, so it ends when the
        // minute runs out.
        s.Driver.Wait(57);
        Assert.False(s.Shows("QuizComplete"));
        s.Driver.Wait(3);
        Assert.True(s.Shows("QuizComplete"));
        Assert.Equal("Oops, Quiz Over. Ran Outta Time...", s.Text("QuizComplete/QuizHeader"));
        Assert.Equal("00:00", s.Text("Quizzer/Horizontal/UpperPanel/TotalTime/Text"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void AnswerTimeWrongAndHintLimitsMarkWrongAndEndTheQuiz()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Three", "DOG", "CAT", "BEE");
        s.Driver.Click("DBBar(Clone)/Quiz");
        s.Driver.Type("NumQuestions", "3");
        s.Driver.Type("AnswerTime", "5");
        s.Driver.Type("WrongPerAnswer", "2");
        s.Driver.Type("WrongPerQuiz", "2");
        s.Driver.Type("HintsPerQuiz", "1");
        s.Driver.Click("QuizSettings/Horizontal/StartButton");
        s.WaitFor(() => s.Shows("RackArea/DragTile(Clone)"));

        // The one hint of the quiz; then the answer time runs out: wrong.
        s.Driver.Click("HintButton");
        // A hint puts one letter into the answer area.
        Assert.Equal(1, s.Text("AnswerArea/Text").Length);
        // The quiz allows one hint in all, so the button goes away after it.
        Assert.False(s.Shows("HintButton"));
        // At 4.5 seconds the 5-second answer time has not yet run out, so the first question is
        // still up.
        s.Driver.Wait(4.5f);
        Assert.Equal("1/3", s.Text("QuestionNumber/Text"));
        s.WaitFor(() => s.Text("QuestionNumber/Text") == "2/3");
        // The timed-out answer is counted as one wrong.
        Assert.Equal("1", s.Text("Wrong/Text"));

        // Two wrong words: the answer is marked wrong, and the quiz has had its two.
        string wrong = new string(Rack(s).Reverse().ToArray());
        Press(s, wrong);
        // The wrong word stays in the answer area for a moment; the second one is typed only after
        // it clears.
        s.WaitFor(() => s.Text("AnswerArea/Text") == "");
        Press(s, wrong);
        // The second wrong word reaches the limit of two for an answer and also the limit of two
        // for the quiz, so the quiz ends.
        s.WaitFor(() => s.Shows("QuizComplete"), 10);
        Assert.Equal("Oops, Quiz Over. Too Many Wrong Answers...", s.Text("QuizComplete/QuizHeader"));
        Assert.Equal(("0", "2", "1"), (s.Text("QuizComplete/Correct"), s.Text("QuizComplete/Wrong"), s.Text("QuizComplete/Hint")));
        // One X for the timed-out question and one for the question that ended the quiz.
        Assert.Equal("X\nX", s.Text("QuizComplete/Columns/ResultColumn"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void AnsweringCountsRightWordsAndSavesTheirCounts()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Pair", "ACT", "CAT");
        s.Driver.Click("DBBar(Clone)/Quick");
        s.WaitFor(() => s.Shows("RackArea/DragTile(Clone)"));
        // Both words share the alphagram ACT, so the single rack holds two anagrams.
        Assert.Equal(("1/2", "ACT", "Anagrams: 0 / 2"), (s.Text("QuestionNumber/Text"), Rack(s), s.Text("NumAnagrams/Text")));

        // Keys, Backspace, a click on the A tile, Recall.
        Press(s, "CA");
        Assert.Equal("CA", s.Text("AnswerArea/Text"));
        s.Driver.Key("Backspace");
        Assert.Equal("C", s.Text("AnswerArea/Text"));
        // Tile [0] of the rack ACT is the A, so clicking it puts back the letter that Backspace
        // removed.
        s.Driver.Click("RackArea/DragTile(Clone)[0]");
        Assert.Equal("CA", s.Text("AnswerArea/Text"));
        s.Driver.Click("RecallButton");
        Assert.Equal("", s.Text("AnswerArea/Text"));

        // A wrong word stays a moment, then the tiles return; nothing is counted.
        Press(s, "TCA");
        s.Driver.Wait(0.5f);
        Assert.Equal("TCA", s.Text("AnswerArea/Text"));
        s.WaitFor(() => s.Text("AnswerArea/Text") == "", 3);
        Assert.Equal("Anagrams: 0 / 2", s.Text("NumAnagrams/Text"));
        Assert.False(s.Shows("HistoryBar(Clone)"));

        Press(s, "CAT");
        // A right word gets a history bar whose label pads the word with a space on each side.
        Assert.Equal(" CAT ", s.Text("HistoryBar(Clone)/Label"));
        s.WaitFor(() => s.Text("AnswerArea/Text") == "", 3);
        // With one of the two anagrams found, the question stays open and Correct stays at 0.
        Assert.Equal(("1/2", "Anagrams: 1 / 2", "0"), (s.Text("QuestionNumber/Text"), s.Text("NumAnagrams/Text"), s.Text("Correct/Text")));
        Press(s, "ACT");
        // Finding the last anagram moves on to question 2, whose rack again takes ACT and CAT.
        s.WaitFor(() => s.Text("QuestionNumber/Text") == "2/2", 3);
        Assert.Equal(("1", "0", "Anagrams: 0 / 2"), (s.Text("Correct/Text"), s.Text("Wrong/Text"), s.Text("NumAnagrams/Text")));
        Assert.Equal(new[] { " ACT ", " CAT " }, s.Driver.FindAll("HistoryBar(Clone)/Label").ConvertAll(l => l.GetComponent<TMPro.TMP_Text>().text));

        // A wrong word before each answer: each gets half credit, too little for the question.
        foreach (string word in new[] { "ACT", "CAT" })
        {
            Press(s, "TCA");
            s.WaitFor(() => s.Text("AnswerArea/Text") == "", 3);
            Press(s, word);
            s.WaitFor(() => s.Text("AnswerArea/Text") == "" || s.Shows("QuizComplete"), 3);
        }
        s.WaitFor(() => s.Shows("QuizComplete"), 3);
        Assert.Equal("Quiz Complete!", s.Text("QuizComplete/QuizHeader"));
        // Question 1 was clean and counts as correct; question 2 had wrong words and counts as
        // wrong, even though every word in it is marked O.
        Assert.Equal(("1", "1", "0", "0"), (s.Text("QuizComplete/Correct"), s.Text("QuizComplete/Wrong"), s.Text("QuizComplete/Hint"), s.Text("QuizComplete/Skip")));
        // The time is parsed with the invariant culture so the decimal point reads the same on
        // every machine.
        Assert.True(float.Parse(s.Text("QuizComplete/Time"), System.Globalization.CultureInfo.InvariantCulture) > 0);
        // The complete screen lists the words in the order they were answered, padded like the
        // history labels.
        Assert.Equal(" CAT \n ACT \n ACT \n CAT ", s.Text("QuizComplete/Columns/WordColumn"));
        Assert.Equal("O\nO\nO\nO", s.Text("QuizComplete/Columns/ResultColumn"));

        // Seen, right, wrong, rank and score of each word, saved.
        s.WaitFor(() => File.ReadAllLines(s.Data("Databases", "Pair", "words03.txt")).All(l => l.Contains("_2_2_0_")));
        foreach (string line in File.ReadAllLines(s.Data("Databases", "Pair", "words03.txt")))
        {
            Word word = new Word(line);
            // Reads each saved line back through Word and checks the seen, right and wrong counts
            // along with the stored rank and score.
            Assert.Equal((2, 2, 0, 2, 144), (word.quizzed, word.correct, word.wrong, word.rank, word.score));
        }
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void AKeyTakesOnlyTheTilesOfTheRackShown()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Two", "SEAT", "AT");
        s.Driver.Click("DBBar(Clone)/Quick");
        // After a first round the rack has four tiles; the last two stay hidden behind the rack AT.
        AnswerAll(s, new[] { "SEAT", "AT" });
        s.Driver.Click("QuizComplete/Repeat");
        s.WaitFor(() => s.Shows("RackArea/DragTile(Clone)"));
        // The rack order after Repeat is not fixed; if SEAT comes first, it is answered so that
        // the AT rack follows.
        if (Rack(s) != "AT")
        {
            Press(s, "SEAT");
            s.WaitFor(() => Rack(s) == "AT", 3);
        }
        s.Driver.Click("RecallButton");
        // The rack AT has one T, so the second T press adds nothing, even if tiles from the
        // earlier rack are still hidden behind it.
        Press(s, "TT");
        Assert.Equal("T", s.Text("AnswerArea/Text"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void HintsSkipsAndMarksGiveEachAnswerItsResult()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Four", "EAST", "EATS", "SEAT", "TEAS");
        string[] answers = { "EAST", "EATS", "SEAT", "TEAS" };
        s.Driver.Click("DBBar(Clone)/Quiz");
        s.Driver.Type("NumQuestions", "1");
        s.Driver.Click("QuizSettings/Horizontal/StartButton");
        s.WaitFor(() => s.Shows("RackArea/DragTile(Clone)"));
        // The one question has four answers, all in the same rack.
        Assert.Equal("Anagrams: 0 / 4", s.Text("NumAnagrams/Text"));

        // A hint: the first letter of an answer; the answer still counts.
        s.Driver.Click("HintButton");
        // Keeps the answers not yet typed, so that each Finish call picks a different word.
        List<string> left = new List<string>(answers);
        Finish(s, left, 1);
        // Two hints reach the limit of two an answer: counted wrong.
        s.Driver.Click("HintButton");
        s.Driver.Click("HintButton");
        // Two hints put two letters in; that reaches the limit, so this answer counts as wrong
        // even though it is finished.
        Finish(s, left, 2);
        // SkipAll skips the two answers that are left and ends the one-question quiz.
        s.Driver.Click("SkipAllButton");
        s.WaitFor(() => s.Shows("QuizComplete"), 10);
        Assert.Equal("O\nX\n-\n-", s.Text("QuizComplete/Columns/ResultColumn"));
        // Any wrong answer makes the question wrong; Hint counts the three hint clicks and Skip
        // counts the two skipped answers.
        Assert.Equal(("0", "1", "3", "2"), (s.Text("QuizComplete/Correct"), s.Text("QuizComplete/Wrong"), s.Text("QuizComplete/Hint"), s.Text("QuizComplete/Skip")));

        // Repeat starts the tallies from zero: now there are no hints and one skip.
        Results(s, "SkipButton", "WrongButton", "CorrectAllButton");
        Assert.Equal("-\nX\nO\nO", s.Text("QuizComplete/Columns/ResultColumn"));
        Assert.Equal(("0", "1", "0", "1"), (s.Text("QuizComplete/Correct"), s.Text("QuizComplete/Wrong"), s.Text("QuizComplete/Hint"), s.Text("QuizComplete/Skip")));

        // WrongAll marks every answer that is left, here three.
        Results(s, "CorrectButton", "WrongAllButton");
        Assert.Equal("O\nX\nX\nX", s.Text("QuizComplete/Columns/ResultColumn"));
        // With every answer right, the question counts as correct.
        Results(s, "CorrectAllButton");
        Assert.Equal("O\nO\nO\nO", s.Text("QuizComplete/Columns/ResultColumn"));
        Assert.Equal(("1", "0"), (s.Text("QuizComplete/Correct"), s.Text("QuizComplete/Wrong")));
        // The words column holds all four anagrams; trimming and sorting them removes the spaces
        // and the answer order.
        Assert.Equal(answers, s.Text("QuizComplete/Columns/WordColumn").Split('\n').Select(w => w.Trim()).OrderBy(w => w));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void CompleteScreenRepeatsRegeneratesShowsTheWordsAndGoesBack()
    {
        using Session s = new Session();
        s.Start();
        string[] words = { "DOG", "CAT", "BEE" };
        s.CreateDatabase("Three", words);
        s.Driver.Click("DBBar(Clone)/Quiz");
        s.Driver.Type("NumQuestions", "2");
        s.Driver.Click("QuizSettings/Horizontal/StartButton");
        // Two questions drawn from three words, each a different word.
        List<string> asked = AnswerAll(s, words);
        Assert.Equal(2, asked.Distinct().Count());

        s.Driver.Click("QuizComplete/Repeat");
        Assert.Equal("1/2", s.Text("QuestionNumber/Text"));
        // Repeat asks the same two words again, though possibly in another order.
        Assert.Equal(asked.OrderBy(w => w), AnswerAll(s, words).OrderBy(w => w));
        Assert.Equal("2", s.Text("QuizComplete/Correct"));

        s.Driver.Click("QuizComplete/Regen");
        // Regen opens a prompt, and its Close button dismisses it without starting a quiz.
        Assert.True(s.Shows("RegenPrompt"));
        s.Driver.Click("RegenPrompt/Close");
        Assert.False(s.Shows("RegenPrompt"));
        // The same list: only the word not yet drawn is left.
        s.Driver.Click("QuizComplete/Regen");
        s.Driver.Click("RegenPrompt/Same");
        s.WaitFor(() => s.Shows("RackArea/DragTile(Clone)") && !s.Shows("QuizComplete"));
        // Only one word has not been drawn, so the regenerated quiz has a single question.
        Assert.Equal("1/1", s.Text("QuestionNumber/Text"));
        Assert.Equal(words.Except(asked), AnswerAll(s, words));
        // A refreshed list: all three words again.
        s.Driver.Click("QuizComplete/Regen");
        s.Driver.Click("RegenPrompt/Refresh");
        s.WaitFor(() => s.Shows("RackArea/DragTile(Clone)") && !s.Shows("QuizComplete"));
        // Refresh draws from all three words again, so two questions are asked.
        Assert.Equal("1/2", s.Text("QuestionNumber/Text"));
        asked = AnswerAll(s, words);

        s.Driver.Click("QuizComplete/ViewWords");
        // The word view loads after a few frames, so the test waits for its title.
        s.WaitFor(() => s.Text("ViewTitle/Text") == "Current Quiz");
        Assert.True(s.Shows(s.Labelled("Header(Clone)", "Correct?")));
        List<string> columns = s.Driver.FindAll("WordView/Content/Columns/WordColumn(Clone)").ConvertAll(c => c.GetComponentInChildren<TMPro.TMP_Text>().text);
        // One column holds an O for each of the two right answers.
        Assert.Contains("O\nO\n", columns);
        // Another column lists the asked words in order, each followed by a newline.
        Assert.Contains(string.Join("", asked.Select(w => w + "\n")), columns);
        // Resuming closes the word view and returns to the complete screen.
        s.Driver.Click("ResumeQuizButton");
        Assert.False(s.Shows("ViewTitle"));
        Assert.True(s.Shows("QuizComplete"));

        // Back leaves the quizzer for the database list.
        s.Driver.Click("QuizComplete/Back");
        Assert.False(s.Shows("Quizzer"));
        Assert.True(s.Shows("DBList/CreateDBButton"));
        Assert.Empty(Debug.exceptions);
    }

    // The letters of the rack's tiles.
    private static string Rack(Session s)
    {
        // The tiles are counted first, and then each tile's text is read by its index suffix.
        int tiles = s.Driver.FindAll("RackArea/DragTile(Clone)").Count;
        return string.Concat(Enumerable.Range(0, tiles).Select(i => s.Text("RackArea/DragTile(Clone)[" + i + "]")));
    }

    /// <summary>
    /// Sorts the letters into char order, so "CAT" gives "ACT".
    /// </summary>
    private static string Alphagram(string word)
    {
        return new string(word.OrderBy(c => c).ToArray());
    }

    private static void Press(Session s, string letters)
    {
        // Sends one key for each character, so only plain letters can be typed with it.
        foreach (char letter in letters)
        {
            s.Driver.Key(letter.ToString());
        }
    }

    // Types the rest of an answer that starts with what the hints gave; checks they gave that many letters.
    private static void Finish(Session s, List<string> left, int hinted)
    {
        string given = s.Text("AnswerArea/Text");
        Assert.Equal(hinted, given.Length);
        // The first remaining answer that begins with the hinted letters; it is removed so that a
        // later call cannot pick it again.
        string answer = left.First(w => w.StartsWith(given));
        left.Remove(answer);
        // Types only the letters after the hinted ones.
        Press(s, answer.Substring(hinted));
        s.WaitFor(() => s.Text("AnswerArea/Text") == "", 3);
    }

    // Repeats the quiz and clicks each button for the next answer.
    private static void Results(Session s, params string[] buttons)
    {
        s.Driver.Click("QuizComplete/Repeat");
        foreach (string button in buttons)
        {
            s.Driver.Click(button);
            // The last click can end the quiz, so the wait also accepts the complete screen; the
            // short pause that follows spaces the clicks apart.
            s.WaitFor(() => s.Text("AnswerArea/Text") == "" || s.Shows("QuizComplete"), 10);
            s.Driver.Wait(0.1f);
        }
        s.WaitFor(() => s.Shows("QuizComplete"), 10);
    }

    // Answers each question with the word of its alphagram until the complete screen; the words asked.
    private static List<string> AnswerAll(Session s, string[] words)
    {
        List<string> asked = new List<string>();
        while (!s.Shows("QuizComplete"))
        {
            // Waits for an empty answer area and a rack before the rack is read.
            s.WaitFor(() => s.Text("AnswerArea/Text") == "" && s.Shows("RackArea/DragTile(Clone)"), 3);
            // First throws if no word fits the rack, which fails the test.
            string word = words.First(w => Alphagram(w) == Rack(s));
            asked.Add(word);
            Press(s, word);
            // The last answer opens the complete screen instead of clearing the answer area, and
            // the loop condition then stops.
            s.WaitFor(() => s.Text("AnswerArea/Text") == "" || s.Shows("QuizComplete"), 3);
        }
        Assert.Equal("Quiz Complete!", s.Text("QuizComplete/QuizHeader"));
        return asked;
    }
}
