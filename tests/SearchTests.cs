/*
 * Open builds the shared six-word database and returns the session for the test to dispose. It
 * creates the database, rewrites words03.txt to give CAT and TEA quiz stats, starts again so the
 * changed file is read, then loads the database and opens the word view. Each test runs Search
 * from DatabaseSteps with a (rule, operator, input) triple and compares the space-separated words
 * that remain, checking the warning text where the input is refused.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static DatabaseSteps;

// The rules a search applies (WordCrow.FindWordsCRT), each group on the database of AT, CAT, ATE, EAT,
// TEA, RATE with definitions and tags in lower case; CAT and TEA have been quizzed, and CAT was last seen in 2020.
public class SearchTests
{
    private static Session Open()
    {
        Session s = new Session();
        s.Start();
        Create(s, "Six", Words, Definitions.Select(d => d.ToLower()).ToArray(), Tags.Select(t => t.ToLower()).ToArray());
        string file = s.Data("Databases", "Six", "words03.txt");
        // Every line is read as a Word and written back with SaveString, and only CAT and TEA have
        // their stats changed.
        File.WriteAllLines(file, File.ReadAllLines(file).Select(line =>
        {
            Word word = new Word(line);
            if (word.word == "CAT")
            {
                (word.quizzed, word.correct, word.wrong, word.rank, word.score, word.lastString) = (5, 4, 1, 2, 144, "2020-01-02 03:04:05");
            }
            if (word.word == "TEA")
            {
                (word.quizzed, word.correct, word.wrong, word.rank, word.score) = (3, 0, 2, 1, 120);
            }
            return word.SaveString();
        }));
        // Starting again makes the app read the rewritten file before it is loaded.
        s.Start();
        Load(s);
        View(s);
        return s;
    }

    [Fact]
    public void LetterRulesMatchAnagramsSubanagramsPatternsAndContainedLetters()
    {
        using Session s = Open();
        Assert.Equal("ATE EAT TEA", Search(s, ("Anagram", null, "tae")));
        // A ? stands for any one letter: it is C in CAT and E in ATE, EAT and TEA.
        Assert.Equal("ATE CAT EAT TEA", Search(s, ("Anagram", null, "?at")));
        Assert.Equal("AT ATE CAT EAT TEA", Search(s, ("Subanagram", null, "cate")));
        // The blank stands in for the E of "cate", so the result is the same as with it; RATE
        // would need two extra letters.
        Assert.Equal("AT ATE CAT EAT TEA", Search(s, ("Subanagram", null, "cat?")));
        // A pattern is matched from the first letter to the last; the word goes on past it only after a *.
        Assert.Equal("CAT EAT", Search(s, ("Pattern", null, "?at")));
        Assert.Equal("CAT EAT RATE", Search(s, ("Pattern", null, "?at*")));
        Assert.Equal("ATE RATE", Search(s, ("Pattern", null, "*te")));
        Assert.Equal("ATE RATE", Search(s, ("Pattern", null, "*?e")));
        // Words that hold both E and T, in any place.
        Assert.Equal("ATE EAT RATE TEA", Search(s, ("Contains Letters", null, "et")));
        Assert.Empty(Debug.exceptions);
        // A * takes as many letters as the rest of the pattern needs, past a first place that fails.
        using Session t = new Session();
        t.Start();
        Create(t, "Seats", new[] { "SEATS", "LIVING", "SINGING", "CATS", "SKIING", "SEAT" });
        View(t);
        // SEATS matches although its first S could also end the match.
        Assert.Equal("CATS SEATS", Search(t, ("Pattern", null, "*s")));
        // SINGING has an earlier ING at its second letter, which the * must go past to reach the
        // final one.
        Assert.Equal("LIVING SINGING SKIING", Search(t, ("Pattern", null, "*ing")));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void LengthTakesEachOperatorAndARange()
    {
        using Session s = Open();
        Assert.Equal("AT", Search(s, ("Length", "<", "3")));
        Assert.Equal("AT ATE CAT EAT TEA", Search(s, ("Length", "<=", "3")));
        Assert.Equal("ATE CAT EAT TEA", Search(s, ("Length", "=", "3")));
        Assert.Equal("ATE CAT EAT RATE TEA", Search(s, ("Length", ">=", "3")));
        Assert.Equal("RATE", Search(s, ("Length", ">", "3")));
        // The range "2 3" includes both ends.
        Assert.Equal("AT ATE CAT EAT TEA", Search(s, ("Length", "-", "2 3")));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void PointValueNumberOfAnagramsAndVowelsAreCounted()
    {
        using Session s = Open();
        // CAT and RATE are above three points.
        Assert.Equal("AT ATE EAT TEA", Search(s, ("Point Value", "<=", "3")));
        // ATE, EAT and TEA share one alphagram, so each has more than one anagram.
        Assert.Equal("ATE EAT TEA", Search(s, ("Number Anagrams", ">", "1")));
        Assert.Equal("AT CAT", Search(s, ("Vowels", "=", "1")));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void HooksAndRemoveMarksAreMatched()
    {
        using Session s = Open();
        // C and E in front of AT make CAT and EAT, both in the list.
        Assert.Equal("AT", Search(s, ("Front Hooks", null, "ce")));
        // R in front of ATE makes RATE.
        Assert.Equal("ATE", Search(s, ("Front Hooks", null, "r")));
        Assert.Equal("AT", Search(s, ("Back Hooks", null, "e")));
        // No word in the list makes a new word with a C added at the end.
        Assert.Equal("", Search(s, ("Back Hooks", null, "c")));
        // With y, the rule keeps words that stay words after losing their first letter: CAT and
        // EAT give AT, and RATE gives ATE.
        Assert.Equal("CAT EAT RATE", Search(s, ("Remove Front", null, "y")));
        // ATE minus its last letter gives AT.
        Assert.Equal("ATE", Search(s, ("Remove Back", null, "y")));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void DefinitionTagAndTimestampContainTheText()
    {
        using Session s = Open();
        Assert.Equal("ATE EAT", Search(s, ("Definition Contains", null, "meal")));
        Assert.Equal("CAT RATE TEA", Search(s, ("Tag Contains", null, "noun")));
        // CAT is the only word given a timestamp, set in Open.
        Assert.Equal("CAT", Search(s, ("Timestamp Contains", null, "2020")));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void QuizTalliesScoreAndRankAreCompared()
    {
        using Session s = Open();
        // The figures come from Open: CAT was quizzed 5 times with 4 right, and TEA had 2 wrong.
        Assert.Equal("CAT", Search(s, ("Number Quizzed", ">=", "5")));
        Assert.Equal("CAT", Search(s, ("Number Correct", "=", "4")));
        Assert.Equal("TEA", Search(s, ("Number Wrong", ">", "1")));
        // TEA's score of 120 lies in the range; CAT's 144 does not.
        Assert.Equal("TEA", Search(s, ("Score", "-", "100 130")));
        // CAT has rank 2 and so is left out; every other word ranks below it.
        Assert.Equal("AT ATE EAT RATE TEA", Search(s, ("Rank", "<", "2")));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void EmptyOrNegativeInputStopsTheSearchAndARangeTypedHighLowIsSwapped()
    {
        using Session s = Open();
        // A refused input leaves all six words listed and shows a warning.
        Assert.Equal("AT ATE CAT EAT RATE TEA", Search(s, ("Anagram", null, "")));
        Assert.Equal("Input cannot be empty.", s.Text("SearchFilter(Clone)/Warning"));
        Assert.Equal("AT ATE CAT EAT RATE TEA", Search(s, ("Length", "=", "-3")));
        Assert.Equal("Input cannot be negative.", s.Text("SearchFilter(Clone)/Warning"));
        // A lone minus sign is no number either.
        Assert.Equal("AT ATE CAT EAT RATE TEA", Search(s, ("Length", "=", "-")));
        Assert.Equal("Input cannot be negative.", s.Text("SearchFilter(Clone)/Warning"));
        Assert.Equal("AT ATE CAT EAT RATE TEA", Search(s, ("Length", "-", "- 3")));
        Assert.Equal("Input cannot be negative.", s.Text("SearchFilter(Clone)/Warning"));
        // "4 3" is read as 3 to 4; the fields are written back in order and the warning is
        // cleared.
        Assert.Equal("ATE CAT EAT RATE TEA", Search(s, ("Length", "-", "4 3")));
        Assert.Equal(("3", "4", ""), (s.Text("Dual/Low"), s.Text("Dual/High"), s.Text("SearchFilter(Clone)/Warning")));
        Assert.Empty(Debug.exceptions);
    }
}
