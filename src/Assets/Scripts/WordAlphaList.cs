/*
 * Stores a word-study list in buckets keyed by starting character, along with the Word record, its
 * quiz scoring and its '_'-separated text forms, and the Question and Quiz containers that draw
 * from it. WordAlphaListCondensed keeps three parallel lists, one entry per character, and every
 * add path that meets a new character appends to all three so their indices stay aligned. Saving
 * writes a header of per-character counts, then each alphagram followed by its linked words.
 * Loading reads that header first to size arrays, fills them by stored index, and then moves them
 * into lists with ArrayToList. Word.Answer and Word.Decay change rank and score, using a Listbox's
 * thresholds and rank table when one is given. Quiz hands out random Questions, moving each into
 * answered, and Prepare moves them back for another run.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using SimpleFileBrowser;
using TMPro;
using System.Collections;
using System.Linq;

#region WordAlphaList
/// <summary>
/// chars, lists and alphaLists are parallel: index i in each refers to the same starting character.
/// Because every method that meets a new character appends to all three, an index found with
/// chars.IndexOf can be used directly on either of the other two.
/// </summary>
public class WordAlphaListCondensed
{
    //contains all inputted Word and Alphagram objects
    //lists better organised -> only look for words with correct starting char
    public List<WordListCondensed> lists;
    public List<AlphagramListCondensed> alphaLists;
    public List<char> chars;

    public WordAlphaListCondensed()
    {
        lists = new List<WordListCondensed>();
        alphaLists = new List<AlphagramListCondensed>();
        chars = new List<char>();
    }

    /// <summary>
    /// Coroutine that appends the whole structure to the caller's list. First comes the character
    /// count, then each character's letter, word count and alphagram count, then each alphagram's
    /// save string followed by its linked words. For example, bucket 'A' with 3 words and 2
    /// alphagrams and bucket 'B' with 2 and 1 start the list as "2","A","3","2","B","2","1".
    /// LoadStringsCRT reads back exactly this order.
    /// </summary>
    public IEnumerator GetSaveStringsCRT(List<string> list, string saveString, App app)
    {
        int l = chars.Count;
        list.Add(l.ToString());
        int count = 0;
        int step = 5000;
        int total = 0;
        int i;
        for (i = 0; i < l; i++)
        {
            count = lists[i].words.Count;
            list.Add(chars[i].ToString());
            list.Add(count.ToString());
            list.Add(alphaLists[i].alphas.Count.ToString());
            // total is the word count summed over the word lists and serves only as the
            // denominator for the progress ratio.
            total += count;
        }
        count = 0;
        for (i = 0; i < alphaLists.Count; i++)
        {
            AlphagramListCondensed alphaL = alphaLists[i];
            int j;
            for (j = 0; j < alphaL.alphas.Count; j++)
            {
                Alphagram alpha = alphaL.alphas[j];
                list.Add(alpha.GetSaveString());
                //since each alpha save includes words, order is determined by alpha list
                int k;
                // Only the first alpha.number entries of linkedWords are written. A word is
                // therefore saved only through the alphagram it is linked to, and the file holds
                // words in alphagram order rather than word list order.
                for (k = 0; k < alpha.number; k++)
                {
                    list.Add(alpha.linkedWords[k].SaveStringListbox());
                    count++;
                    //also refresh dialog every 5000
                    if (count % step == 0)
                    {
                        // At every 5000th word the dialog is updated and the coroutine yields, so
                        // Unity can draw a frame before saving continues.
                        app.UpdateProgressDialog("Saved : " + (count + 1)
                            + " / " + total, 1.0f * count / total, saveString);
                        yield return null;
                    }
                }
            }
        }
        yield return null;
    }

    /// <summary>
    /// Rebuilds the structure from the layout GetSaveStringsCRT writes, starting at list[startInd].
    /// startInd is a copy, so the caller does not get the advanced position back. The header is
    /// read in full first so each bucket's arrays can be sized up front, which lets words and
    /// alphagrams be placed directly at their stored indices. Each Word is built with the given
    /// hours, so Decay runs on it while loading.
    /// </summary>
    public IEnumerator LoadStringsCRT(string[] list, int startInd, int hours, Listbox box, 
        string loadString, App app)
    {
        // Clearing all three lists first keeps them aligned with the header counts, with nothing
        // left over from before.
        chars.Clear();
        lists.Clear();
        alphaLists.Clear();
        int charCount = Int32.Parse(list[startInd]);
        startInd++;
        int step = 5000;
        char[] charArray = new char[charCount];
        int[] sizeArray = new int[charCount];
        int[] alphaLenArray = new int[charCount];
        int total = 0;
        for (int i = 0; i < charCount; i++)
        {
            // Only the first character of the letter entry is used.
            charArray[i] = list[startInd][0];
            startInd++;
            sizeArray[i] = Int32.Parse(list[startInd]);
            startInd++;
            alphaLenArray[i] = Int32.Parse(list[startInd]);
            startInd++;
            total += sizeArray[i];
        }
        chars.AddRange(charArray);
        //initialise the array of word and string objects
        for (int i = 0; i < charCount; i++)
        {
            // The sized constructors start runningCount at the loaded size, so any later Add
            // numbers new entries after the loaded block.
            lists.Add(new WordListCondensed(charArray[i], sizeArray[i]));
            alphaLists.Add(new AlphagramListCondensed(charArray[i], alphaLenArray[i]));
        }
        int wordsLoaded = 0;
        for (int i = 0; i < charCount; i++)
        {
            AlphagramListCondensed alphaL = alphaLists[i];
            int len = alphaLenArray[i];
            for (int j = 0; j < len; j++)
            {
                // The alphagram's slot j in its bucket is simply its position in the file.
                alphaL.alphaArray[j] = new Alphagram(list[startInd]);
                Alphagram alpha = alphaL.alphaArray[j];
                alpha.listIndex = j;
                alphaL.stringArray[j] = alpha.alpha;
                startInd++;
                //now load the words
                int k;
                for (k = 0; k < alpha.number; k++)
                {
                    //find the index for the words in parallel lists
                    char c = alpha.words[k][0];
                    int c_ind = chars.IndexOf(c);
                    // The slot comes from the alphagram's stored word index, so a bucket's words
                    // can arrive in any order and still land in their saved positions.
                    int w_ind = alpha.wordIndices[k];
                    lists[c_ind].wordArray[w_ind] = new Word(list[startInd], hours, box);
                    startInd++;
                    wordsLoaded++;
                    Word word = lists[c_ind].wordArray[w_ind];
                    lists[c_ind].stringArray[w_ind] = word.word;
                    word.wordIndex = w_ind;
                    word.linkedAlphagram = alpha;
                    alpha.linkedWords.Add(word);
                    //also check for updates every 5000 words
                    if (wordsLoaded % step == 0)
                    {
                        app.UpdateProgressDialog("Loaded : " + wordsLoaded
                            + " / " + total, 1.0f * wordsLoaded / total, loadString);
                        yield return null;
                    }
                }
            }
        }
        //Finally copy values into the given listbox
        for (int i = 0; i < charCount; i++)
        {
            // The arrays are copied into the listbox before ArrayToList runs, because ArrayToList
            // sets them to null.
            box.words.AddRange(lists[i].wordArray);
            box.alphas.AddRange(alphaLists[i].alphaArray);
            //convert arrays back into lists for convenience later
            lists[i].ArrayToList();
            alphaLists[i].ArrayToList();
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// The word is filed only under its first character, so w.word must be non-empty. When that
    /// character is new, an empty alphagram bucket is created as well so the parallel lists keep
    /// the same length.
    /// </summary>
    public void Add(Word w)
    {
        //don't need to check for duplicates -> that's in the listbox class
        //text files etc are now ordered by starting character
        //loading in will go much faster now as we can go straight to the list we require
        char c = w.word[0];
        int listInd = chars.IndexOf(c);
        if (listInd >= 0)
        {
            lists[listInd].Add(w);
        }
        else
        {
            WordListCondensed list = new WordListCondensed(c);
            AlphagramListCondensed alpha = new AlphagramListCondensed(c);
            list.Add(w);
            lists.Add(list);
            chars.Add(c);
            alphaLists.Add(alpha);
        }
    }

    /// <summary>
    /// Returns false only when the word's existing bucket already holds the same string. A new
    /// starting character means the bucket is empty, so the word is added without a check and true
    /// is returned.
    /// </summary>
    public bool AddWithCheck(Word w)
    {
        char c = w.word[0];
        int listInd = chars.IndexOf(c);
        if (listInd >= 0)
        {
            return lists[listInd].AddWithCheck(w);
        }
        else
        {
            WordListCondensed list = new WordListCondensed(c);
            AlphagramListCondensed alpha = new AlphagramListCondensed(c);
            list.Add(w);
            lists.Add(list);
            chars.Add(c);
            alphaLists.Add(alpha);
            return true;
        }
    }

    /// <summary>
    /// Searches only the bucket for the first character, by exact string. Returns null when that
    /// character has no bucket or the word is not in it.
    /// </summary>
    public Word Find(string w)
    {
        char c = w[0];
        int listInd = chars.IndexOf(c);
        if (listInd >= 0)
        {
            return lists[listInd].Find(w);
        }
        return null;

    }

    /// <summary>
    /// Treats ind as a position in the bucket's words list and returns whatever sits there, without
    /// comparing strings. An ind out of range throws.
    /// </summary>
    public Word FindWord(string w, int ind)
    {
        char c = w[0];
        int listInd = chars.IndexOf(c);
        if (listInd >= 0)
        {
            return lists[listInd].words[ind];
        }
        return null;
    }

    /// <summary>
    /// An alphagram is filed under the first character of its first word, not under its own first
    /// letter. Its bucket therefore depends on which anagram is listed first in a.words.
    /// </summary>
    public void Add(Alphagram a)
    {
        char c = a.words[0][0];
        int alphaInd = chars.IndexOf(c);
        if (alphaInd >= 0)
        {
            alphaLists[alphaInd].Add(a);
        }
        else
        {
            AlphagramListCondensed list = new AlphagramListCondensed(c);
            WordListCondensed wordList = new WordListCondensed(c);
            list.Add(a);
            alphaLists.Add(list);
            lists.Add(wordList);
            chars.Add(c);
        }
    }

    /// <summary>
    /// Uses the same filing rule as Add(Alphagram); only an existing bucket is searched for an
    /// equal alphagram string.
    /// </summary>
    public bool AddWithCheck(Alphagram a)
    {
        char c = a.words[0][0];
        int alphaInd = chars.IndexOf(c);
        if (alphaInd >= 0)
        {
            return alphaLists[alphaInd].AddWithCheck(a);
        }
        //i.e. if this alpha doesn't start with a particular char, then the 1st word isn't a duplicate
        //as this function is only run when adding a new word
        //similarly since this char wasn't already in chars, the word can't be a duplicate
        else
        {
            AlphagramListCondensed list = new AlphagramListCondensed(c);
            WordListCondensed wordList = new WordListCondensed(c);
            list.Add(a);
            alphaLists.Add(list);
            lists.Add(wordList);
            chars.Add(c);
            return true;
        }
    }

    /// <summary>
    /// An alphagram sits under the first letter of its first word, so any letter of this word may
    /// lead to it, and each letter's bucket is searched in turn for word.alphagram. For example, if
    /// the alphagram for "STOP" was filed through "POTS", it is found once the loop reaches 'P'.
    /// The first match is returned, and null if no bucket has it; a repeated letter repeats a
    /// search.
    /// </summary>
    public Alphagram FindAlpha(Word word)
    {
        //have to check each char for alphagram duplicates
        string w = word.word;
        for (int i = 0; i < w.Length; i++)
        {
            char c = w[i];
            int ind = chars.IndexOf(c);
            if (ind >= 0)
            {
                Alphagram alp = alphaLists[ind].Find(word.alphagram);
                if (alp != null)
                {
                    return alp;
                }
            }
        }
        return null;
    }
}

/// <summary>
/// Holds one starting character's words twice: as Word objects and as their strings at the same
/// indices. A string found with IndexOf therefore gives the position in words. The arrays are used
/// only during loading and are then moved into the lists.
/// </summary>
public class WordListCondensed
{
    public List<Word> words;
    public List<string> wordStrings;
    public char startingChar;
    //since lists will be sorted by word start char, just have to jump to correct portion of the list
    //and each portion will already be in the correct word order
    public Word[] wordArray;
    public string[] stringArray;
    /// <summary>
    /// runningCount is the next wordIndex to hand out.
    /// </summary>
    int runningCount;

    public WordListCondensed(char c)
    {
        startingChar = c;
        words = new List<Word>();
        wordStrings = new List<string>();
        runningCount = 0;
    }

    /// <summary>
    /// Used by LoadStringsCRT, which fills the arrays by index. runningCount starts at l so that
    /// later Adds follow the loaded block.
    /// </summary>
    public WordListCondensed(char c, int l)
    {
        startingChar = c;
        words = new List<Word>();
        wordStrings = new List<string>();
        wordArray = new Word[l];
        stringArray = new string[l];
        runningCount = l;
    }

    /// <summary>
    /// Records the word's position in this bucket as its wordIndex; there is no duplicate check.
    /// </summary>
    public void Add(Word w)
    {
        words.Add(w);
        wordStrings.Add(w.word);
        w.wordIndex = runningCount;
        runningCount++;
    }

    /// <summary>
    /// Checks for duplicates by exact string with a linear Contains, then adds the word the same
    /// way Add does.
    /// </summary>
    public bool AddWithCheck(Word w)
    {
        if (!wordStrings.Contains(w.word))
        {
            words.Add(w);
            wordStrings.Add(w.word);
            w.wordIndex = runningCount;
            runningCount++;
            return true;
        }
        return false;
    }

    public Word Find(string w)
    {
        int index = wordStrings.IndexOf(w);
        if (index >= 0)
        {
            return words[index];
        }
        return null;
    }

    /// <summary>
    /// Appends the arrays to the lists and drops them. The lists are empty after the sized
    /// constructor, so each word's list index equals the wordIndex it was loaded at. This can run
    /// only once per loaded bucket, because AddRange throws on the nulled arrays.
    /// </summary>
    public void ArrayToList()
    {
        words.AddRange(wordArray);
        wordStrings.AddRange(stringArray);
        wordArray = null;
        stringArray = null;
    }
}

/// <summary>
/// Mirrors WordListCondensed for alphagrams, keyed by the alphagram string, with listIndex taking
/// the place of wordIndex.
/// </summary>
public class AlphagramListCondensed
{
    public List<Alphagram> alphas;
    public List<string> alphaStrings;
    public char startingChar;
    //since lists will be sorted by word start char, just have to jump to correct portion of the list
    //and each portion will already be in the correct word order
    public Alphagram[] alphaArray;
    public string[] stringArray;
    int runningCount;

    public AlphagramListCondensed(char c)
    {
        startingChar = c;
        alphas = new List<Alphagram>();
        alphaStrings = new List<string>();
        runningCount = 0;
    }

    public AlphagramListCondensed(char c, int l)
    {
        startingChar = c;
        alphas = new List<Alphagram>();
        alphaStrings = new List<string>();
        alphaArray = new Alphagram[l];
        stringArray = new string[l];
        runningCount = l;
    }

    /// <summary>
    /// Sets listIndex to the next running position; there is no duplicate check.
    /// </summary>
    public void Add(Alphagram a)
    {
        alphas.Add(a);
        alphaStrings.Add(a.alpha);
        a.listIndex = runningCount;
        runningCount++;
    }

    /// <summary>
    /// Rejects an alphagram whose string is already in this bucket, using a linear Contains.
    /// </summary>
    public bool AddWithCheck(Alphagram a)
    {
        if (!alphaStrings.Contains(a.alpha))
        {
            alphas.Add(a);
            alphaStrings.Add(a.alpha);
            a.listIndex = runningCount;
            runningCount++;
            return true;
        }
        return false;
    }

    public Alphagram Find(string a)
    {
        int index = alphaStrings.IndexOf(a);
        if (index >= 0)
        {
            return alphas[index];
        }
        return null;
    }

    /// <summary>
    /// Same one-time move from arrays to lists as in WordListCondensed, keeping list index equal to
    /// listIndex.
    /// </summary>
    public void ArrayToList()
    {
        alphas.AddRange(alphaArray);
        alphaStrings.AddRange(stringArray);
        alphaArray = null;
        stringArray = null;
    }
}




/// <summary>
/// Buckets words by first character, each bucket a Wordlist created with this object's length. It
/// remembers the bucket used last, so a run of words with the same starting character skips the
/// IndexOf search. This makes it cheapest when input arrives sorted by first character.
/// </summary>
public class WordAlphaList
{
    //sorted by starting character mainly as more efficient for duplicate checking then by length
    public List<Wordlist> lists;
    public List<char> startingChars;
    public int length;
    public char currentChar;
    public int currentCharIndex;
    public int runningCount;

    public WordAlphaList(int l)
    {
        length = l;
        // -1 marks that no bucket exists yet, which the first Add checks.
        currentCharIndex = -1;
        lists = new List<Wordlist>();
        startingChars = new List<char>();
    }

    public void Add(Word w)
    {
        char c = w.word[0];
        Wordlist list;
        if (currentCharIndex < 0)
        {
            list = new Wordlist(length);
            lists.Add(list);
            startingChars.Add(c);
            list.Add(w);
            currentChar = c;
            currentCharIndex = 0;
        }
        else if (c == currentChar)
        {
            lists[currentCharIndex].Add(w);
        }
        else 
        {
            // The character changed: reuse an existing bucket or create one, and remember it
            // either way.
            int index = startingChars.IndexOf(c);
            if (index >= 0)
            {
                lists[index].Add(w);
                currentChar = c;
                currentCharIndex = index;
            }
            else
            {
                list = new Wordlist(length);
                lists.Add(list);
                startingChars.Add(c);
                list.Add(w);
                currentChar = c;
                // A new bucket is always appended, so its index is the last one.
                currentCharIndex = startingChars.Count - 1;
            }
        }
    }

    /// <summary>
    /// Returns the position within the starting character's bucket, not across all words; -1 when
    /// absent.
    /// </summary>
    public int IndexOf(string w)
    {
        char c = w[0];
        int index = startingChars.IndexOf(c);
        if (index >= 0)
        {
            return lists[index].IndexOf(w);
        }
        return -1;
    }

    public Word FindWord(string w)
    {
        char c = w[0];
        int index = startingChars.IndexOf(c);
        if (index >= 0)
        {
            return lists[index].FindWord(w);
        }
        return null;
    }

    /// <summary>
    /// ind is taken as a position in the bucket and not checked against the string.
    /// </summary>
    public Word FindWord(string w, int ind)
    {
        char c = w[0];
        int index = startingChars.IndexOf(c);
        if (index >= 0)
        {
            return lists[index].words[ind];
        }
        return null;
    }

    /// <summary>
    /// Appends every word to the caller's list, bucket by bucket, with buckets in the order their
    /// characters first appeared.
    /// </summary>
    public void FillWords(List<Word> list)
    {
        for (int i = 0; i < lists.Count; i++)
        {
            list.AddRange(lists[i].words);
        }
    }
}

/// <summary>
/// Parallel lists of words, their strings and their alphagrams at matching indices. wordIndex
/// counts from 0 within each bucket.
/// </summary>
public class Wordlist
{
    public List<Word> words;
    public List<string> alphagrams;
    public List<string> wordStrings;
    public int length;
    public bool searching;
    public int runningCount;

    public Wordlist(int l)
    {
        words = new List<Word>();
        wordStrings = new List<string>();
        alphagrams = new List<string>();
        length = l;
        runningCount = 0;
    }

    public void Add(Word w)
    {
        w.wordIndex = runningCount;
        runningCount++;
        words.Add(w);
        wordStrings.Add(w.word);
        alphagrams.Add(w.alphagram);
    }

    public int IndexOf(string w)
    {
        return wordStrings.IndexOf(w);
    }

    public Word FindWord(string w)
    {
        int index = wordStrings.IndexOf(w);
        if (index >= 0)
        {
            return words[index];
        }
        return null;
    }
}
#endregion
#region Word
/// <summary>
/// Each value's position is the index used in headersVisible arrays and by the casts in SaveString
/// and LoadString. Reordering or inserting values changes which column each flag selects.
/// </summary>
public enum WordHeader
{
    Number,
    QuizAnswer,
    Alpha,
    FHook,
    FInner,
    Word,
    BInner,
    BHook,
    Order,
    Seen,
    Right,
    Wrong,
    Rank,
    Score,
    Last,
    Def,
    Tags
}

/// <summary>
/// One entry: its hooks, alphagram, quiz counts, rank and score, last-quizzed time and link to its
/// alphagram. Every text form separates fields with '_', so a field's text must not contain '_' if
/// positions are to line up when read back.
/// </summary>
public class Word
{
    public string word;
    public string front;
    public string back;
    public string alphagram;
    public string tags;
    public string definition;
    public int quizzed;
    public int correct;
    public int wrong;
    public int rank, score;
    public bool removeFront;
    public bool removeBack;
    public DateTime last;
    public string lastString;
    public int wordIndex;
    public int order;
    public bool quizAnswer;
    public bool skipped;

    /// <summary>
    /// Every constructor sets value to -1, except the copy constructor, which takes the source's
    /// value.
    /// </summary>
    public int value;

    /// <summary>
    /// These count answers since the last rank change under a Listbox's thresholds. Answer
    /// subtracts a threshold each time one is reached.
    /// </summary>
    public int runningCorrect;
    public int runningWrong;

    public Alphagram linkedAlphagram;

    /// <summary>
    /// Starts with empty strings and last set to the current time.
    /// </summary>
    public Word()
    {
        front = "";
        back = "";
        tags = "";
        definition = "";
        word = "";
        alphagram = "";
        value = -1;
        Now();
    }

    public Word(string str)
    {
        value = -1;
        LoadStringFast(str);
    }

    public Word(string str, bool[] headersVisible)
    {
        value = -1;
        LoadString(str, headersVisible);
    }

    /// <summary>
    /// Loads from the fixed layout, then applies Decay for the given hours, using the box's
    /// settings when one is passed.
    /// </summary>
    public Word(string str, int hours, Listbox box = null)
    {
        value = -1;
        LoadStringFast(str);
        Decay(hours, box);
    }

    /// <summary>
    /// lastString is kept beside last and is what the save strings write, so the two must change
    /// together.
    /// </summary>
    public void Now()
    {
        //create date time from now
        last = System.DateTime.Now;
        lastString = last.ToString();
    }

    /// <summary>
    /// rank and score start at 0. The running counts, wordIndex, quizAnswer and linkedAlphagram are
    /// not copied.
    /// </summary>
    public Word(Word w)
    {
        word = w.word;
        front = w.front;
        back = w.back;
        alphagram = w.alphagram;
        tags = w.tags;
        definition = w.definition;
        quizzed = w.quizzed;
        correct = w.correct;
        wrong = w.wrong;
        rank = 0;
        score = 0;
        removeFront = w.removeFront;
        removeBack = w.removeBack;
        last = w.last;
        lastString = w.lastString;
        order = w.order;
        value = w.value;
    }

    /// <summary>
    /// Records the result and time, then adjusts rank. With a box, rank moves only when a running
    /// counter reaches the box's threshold. For example, correctAnswers 3 with correctRank 1 raises
    /// rank by 1 on every third correct answer, and the counter drops back to 0. Score is
    /// recomputed when rank moved or box.resetScore is set. Without a box, rank goes up or down by
    /// 1, never below 0, and score is recomputed every time.
    /// </summary>
    public void Answer(bool isCorrect, Listbox box = null)
    {
        quizAnswer = isCorrect;
        if (isCorrect)
        {
            correct++;
        }
        else
        {
            wrong++;
        }
        quizzed++;
        Now();
        skipped = false;
        if (box != null)
        {
            bool rescore = box.resetScore;
            if (isCorrect)
            {
                runningCorrect++;
                // A threshold or rank step of zero turns off rank changes on this side.
                if (box.correctAnswers > 0 && box.correctRank > 0)
                {
                    if (runningCorrect >= box.correctAnswers)
                    {
                        runningCorrect -= box.correctAnswers;
                        rank += box.correctRank;
                        rescore = true;
                    }
                }
            }
            else
            {
                runningWrong++;
                if (box.wrongAnswers > 0 && box.wrongRank > 0)
                {
                    if (runningWrong >= box.wrongAnswers)
                    {
                        runningWrong -= box.wrongAnswers;
                        // Rank can go below 0 here. UpdateScore(box) then resets it to 0, since
                        // rescore is set.
                        rank -= box.wrongRank;
                        rescore = true;
                    }
                }
            }
            if (rescore)
            {
                UpdateScore(box);
            }
        }
        else
        {
            if (isCorrect)
            {
                rank++;
            }
            else
            {
                rank--;
                if (rank <= 0)
                {
                    rank = 0;
                }
            }
            UpdateScore();
        }
    }

    /// <summary>
    /// Runs only when score and hours are both positive. With a box, score falls by box.score for
    /// each full box.hours period, using integer division. With box.hours 24, box.score 10 and
    /// hours 50, 50/24 is 2, so score drops by 20; under 24 hours nothing changes. When score
    /// reaches 0 and scorezero is positive, rank drops by scorezero (not below 0) and score is
    /// reset from the rank table; otherwise score is left as it is, possibly below 0.
    /// </summary>
    public void Decay(int hours, Listbox box = null)
    {
        if (score > 0 && hours > 0)
        {
            //decay rank once score reaches 0
            if (box != null)
            {
                // A box with non-positive hours or score disables decay.
                if (box.hours > 0 && box.score > 0)
                {
                    score -= box.score * (hours / box.hours);
                    if (score <= 0 && box.scorezero > 0)
                    {
                        rank -= box.scorezero;
                        if (rank <= 0)
                        {
                            rank = 0;
                        }
                        UpdateScore(box);
                    }
                }
            }
            else
            {
                // Without a box, each hour costs one point. For example, score 120 (rank 1) with
                // hours 130 leaves -10, so rank falls to 0 and UpdateScore sets score to 0.
                score -= hours;
                if (score <= 0)
                {
                    rank -= 1;
                    if (rank <= 0)
                    {
                        rank = 0;
                    }
                    UpdateScore();
                }
            }
        }
    }

    /// <summary>
    /// Looks the score up in box.ranks by rank, using the last entry for any rank at or beyond
    /// NUM_RANKS. A rank of 0 or less is reset to 0, with score 0.
    /// </summary>
    public void UpdateScore(Listbox box)
    {
        if (rank > 0)
        {
            if (rank < Listbox.NUM_RANKS)
            {
                score = box.ranks[rank];
            }
            else
            {
                score = box.ranks[Listbox.NUM_RANKS - 1];
            }
        }
        else
        {
            rank = 0;
            score = 0;
        }
    }

    /// <summary>
    /// Fixed scale used without a box: 96 plus 24 per rank, so rank 1 gives 120 and rank 2 gives
    /// 144.
    /// </summary>
    public void UpdateScore()
    {
        if (rank > 0)
        {
            score = 96 + 24 * rank;
        }
        else
        {
            score = 0;
        }
    }

    public void Skipped()
    {
        //question is phrased as an answer
        //makes it easier to use quiz functionality in message box
        //as can just query word.quizAnswer
        quizAnswer = false;
        // A skip counts as seen but adds to neither correct nor wrong.
        quizzed++;
        skipped = true;
        Now();
    }

    /// <summary>
    /// Builds "front word back" with both hooks lowercased and a '-' beside the word where
    /// removeFront or removeBack is set. For example, front "S", word "TOP", removeFront set and no
    /// back hook give "s -TOP ".
    /// </summary>
    public string HistoryString()
    {
        string h = front.ToLower() + " ";
        if (removeFront)
        {
            h += "-";
        }
        h += word;
        if (removeBack)
        {
            h += "-";
        }
        h = h + " " + back.ToLower();
        return h;
    }   

    /// <summary>
    /// Booleans are written as "True" or "False", which Boolean.Parse in LoadStringFast reads back.
    /// This 15-field form loads through LoadStringFast without the optional running counts.
    /// </summary>
    public string SaveString()
    {
        char c = '_';
        //Word_Front_Back_Alpha_FrontInner_BackInner_Seen_Right_Wrong_Last_Def_Tags_Rank_Score_Order
        return word + c + front + c + back + c + alphagram 
            + c + removeFront + c + removeBack + c
            + quizzed + c + correct + c + wrong + c + lastString + c + definition
            + c + tags + c + rank + c + score + c + order;
    }

    /// <summary>
    /// Adds the two running counts as fields 16 and 17. GetSaveStringsCRT writes this form, and
    /// LoadStringFast picks up the extra fields when they are present.
    /// </summary>
    public string SaveStringListbox()
    {
        char c = '_';
        //Word_Front_Back_Alpha_FrontInner_BackInner_Seen_Right_Wrong_Last_Def_Tags_Rank_Score_Order_RunningRight_RunningWrong
        return word + c + front + c + back + c + alphagram
            + c + removeFront + c + removeBack + c
            + quizzed + c + correct + c + wrong + c + lastString + c + definition
            + c + tags + c + rank + c + score + c + order
            + c + runningCorrect + c + runningWrong;
    }

    /// <summary>
    /// Writes only the visible columns, in WordHeader order, joined by '_'; num fills the Number
    /// column. The inner columns show '-' or a space and QuizAnswer shows 'O' or a space.
    /// LoadString with the same flags tests these by their first character.
    /// </summary>
    public string SaveString(bool[] headersVisible, int num)
    {
        string s = "";
        char c = '_';
        int i;
        // first prevents a leading separator.
        bool first = true;
        for (i = 0; i < headersVisible.Length; ++i)
        {
            if (headersVisible[i])
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    s += c;
                }
                switch ((WordHeader)i)
                {
                    case WordHeader.Alpha:
                        s += alphagram;
                        break;
                    case WordHeader.BHook:
                        s += back;
                        break;
                    case WordHeader.BInner:
                        if (removeBack)
                        {
                            s += "-";
                        }
                        else
                        {
                            s += " ";
                        }
                        break;
                    case WordHeader.Def:
                        s += definition;
                        break;
                    case WordHeader.FHook:
                        s += front;
                        break;
                    case WordHeader.FInner:
                        if (removeFront)
                        {
                            s += "-";
                        }
                        else
                        {
                            s += " ";
                        }
                        break;
                    case WordHeader.Last:
                        s += lastString;
                        break;
                    case WordHeader.Number:
                        s += num;
                        break;
                    case WordHeader.Order:
                        s += order;
                        break;
                    case WordHeader.QuizAnswer:
                        if (quizAnswer)
                        {
                            s += "O";
                        }
                        else
                        {
                            s += " ";
                        }
                        break;
                    case WordHeader.Rank:
                        s += rank;
                        break;
                    case WordHeader.Right:
                        s += correct;
                        break;
                    case WordHeader.Score:
                        s += score;
                        break;
                    case WordHeader.Seen:
                        s += quizzed;
                        break;
                    case WordHeader.Tags:
                        s += tags;
                        break;
                    case WordHeader.Word:
                        s += word;
                        break;
                    case WordHeader.Wrong:
                        s += wrong;
                        break;
                    default:
                        break;
                }
            }
        }
        return s;
    }

    /// <summary>
    /// Reads a string written by SaveString with the same headersVisible. j moves to the next field
    /// for each visible column, including Number, whose text is skipped, so the flags must match
    /// for fields to line up. Reading stops once the fields run out, leaving the remaining members
    /// unchanged.
    /// </summary>
    public void LoadString(string str, bool[] headersVisible)
    {
        char c = '_';
        string[] strings = str.Split(c);
        int i;
        int j = 0;
        for (i = 0; i < headersVisible.Length; i++)
        {
            if (headersVisible[i])
            {
                switch ((WordHeader)i)
                {
                    case WordHeader.Alpha:
                        alphagram = strings[j];
                        break;
                    case WordHeader.BHook:
                        back = strings[j];
                        break;
                    case WordHeader.BInner:
                        if (strings[j][0] == '-')
                        {
                            removeBack = true;
                        }
                        else
                        {
                            removeBack = false;
                        }
                        break;
                    case WordHeader.Def:
                        definition = strings[j];
                        break;
                    case WordHeader.FHook:
                        front = strings[j];
                        break;
                    case WordHeader.FInner:
                        if (strings[j][0] == '-')
                        {
                            removeFront = true;
                        }
                        else
                        {
                            removeFront = false;
                        }
                        break;
                    case WordHeader.Last:
                        lastString = strings[j];
                        last = DateTime.Parse(lastString);
                        break;
                    case WordHeader.Order:
                        order = Int32.Parse(strings[j]);
                        break;
                    case WordHeader.QuizAnswer:
                        if (strings[j][0] == 'O')
                        {
                            quizAnswer = true;
                        }
                        else
                        {
                            quizAnswer = false;
                        }
                        break;
                    case WordHeader.Rank:
                        rank = Int32.Parse(strings[j]);
                        break;
                    case WordHeader.Right:
                        correct = Int32.Parse(strings[j]);
                        break;
                    case WordHeader.Score:
                        score = Int32.Parse(strings[j]);
                        break;
                    case WordHeader.Seen:
                        quizzed = Int32.Parse(strings[j]);
                        break;
                    case WordHeader.Tags:
                        tags = strings[j];
                        break;
                    case WordHeader.Word:
                        word = strings[j];
                        break;
                    case WordHeader.Wrong:
                        wrong = Int32.Parse(strings[j]);
                        break;
                    case WordHeader.Number:
                    default:
                        break;
                }
                j++;
                if (j >= strings.Length)
                {
                    break;
                }
            }
        }
    }

    //speed boost just by fixing the order so we know each index
    public void LoadStringFast(string str)
    {
        // Reads the 15 fixed positions SaveString writes, then the two running counts only if more
        // fields remain. Output from either SaveString or SaveStringListbox therefore loads. A
        // string with fewer than 15 fields throws on the index.
        char c = '_';
        string[] strings = str.Split(c);
        int i = 0;
        word = strings[i];
        i++;
        front = strings[i];
        i++;
        back = strings[i];
        i++;
        alphagram = strings[i];
        i++;
        removeFront = Boolean.Parse(strings[i]);
        i++;
        removeBack = Boolean.Parse(strings[i]);
        i++;
        quizzed = Int32.Parse(strings[i]);
        i++;
        correct = Int32.Parse(strings[i]);
        i++;
        wrong = Int32.Parse(strings[i]);
        i++;
        last = DateTime.Parse(strings[i]);
        lastString = strings[i];
        i++;
        definition = strings[i];
        i++;
        tags = strings[i];
        i++;
        rank = Int32.Parse(strings[i]);
        i++;
        score = Int32.Parse(strings[i]);
        i++;
        order = Int32.Parse(strings[i]);
        i++;
        if (i < strings.Length)
        {
            runningCorrect = Int32.Parse(strings[i]);
            i++;
            runningWrong = Int32.Parse(strings[i]);
            i++;
        }
    }

    /// <summary>
    /// Reads positions only as far as the string goes, so a shorter string leaves the later members
    /// unchanged. This layout puts definition and tags at positions 6 and 7, the counts, date,
    /// rank, score and order at 8 to 14, and the running counts at 15 and 16.
    /// </summary>
    public void LoadString(string str, int type = 0)
    {
        char c = '_';
        string[] strings = str.Split(c);
        int i;
        for (i = 0; i < strings.Length; i++)
        {
            switch (i)
            {
                case 0:
                    word = strings[i];
                    break;
                case 1:
                    front = strings[i];
                    break;
                case 2:
                    back = strings[i];
                    break;
                case 3:
                    alphagram = strings[i];
                    break;
                case 4:
                    removeFront = Boolean.Parse(strings[i]);
                    break;
                case 5:
                    removeBack = Boolean.Parse(strings[i]);
                    break;
                case 6:
                    definition = strings[i];
                    break;
                case 7:
                    tags = strings[i];
                    break;
                case 8:
                    quizzed = Int32.Parse(strings[i]);
                    break;
                case 9:
                    correct = Int32.Parse(strings[i]);
                    break;
                case 10:
                    wrong = Int32.Parse(strings[i]);
                    break;
                case 11:
                    last = DateTime.Parse(strings[i]);
                    lastString = strings[i];
                    break;
                case 12:
                    rank = Int32.Parse(strings[i]);
                    break;
                case 13:
                    score = Int32.Parse(strings[i]);
                    break;
                case 14:
                    order = Int32.Parse(strings[i]);
                    break;
                case 15:
                    runningCorrect = Int32.Parse(strings[i]);
                    break;
                case 16:
                    runningWrong = Int32.Parse(strings[i]);
                    break;
                default:
                    break;
            }
        }
    }
}
#endregion
#region WordHistory
/// <summary>
/// One result line for a finished question: the word, its alphagram text and a correct count.
/// </summary>
public class WordHistory
{
    public string word;
    public string alpha;
    //just showing how many correct answers per question
    public int correct;

    public WordHistory(string w, string a, int c)
    {
        word = w;
        alpha = a;
        correct = c;
    }
}
#endregion
#region Quiz
/// <summary>
/// words holds the answers still expected and answered holds those already given. Prepare moves the
/// answered ones back so the question can be asked again.
/// </summary>
public class Question
{
    public Alphagram alpha;
    public int numAnagrams;
    public int questionIndex;
    public List<Word> words;
    public List<Word> answered;

    /// <summary>
    /// Built from one word: the alphagram is taken from word.linkedAlphagram, which stays null if
    /// the word was never linked, and this word is the only answer.
    /// </summary>
    public Question(Word word)
    {
        words = new List<Word>();
        answered = new List<Word>();
        alpha = word.linkedAlphagram;
        numAnagrams = 1;
        words.Add(word);
    }

    /// <summary>
    /// Every linked word of the alphagram is an answer, and numAnagrams is taken from alpha.number.
    /// </summary>
    public Question(Alphagram alp)
    {
        words = new List<Word>();
        answered = new List<Word>();
        alpha = alp;
        numAnagrams = alpha.number;
        words.AddRange(alpha.linkedWords);
    }

    public void Prepare()
    {
        words.AddRange(answered);
        answered.Clear();
    }

    /// <summary>
    /// Linear search by exact string among the unanswered words; FindAnswered does the same over
    /// answered.
    /// </summary>
    public Word FindWord(string w)
    {
        for (int i = 0; i < words.Count; i++)
        {
            if (words[i].word == w)
            {
                return words[i];
            }
        }
        return null;
    }

    public Word FindAnswered(string w)
    {
        for (int i = 0; i < answered.Count; i++)
        {
            if (answered[i].word == w)
            {
                return answered[i];
            }
        }
        return null;
    }
}
//convenient class to put quiz items into to show a "you've finished the question" message
//while saving the relevant data to be displayed as message
public class Quiz
{
    
    public List<Question> questions;
    public List<Question> answered;
    public List<Word> answeredWords;
    public List<WordHistory> history;
    public bool quizReady;
    public int correct;
    public int wrong;
    public int numQuestions;
    public int qnNumber = -1;

    public Quiz()
    {
        questions = new List<Question>();
        answered = new List<Question>();
        history = new List<WordHistory>();
        answeredWords = new List<Word>();
        numQuestions = 0;
    }

    /// <summary>
    /// questionIndex numbers questions in the order they are added, counting from 0.
    /// </summary>
    public void AddQuestion(Alphagram alpha)
    {
        Question q = new Question(alpha);
        q.questionIndex = numQuestions;
        numQuestions++;
        questions.Add(q);
    }

    public void AddQuestion(Word word)
    {
        Question q = new Question(word);
        q.questionIndex = numQuestions;
        numQuestions++;
        questions.Add(q);
    }

    /// <summary>
    /// qnNumber restarts at 0 here, although a new Quiz starts it at -1. numQuestions becomes the
    /// full pool size once the answered questions are back.
    /// </summary>
    public void Prepare()
    {
        //moves answered questions back and resets the counters
        questions.AddRange(answered);
        answered.Clear();
        answeredWords.Clear();
        history.Clear();
        correct = 0;
        wrong = 0;
        qnNumber = 0;
        numQuestions = questions.Count;
    }

    /// <summary>
    /// Picks among the remaining questions with UnityEngine.Random.Range, whose integer upper bound
    /// is exclusive, so ind runs from 0 to Count-1. With update, the question moves to answered and
    /// cannot be drawn again until Prepare; without it, the same question can come up again.
    /// Returns null when the pool is empty.
    /// </summary>
    public Question RandomQuestion(bool update)
    {
        int number = questions.Count;
        if (number <= 0)
        {
            return null;
        }
        else
        {
            int ind = UnityEngine.Random.Range(0, number);
            Question q = questions[ind];
            if (update)
            {
                questions.RemoveAt(ind);
                answered.Add(q);
            }
            return q;
        }
    }
}
#endregion
