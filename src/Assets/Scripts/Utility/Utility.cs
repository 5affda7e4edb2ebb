/*
 * Static helpers for letter games: character filtering and alphagram keys, letter counts and point
 * values, tilebag and board construction, and the pattern and letter-containment tests that search
 * filters use. It also converts between key codes and letters, tests points against rectangles,
 * and provides coroutines that fade or move UI elements. Apart from the shared letter-set
 * constants and score table, the methods keep no state and can be called in any order. The
 * IEnumerator methods do nothing until a caller steps them once per frame, for example with
 * StartCoroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Collections;
using TMPro;

/// <summary>
/// utility
/// </summary>
public class Utility : MonoBehaviour
{
    /// <summary>
    /// NUMBERS_RANGE also allows '-' so input like "3-7" for a range survives stripping.
    /// </summary>
    public const string NUMBERS_RANGE = "0123456789-";
    public const string NUMBERS = "0123456789";
    /// <summary>
    /// The vowel, light and heavy sets together cover A to Z exactly once (5 + 7 + 14 letters).
    /// POWER_TILES is a subset of the heavy set.
    /// </summary>
    public const string VOWELS = "AEIOU", LIGHT_CONSONANTS = "DGLNRST", HEAVY_CONSONANTS = "BCFHMPVWYKJXQZ", POWER_TILES = "KJXQZ";

    /// <summary>
    /// Scales the rect uniformly by the smaller of the width and height screen ratios, so it fits
    /// the screen without distortion. With stretch, leftover screen space is converted back to
    /// unscaled units and added to sizeDelta. Example: a 1000x500 rect on a 2000x2000 screen gets
    /// ratio min(2, 4) = 2 and scales to 2000x1000. It then gains (2000 - 1000) / 2 = 500 in
    /// height, becoming 1000x1000 and filling the screen.
    /// </summary>
    public static void ResizeBG(RectTransform resizer, bool stretch)
    {
        float width = resizer.sizeDelta.x;
        float height = resizer.sizeDelta.y;

        float wid = Screen.width;
        float hi = Screen.height;

        float ratio = 1f;
        float wRat = wid / width;
        float hRat = hi / height;

        ratio = Mathf.Min(wRat, hRat);
        resizer.localScale = new Vector3(ratio, ratio, ratio);

        if (stretch)
        {
                float extraHeight = 0f;
                float extraWidth = 0f;

            width *= ratio;
            height *= ratio;

                if (height < hi)
                {
                    // Divided by ratio because sizeDelta is in the rect's own units, which
                    // localScale then multiplies.
                    extraHeight = (hi - height) / ratio;
                }
                if (width < wid)
                {
                    extraWidth = (wid - width) / ratio;
                }


                if (extraHeight != 0 || extraWidth != 0)
                {
                    Vector2 rD = resizer.sizeDelta;
                    rD.x += extraWidth;
                    rD.y += extraHeight;
                    resizer.sizeDelta = rD;
                    Debug.Log(rD);
                }
        }


    }

    /// <summary>
    /// Strips string of all characters not in chkString
    /// </summary>
    /// <param name="inputStr">input string</param>
    /// <param name="chkString">Characters to look for</param>
    public static string Strip(string inputStr, string chkString)
    {
        // Keeps matching characters in their input order, duplicates included; an empty chkString
        // gives an empty result. Example: Strip("1a-2", NUMBERS) gives "12".
        string ans = "";//easy way

        for (int i = 0; i < inputStr.Length; i++)
        {
            if (chkString.Contains(inputStr[i]))
            {
                ans += inputStr[i];
            }
        }

        return ans;
    }

    /// <summary>
    /// Like Strip, but each disallowed character becomes sep instead of vanishing, and spaces are
    /// dropped entirely. Example: "AB C!" with chkString "ABC" and sep ',' gives "ABC,".
    /// </summary>
    public static string StripSeparator(string inputStr, string chkString, char sep)
    {
        string ans = "";//easy way

        for (int i = 0; i < inputStr.Length; i++)
        {
            if (inputStr[i] != ' ') {
                if (chkString.Contains(inputStr[i]))
                {
                    ans += inputStr[i];
                }
                else {
                    ans += sep;
                }
            }
        }

        return ans;
    }

    /// <summary>
    /// Sorts characters by char code and drops newlines, so every anagram of a word yields the same
    /// key. Example: "TEA" and "EAT" both give "AET".
    /// </summary>
    public static string Alphagram(string str)
    {
        List<char> chars = new List<char>();
        chars.AddRange(str.ToCharArray());
        chars.Sort();
        int i;
        string retVal = "";
        for (i = 0; i < chars.Count; i++)
        {
            if(chars[i] != '\n')
                retVal += chars[i];
        }
        return retVal;
    }
    
    /// <summary>
    /// Indexed by letter minus 'A', 26 entries. The values equal the second argument given to each
    /// letter in EnglishTilebag, so a change to one should be mirrored in the other.
    /// </summary>
    public static int[] ENGLISH_SCRABBLE_VALUES =
        {1, 3, 3, 2, 1, 4, 2, 4, 1, 8, 5, 1, 3, 1, 1, 3, 10, 1, 1, 1, 1, 4, 4, 8, 4, 10};

    #region Tilebags
    /// <summary>
    /// Generate tilebag from str
    /// </summary>
    /// <param name="str">tilebag name</param>
    public static Tilebag GenerateTilebag(string str)
    {
        // Any other name, null included, falls back to the English bag.
        switch (str)
        {
            case "Japanese": return JapaneseTilebag();
            case "English":
            default: return EnglishTilebag();
        }
    }
    public static Tilebag EnglishTilebag()
    {
        Tilebag ans = new Tilebag("English");

        ans.AddTileInfoFast("A", 1, 9);
        ans.AddTileInfoFast("B", 3, 2);
        ans.AddTileInfoFast("C", 3, 2);
        ans.AddTileInfoFast("D", 2, 4);
        ans.AddTileInfoFast("E", 1, 12);
        ans.AddTileInfoFast("F", 4, 2);
        ans.AddTileInfoFast("G", 2, 3);
        ans.AddTileInfoFast("H", 4, 2);
        ans.AddTileInfoFast("I", 1, 9);
        ans.AddTileInfoFast("J", 8, 1);
        ans.AddTileInfoFast("K", 5, 1);
        ans.AddTileInfoFast("L", 1, 4);
        ans.AddTileInfoFast("M", 3, 2);
        ans.AddTileInfoFast("N", 1, 6);
        ans.AddTileInfoFast("O", 1, 8);
        ans.AddTileInfoFast("P", 3, 2);
        ans.AddTileInfoFast("Q", 10, 1);
        ans.AddTileInfoFast("R", 1, 6);
        ans.AddTileInfoFast("S", 1, 4);
        ans.AddTileInfoFast("T", 1, 6);
        ans.AddTileInfoFast("U", 1, 4);
        ans.AddTileInfoFast("V", 4, 2);
        ans.AddTileInfoFast("W", 4, 2);
        ans.AddTileInfoFast("X", 8, 1);
        ans.AddTileInfoFast("Y", 4, 2);
        ans.AddTileInfoFast("Z", 10, 1);
        ans.AddTileInfoFast("" + '?', 0, 2);

        return ans;
    }

    public static Tilebag JapaneseTilebag()
    { //https://commons.wikimedia.org/wiki/File:Standard_distribution_of_kana_tiles.jpg
        // The bag names itself "Hiragana" even though GenerateTilebag selects it with "Japanese".
        // Entries are grouped by rising second argument, as the point comments mark.
        Tilebag ans = new Tilebag("Hiragana");

        ans.AddTileInfoFast("う", 1, 10);
        ans.AddTileInfoFast("ん", 1, 9);
        ans.AddTileInfoFast("い", 1, 8);
        ans.AddTileInfoFast("し", 2, 6);
        ans.AddTileInfoFast("く", 2, 5);
        ans.AddTileInfoFast("き", 2, 5);
        ans.AddTileInfoFast("か", 2, 5);
        ans.AddTileInfoFast("ょ", 2, 5);
        ans.AddTileInfoFast("り", 2, 5);
        ans.AddTileInfoFast("る", 2, 5);
        ans.AddTileInfoFast("じ", 3, 4);
        ans.AddTileInfoFast("こ", 3, 4);
        ans.AddTileInfoFast("つ", 3, 4);
        ans.AddTileInfoFast("ゅ", 3, 4);
        ans.AddTileInfoFast("ち", 3, 4);
        ans.AddTileInfoFast("せ", 3, 4);
        ans.AddTileInfoFast("た", 3, 4);
        ans.AddTileInfoFast("て", 3, 3);
        ans.AddTileInfoFast("と", 3, 3);
        ans.AddTileInfoFast("す", 3, 3);
        ans.AddTileInfoFast("け", 3, 3);
        ans.AddTileInfoFast("さ", 3, 3);
        ans.AddTileInfoFast("っ", 3, 3);
        ans.AddTileInfoFast("が", 3, 3);
        ans.AddTileInfoFast("ま", 4, 3);//4 point tiles
        ans.AddTileInfoFast("な", 4, 3);
        ans.AddTileInfoFast("お", 4, 3);
        ans.AddTileInfoFast("み", 4, 3);
        ans.AddTileInfoFast("あ", 4, 3);
        ans.AddTileInfoFast("え", 4, 3);
        ans.AddTileInfoFast("に", 4, 3);
        ans.AddTileInfoFast("ら", 4, 3);
        ans.AddTileInfoFast("は", 4, 3);
        ans.AddTileInfoFast("れ", 4, 3);
        ans.AddTileInfoFast("の", 4, 3);
        ans.AddTileInfoFast("そ", 4, 3);
        ans.AddTileInfoFast("め", 4, 3);
        ans.AddTileInfoFast("ひ", 4, 3);
        ans.AddTileInfoFast("ど", 4, 3);
        ans.AddTileInfoFast("ゃ", 4, 3);
        ans.AddTileInfoFast("も", 5, 2);//5 point tiles
        ans.AddTileInfoFast("だ", 5, 2);
        ans.AddTileInfoFast("わ", 5, 2);
        ans.AddTileInfoFast("ふ", 5, 2);
        ans.AddTileInfoFast("げ", 5, 2);
        ans.AddTileInfoFast("ぶ", 5, 2);
        ans.AddTileInfoFast("よ", 5, 2);
        ans.AddTileInfoFast("ぎ", 5, 2);
        ans.AddTileInfoFast("ば", 5, 2);
        ans.AddTileInfoFast("や", 5, 2);
        ans.AddTileInfoFast("ご", 5, 2);
        ans.AddTileInfoFast("ろ", 5, 2);
        ans.AddTileInfoFast("む", 5, 2);
        ans.AddTileInfoFast("び", 5, 2);
        ans.AddTileInfoFast("ぼ", 5, 2);
        ans.AddTileInfoFast("ね", 5, 2);
        ans.AddTileInfoFast("ほ", 5, 2);
        ans.AddTileInfoFast("で", 6, 2);
        ans.AddTileInfoFast("ぐ", 6, 2);
        ans.AddTileInfoFast("ぜ", 6, 2);
        ans.AddTileInfoFast("ゆ", 6, 2);
        ans.AddTileInfoFast("ざ", 6, 2);
        ans.AddTileInfoFast("ず", 6, 2);
        ans.AddTileInfoFast("へ", 8, 1);
        ans.AddTileInfoFast("べ", 8, 1);
        ans.AddTileInfoFast("ぞ", 8, 1);
        ans.AddTileInfoFast("を", 10, 1);
        ans.AddTileInfoFast("ぱ", 10, 1);
        ans.AddTileInfoFast("づ", 15, 1);
        ans.AddTileInfoFast("ぬ", 15, 1);
        ans.AddTileInfoFast("ぽ", 15, 1);
        ans.AddTileInfoFast("ぷ", 15, 1);
        ans.AddTileInfoFast("ぴ", 15, 1);
        ans.AddTileInfoFast("ぺ", 15, 1);
        ans.AddTileInfoFast("ぢ", 15, 1);
        ans.AddTileInfoFast("" + '?', 0, 2);

        return ans;
    }

    #endregion

    #region Boards
    /// <summary>
    /// Generate board from input string
    /// </summary>
    /// <param name="str">board name</param>
    /// <returns></returns>
    public static Board GenerateBoard(string str)
    {
        // Every name, known or not, yields the same standard board.
        switch (str)
        {
            case "Standard":
            case "English": return StandardBoard();
            default: return StandardBoard();
        }
    }

    public static Board StandardBoard()
    {
        // Each premium is a MultiplyLetter or MultiplyWord square with factor 2 or 3.
        BoardSquareInfo DL = new BoardSquareInfo(BoardSquareType.MultiplyLetter, 2, 0);
        BoardSquareInfo DW = new BoardSquareInfo(BoardSquareType.MultiplyWord, 2, 0);
        BoardSquareInfo TL = new BoardSquareInfo(BoardSquareType.MultiplyLetter, 3, 0);
        BoardSquareInfo TW = new BoardSquareInfo(BoardSquareType.MultiplyWord, 3, 0);
        // The grid is 15 by 15, with the starting square at the centre (7, 7), which is also set
        // to double word.
        Board board = new Board("Standard", 15, 15);
        board.starterX = 7;
        board.starterY = 7;

        board.Set(7, 7, DW);

        // Every coordinate passed to MirrorSet has y <= x <= 7, which is one eighth of the grid.
        // Filling the rest of the board is left to MirrorSet with the true argument.
        board.MirrorSet(0, 0, TW, true);
        board.MirrorSet(7, 0, TW, true);

        board.MirrorSet(3, 0, DL, true);
        board.MirrorSet(5, 1, TL, true);
        board.MirrorSet(6, 2, DL, true);
        board.MirrorSet(7, 3, DL, true);
        board.MirrorSet(5, 5, TL, true);
        board.MirrorSet(6, 6, DL, true);

        board.MirrorSet(1, 1, DW, true);
        board.MirrorSet(2, 2, DW, true);
        board.MirrorSet(3, 3, DW, true);
        board.MirrorSet(4, 4, DW, true);
        board.MirrorSet(7, 7, DW, true);

        return board;
    }
    
    #endregion
    


    #region character
    /// <summary>
    /// Returns whole hours from previous to current, rounded down, or zero when previous is not
    /// earlier. Example: 90 minutes apart gives 1.
    /// </summary>
    public static int HoursPassed(DateTime current, DateTime previous)
    {
        TimeSpan span = current.Subtract(previous);
        double hours = span.TotalHours;
        if (hours > 0)
        {
            return Mathf.FloorToInt((int)hours);
        }
        return 0;
    }

    

    /// <summary>
    /// Copies the alphagram's linked words into the question and stores their count as the anagram
    /// count, so an alphagram with no linked words gives 0.
    /// </summary>
    public static Question GenerateQuestion(Alphagram alpha)
    {
        Question ans = new Question(alpha);
        ans.words.AddRange(alpha.linkedWords);
        ans.numAnagrams = ans.words.Count;

        return ans;
    }

    /// <summary>
    /// A pattern match implementation for scrabblewords
    /// </summary>
    /// <param name="filter">What is being searched for</param>
    /// <param name="word">What to search</param>
    /// <returns>If word matches pattern</returns>
    public static bool PatternMatch(SearchFilter filter, string word)
    {
        // Greedy wildcard match that backtracks to the most recent '*'. '?' matches any one
        // letter, '*' matches any run including none, and other characters must equal the letter
        // exactly. On a mismatch, the match restarts after the last '*' with that star taking one
        // more letter, and it fails when no star can stretch further. Example: for "A*E" on
        // "ABLE", A matches and the star starts at position 1. E fails against B and then L as the
        // star grows, then matches the final E, so the result is true.
        int j, k = -1;
        string realPat = filter.input;
        int alpha = 0, kAlpha = 0;
        // The loop continues past the pattern's end so leftover letters must be absorbed by a
        // star. It also continues past the word's end so trailing pattern characters are checked:
        // trailing '*'s pass and anything else fails.
        for (j = 0; j < realPat.Length || alpha < word.Length; j++)
        {
            if (j < realPat.Length && realPat[j] == '*')
            {// *, takes no letter yet; k is the last *, kAlpha the letter its run ends at
                k = j;
                kAlpha = alpha;
            }
            else if (j < realPat.Length && alpha < word.Length && (realPat[j] == '?' || realPat[j] == word[alpha]))
                alpha++;// alpha points to my next letter
            else if (k >= 0 && kAlpha < word.Length)
            {// the last * takes one more letter, and the match goes on from there
                // j is set back to the star itself, and the loop's j++ then moves it to the
                // character after it.
                j = k;
                alpha = ++kAlpha;
            }
            else return false;
        }
        return true;
    }

    /// <summary>
    /// Simple implementation of contains
    /// </summary>
    /// <param name="word"> Length of Letters(Ex. "AA") </param>
    /// <param name="match"> Required Letters(Ex. "A" in Example) </param>
    /// <returns> True if Contains, False if not Contains </returns>
    public static bool Contains(string word, string match)
    {
        // Multiset containment: each letter of match is found and removed from a working copy of
        // word, so repeated letters need repeated copies. Example: "AAB" contains "AA" but not
        // "ABB". Longer matches fail early, and an empty match returns true.
        if (match.Length > word.Length) return false;

        var myWord = new List<char>();
        myWord.AddRange(word.ToCharArray());

        for (int i = 0; i < match.Length; i++)
        {
            int index = myWord.IndexOf(match[i]);
            if (index >= 0)
            {
                myWord.RemoveAt(index);
            }
            else return false;
        }
        return true;
    }
    #endregion

    #region ...Scrabble
    /// <summary>
    /// Sums the letters once and caches the result in word.value, with a negative value meaning not
    /// yet computed. Only 'A'-'Z' count, so lowercase letters and '?' add 0. Example: "QI" is 10 +
    /// 1 = 11.
    /// </summary>
    public static int EnglishScrabbleWordValue(Word word)
    {
        if (word.value < 0)
        {
            word.value = 0;
            for (int i = 0; i < word.word.Length; i++)
            {
                char c = word.word[i];
                if (c >= 'A' && c <= 'Z')
                {
                    word.value += ENGLISH_SCRABBLE_VALUES[c - 'A'];
                }
            }
        }
        return word.value;
    }

    #region consonants
    public static int NumberOfVowels(string word)
    {
        int retVal = 0;
        for (int i = 0; i < word.Length; i++)
        {
            if (VOWELS.Contains(word[i]))
            {
                retVal++;
            }
        }
        return retVal;
    }
    /// <summary>
    /// Counts everything outside AEIOU, so '?' and lowercase letters count as consonants here. The
    /// light and heavy counts added together can therefore be lower.
    /// </summary>
    public static int NumberOfConsonants(string word)
    {
        return word.Length - NumberOfVowels(word);
    }

    public static int NumberOfLightConsonants(string word)
    {
        int retVal = 0;
        for (int i = 0; i < word.Length; i++)
        {
            if (LIGHT_CONSONANTS.Contains(word[i]))
            {
                retVal++;
            }
        }
        return retVal;
    }

    public static int NumberOfHeavyConsonants(string word)
    {
        int retVal = 0;
        for (int i = 0; i < word.Length; i++)
        {
            if (HEAVY_CONSONANTS.Contains(word[i]))
            {
                retVal++;
            }
        }
        return retVal;
    }

    /// <summary>
    /// These letters also count in NumberOfHeavyConsonants, because POWER_TILES is a subset of
    /// HEAVY_CONSONANTS.
    /// </summary>
    public static int NumberOfPowerTiles(string word)
    {
        int retVal = 0;
        for (int i = 0; i < word.Length; i++)
        {
            if (POWER_TILES.Contains(word[i]))
            {
                retVal++;
            }
        }
        return retVal;
    }
    #endregion consonants

    #endregion

    #region unity
    /// <summary>
    /// Relies on KeyCode.A through KeyCode.Z being consecutive, so the offset from A maps straight
    /// to a letter; any other key gives '?'.
    /// </summary>
    public static char KeyCodeToLetterChar(KeyCode code)
    {
        int a = (int)KeyCode.A;
        int z = (int)KeyCode.Z;
        int chr = (int)code;
        if (chr >= a && chr <= z)
        {
            return (char)('A' + (chr - a));
        }
        return '?';
    }

    /// <summary>
    /// Only uppercase 'A'-'Z' map to a key; lowercase letters and everything else give
    /// KeyCode.None.
    /// </summary>
    public static KeyCode LetterCharToKeyCode(char c)
    {
        int A = 'A';
        int Z = 'Z';
        int chr = c;
        if (chr >= A && chr <= Z)
        {
            return (KeyCode)((int)KeyCode.A + (chr - A));
        }
        return KeyCode.None;
    }

    /// <summary>
    /// Is pos.x and pos.y insde simple rectangle from (parent.position.x - parent.sizeDelta.x * parent.pivot.x) 
    /// and (parent.position.x - parent.sizeDelta.x * parent.pivot.x)
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static bool Inside(Vector2 pos, RectTransform parent)
    {
        // Left = x - width * pivot.x and right = x + width * (1 - pivot.x), and the vertical edges
        // follow the same rule; points on an edge count as inside. Example: position x 200, width
        // 100 and pivot 0.5 span 150 to 250. sizeDelta is used as-is, with no scale applied.
        Vector2 size;
        Vector2 Pivot= parent.pivot;
        Vector2 Pos = (Vector2) parent.position;
        size = parent.sizeDelta;
        if (pos.x >= (Pos.x - size.x * Pivot.x) && pos.x <= (Pos.x + size.x * (1 - Pivot.x)) && pos.y >= (Pos.y - size.y * Pivot.y) && pos.y <= (Pos.y + size.y * (1 - Pivot.y)))
        {
            return true;
        }
        return false;
    }

    public static bool Inside(Vector2 pos, RectTransform parent, RectTransform offset)
    {
        Vector2 size;
        Vector2 Pivot = parent.pivot;
        Vector2 Pos = (Vector2)parent.position;
        // Shifts the parent's reference point by the offset rect's anchoredPosition plus its size
        // times its pivot, then runs the same edge test.
        Pos.x += offset.anchoredPosition.x + offset.sizeDelta.x * offset.pivot.x;
        Pos.y += offset.anchoredPosition.y + offset.sizeDelta.y * offset.pivot.y;
        size = parent.sizeDelta;
        if (pos.x >= (Pos.x - size.x * Pivot.x) && pos.x <= (Pos.x + size.x * (1 - Pivot.x)) && pos.y >= (Pos.y - size.y * Pivot.y) && pos.y <= (Pos.y + size.y * (1 - Pivot.y)))
        {
            return true;
        }
        return false;
    }
    #endregion

    #region fanCy
    public static void SetAlpha(Image img, float a)
    {
        // Color is a struct, so it is copied, changed and assigned back; only alpha changes.
        Color col = img.color;
        col.a = a;
        img.color = col;
    }

    public static void SetAlpha(TextMeshProUGUI txt, float a)
    {
        Color col = txt.color;
        col.a = a;
        txt.color = col;
    }

    /// <summary>
    /// Raises alpha by speed per second each frame and clamps it at alp. If alpha is already at or
    /// above alp, nothing changes and the routine just waits a frame. The colour is read once at
    /// the start, so RGB changes made elsewhere during the fade are overwritten. Example: from 0
    /// with speed 2, it reaches 1 in about half a second.
    /// </summary>
    public static IEnumerator Fadein(Image image, float alp = 1f, float speed = 1f) //increase alpha to alp 
    {
        var color = image.color;
        while (color.a < alp)
        {
            color.a += speed * Time.deltaTime;
            if (color.a >= alp)
                color.a = alp;
            image.color = color;
            yield return null;

        }
        yield return null;
    }

    /// <summary>
    /// Mirror of Fadein: lowers alpha by speed per second and clamps it at alp, changing nothing if
    /// alpha is already at or below alp.
    /// </summary>
    public static IEnumerator Fadeout(Image image, float alp = 0f, float speed = 1f) //decrease alpha to alp 
    {
        var color = image.color;
        while (color.a > alp)
        {
            color.a -= speed * Time.deltaTime;
            if (color.a <= alp)
                color.a = alp;
            image.color = color;
            yield return null;

        }
        yield return null;
    }

    /// <summary>
    /// Moves at a constant velocity of (target - start) * speed per second for 1 / speed seconds,
    /// so the trip time does not depend on distance. The last frame snaps exactly to target to
    /// absorb frame-time overshoot. Example: speed 2 covers double the distance per second for 0.5
    /// seconds.
    /// </summary>
    public static IEnumerator MoveTo(RectTransform rect, Vector2 target, float speed = 1f)
    {
        Vector2 pos = rect.anchoredPosition; //vectors
        var movex = target.x - pos.x; //direction
        var movey = target.y - pos.y; //direction
        movex *= speed;
        movey *= speed;

        float time = 1f/speed;
        while (time > 0)
        {
            pos.x += movex * Time.deltaTime;
            pos.y += movey * Time.deltaTime;

            time -= Time.deltaTime;

            if (time <= 0)
            {
                pos.x = target.x;
                pos.y = target.y;
            }

            rect.anchoredPosition = pos;
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Negative times get a leading minus and are formatted from their absolute value, and minutes
    /// are not wrapped into hours. Example: -75.5 gives "-01:15" and 3725 gives "62:05".
    /// </summary>
    public static string SecondsToTime(float sec)
    {
        int dir = 1;
        if(sec < 0)
        {
            dir = -1;
            sec = Mathf.Abs(sec);
        }
        int min = Mathf.FloorToInt(sec / 60);
        int second = Mathf.FloorToInt(sec - min * 60f);

        if (dir == -1)
            return "-" + AddZeros(min, 2) + ":" + AddZeros(second, 2);
        else
            return AddZeros(min, 2) + ":" + AddZeros(second, 2);
    }

    /// <summary>
    /// Left-pads with zeros up to length; longer numbers are returned unchanged. Example: (7, 2)
    /// gives "07" and (123, 2) gives "123".
    /// </summary>
    public static string AddZeros(int number, int length)
    {
        string ans = number + "";
        while (ans.Length < length)
        {
            ans = "0" + ans;
        }
        return ans;
    }

    #endregion
}
