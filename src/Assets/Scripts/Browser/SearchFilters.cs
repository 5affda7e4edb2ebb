/*
 * Describes one search filter: a command naming which word property to test, a comparison
 * operator, not/and flags, text input and two numbers. SaveString and LoadString turn the saved
 * fields into one underscore-joined string and back, in a fixed field order. The string and copy
 * constructors both rebuild useNumber from the command. Static helpers turn the two enums into
 * display labels whose array index equals the enum's integer value.
 */
using System.Collections.Generic;
using UnityEngine;

public class SearchFilter
{
    public SearchFilterCommand command;
    public SearchFilterOperator opcode;

    public bool not;
    public bool and;
    public int wildcards; //only one user
    /// <summary>
    /// Derived from command rather than saved; LoadString and the copy constructor set it by the
    /// same rule.
    /// </summary>
    public bool useNumber;
    public string input;
    public string inputWithoutWildcards;

    public int firstNumber;
    public int secondNumber;

    public List<string> patternMatch; //a mask
    public int minLength;
    public int maxLength;//these 2 should only be used for wildcards

    //not used for database
    public SearchFilter() { command = SearchFilterCommand.Anagram; opcode = SearchFilterOperator.Equal; }
    /// <summary>
    /// Delegates to LoadString, so a string with fewer than seven '_' parts throws
    /// IndexOutOfRangeException, and a non-numeric or non-bool part throws FormatException.
    /// </summary>
    public SearchFilter(string str) { LoadString(str); }
    public SearchFilter(SearchFilter filter)
    {
        // Copies the same fields SaveString writes, then recomputes useNumber.
        command = filter.command;
        opcode = filter.opcode;

        not = filter.not;
        and = filter.and;

        input = filter.input;

        firstNumber = filter.firstNumber;
        secondNumber = filter.secondNumber;
        // Commands declared from Order onward, other than Tag, are numeric. Because the test uses
        // declaration order, the entries after Tag (FrontToBack onward) also count. Example:
        // Length gives true, while Definition, declared before Order, gives false.
        if(command >= SearchFilterCommand.Order && command != SearchFilterCommand.Tag) { useNumber = true; }
        else { useNumber = false; }
    }

    public string SaveString()
    {
        // Fields are joined with '_' in the order LoadString reads them; enums are written as
        // integers and bools as True/False. Example: Length with Range, not false, and true, empty
        // input, 3 and 7 gives "11_4_False_True__3_7".
        string save = (int)command + "_" + (int)opcode + "_" + not + "_" + and + "_" + input + "_" + firstNumber + "_" + secondNumber;
        return save;
    }
    public void LoadString(string str)
    {
        // j walks the parts in the same order SaveString writes them, so the two methods must
        // change together.
        int j = 0;
        string[] divided = str.Split('_');
        command = (SearchFilterCommand)int.Parse(divided[j++]);
        opcode = (SearchFilterOperator)int.Parse(divided[j++]);
        not = bool.Parse(divided[j++]);
        and = bool.Parse(divided[j++]);
        input = divided[j++];
        firstNumber = int.Parse(divided[j++]);
        secondNumber = int.Parse(divided[j++]);

        // Recomputed here because useNumber is not part of the saved string.
        if (command >= SearchFilterCommand.Order && command != SearchFilterCommand.Tag) { useNumber = true; }
        else { useNumber = false; }
    }

    public static string[] GetSearchFilterCommands()
    {
        // Counts values 0 through Tag, so the entries declared after Tag get no label. The aliases
        // Wordlist and Hooks add no slots because they share Anagram's and Order's values.
        int num = (int)SearchFilterCommand.Tag+1;
        string[] results = new string[num];
        for (int i = 0; i < num; i++)
        {
            // Index i holds the label for command value i, so a selected index can be cast
            // straight back to the enum.
            results[i] = SearchFilterCommandString((SearchFilterCommand)i);
        }
        return results;
    }

    public static string[] GetSearchFilterOperators()
    {
        // Index i holds the symbol for operator value i, from Less (0) to More (5).
        int num = (int)SearchFilterOperator.More + 1;
        string[] results = new string[num];
        for (int i = 0; i < num; i++)
        {
            results[i] = SearchFilterOperatorString((SearchFilterOperator)i);
        }
        return results;
    }

    public static string SearchFilterCommandString(SearchFilterCommand comm)
    {
        // The case order here differs from the enum's; only the mapping matters. Hooks shares
        // Order's value and so gets "Order", and the commands after Tag fall through to the empty
        // default.
        switch (comm)
        {
            case SearchFilterCommand.Anagram: { return "Anagram"; }
            case SearchFilterCommand.Subanagram: { return "Subanagram"; }
            case SearchFilterCommand.Pattern: { return "Pattern"; }
            case SearchFilterCommand.Contains: { return "Contains Letters"; }
            case SearchFilterCommand.Length: { return "Length"; }
            case SearchFilterCommand.Value: { return "Point Value"; }
            case SearchFilterCommand.NumAnagrams: { return "Number Anagrams"; }

            case SearchFilterCommand.Vowels: { return "Vowels"; }
            case SearchFilterCommand.Consonants: { return "Consonants"; }
            case SearchFilterCommand.LightConsonants: { return "Light Consonants"; }
            case SearchFilterCommand.HeavyConsonants: { return "Heavy Consonants"; }
            case SearchFilterCommand.Order: { return "Order"; }
            case SearchFilterCommand.FrontHook: { return "Front Hooks"; }
            case SearchFilterCommand.BackHook: { return "Back Hooks"; }
            case SearchFilterCommand.FrontInner: { return "Remove Front"; }
            case SearchFilterCommand.BackInner: { return "Remove Back"; }

            case SearchFilterCommand.Seen: { return "Number Quizzed"; }
            case SearchFilterCommand.Right: { return "Number Correct"; }
            case SearchFilterCommand.Wrong: { return "Number Wrong"; }
            case SearchFilterCommand.Score: { return "Score"; }
            case SearchFilterCommand.Rank: { return "Rank"; }
            case SearchFilterCommand.Last: { return "Timestamp Contains"; }
            case SearchFilterCommand.Definition: { return "Definition Contains"; }
            case SearchFilterCommand.Tag: { return "Tag Contains"; }
            default: return "";
        }
    }

    public static string SearchFilterOperatorString(SearchFilterOperator op)
    {
        switch (op)
        {
            case SearchFilterOperator.Less: { return "<"; }
            case SearchFilterOperator.LessEqual: { return "<="; }
            case SearchFilterOperator.MoreEqual: { return ">="; }
            case SearchFilterOperator.Equal: { return "="; }
            case SearchFilterOperator.Range: { return "-"; }
            case SearchFilterOperator.More: { return ">"; }
            default: return "";
        }
    }
} //one word filter

/// <summary>
/// Declaration order carries meaning here. Saved filters store the integer value, useNumber
/// compares against Order's position, and the label array stops at Tag. Inserting or moving an
/// entry changes what existing saved strings mean.
/// </summary>
public enum SearchFilterCommand
{
    Anagram,
    Subanagram,
    Pattern,
    Contains,
    FrontHook,
    BackHook,
    FrontInner,
    BackInner,
    Last,
    Definition,
    Order,
    Length,
    Value,
    NumAnagrams,
    Vowels,
    Consonants,
    LightConsonants,
    HeavyConsonants,
    Seen,
    Right,
    Wrong,
    Score,
    Rank,
    Tag,
    FrontToBack,
    FrontSubset,
    BackToFront,
    BackSubset,
    Alphagram,
    /// <summary>
    /// Aliases rather than new values: Wordlist equals Anagram (0) and Hooks equals Order (10).
    /// </summary>
    Wordlist = Anagram,
    Hooks = Order
}

/// <summary>
/// Also saved as integers, so this order is part of the save format; GetSearchFilterOperators
/// relies on More being last.
/// </summary>
public enum SearchFilterOperator
{
    Less,
    LessEqual,
    MoreEqual,
    Equal,
    Range,
    More
}
