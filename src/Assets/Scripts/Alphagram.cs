/*
 * Holds one alphagram (its sorted letter key) with the words that spell it, their word indices,
 * and links to Word objects, and converts it to and from a one-line text form. The text form is
 * cached in saveString: once built or loaded, GetSaveString returns it unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Alphagram
{
    public string alpha;
    public List<string> words;
    public List<int> wordIndices;
    public List<Word> linkedWords;
    public int number;
    public int listIndex;
    string saveString;

    public Alphagram()
    {
        saveString = "";
        words = new List<string>();
        wordIndices = new List<int>();
        linkedWords = new List<Word>();
    }

    public Alphagram(string str)
    {
        saveString = str;
        words = new List<string>();
        wordIndices = new List<int>();
        linkedWords = new List<Word>();
        LoadSaveString(saveString);
    }

    public Alphagram(Alphagram alp)
    {
        saveString = "";
        number = alp.number;
        listIndex = alp.listIndex;
        alpha = alp.alpha;
        words = new List<string>();
        wordIndices = new List<int>();
        linkedWords = new List<Word>();
    }

    /// <summary>
    /// Builds "alpha_word*index*word*index..." from the first number entries. For example, key AET
    /// with EAT at index 3 and TEA at index 7 gives AET_EAT*3*TEA*7.
    /// </summary>
    public string GetSaveString()
    {
        if (saveString.Length > 0) return saveString;
        saveString = alpha + "_" + words[0] + "*" + wordIndices[0].ToString();
        for (int i = 1; i < number; i++)
        {
            saveString += "*" + words[i] + "*" + wordIndices[i].ToString();
        }
        return saveString;
    }

    public void LoadSaveString(string str)
    {
        saveString = str;
        string[] split = saveString.Split('_');
        alpha = split[0];
        string[] worddata = split[1].Split('*');
        words.Clear();
        wordIndices.Clear();
        // Reads the '*'-separated fields in pairs, word then index, so number ends up equal to the
        // pair count.
        for (int i = 0; i < worddata.Length; i += 2)
        {
            words.Add(worddata[i]);
            wordIndices.Add(int.Parse(worddata[i+1]));
        }
        number = words.Count;
    }
}
