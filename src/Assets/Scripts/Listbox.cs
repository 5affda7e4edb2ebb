/*
 * Holds a word list built from copies of Word and Alphagram objects, indexed by a
 * WordAlphaListCondensed, along with study stats and ten rank thresholds. Words come in through
 * Add or AddWithCheck, which link each copied word to a listbox-owned alphagram. The stats and
 * ranks are saved and loaded as underscore-delimited strings whose field order must match between
 * Save and Load.
 */
using System;
using System.Collections.Generic;
using TMPro;

public class Listbox{
	public string name;
	public DateTime timestamp;
	public List<Word> words;
	public List<Alphagram> alphas;
	public WordAlphaListCondensed alphaList;
	public bool loaded;
	public int correctAnswers;
	public int correctRank;
	public int wrongAnswers;
	public int wrongRank;
	public int hours;
	public int score;
	public int scorezero;
	public int[] ranks;
	public int listboxIndex;
	public bool resetScore;
	public const int NUM_RANKS = 10;

	public Listbox(){
		words = new List<Word>();
		alphas = new List<Alphagram>();
		alphaList = new WordAlphaListCondensed();
		loaded = false;

		ranks = new int[NUM_RANKS];
		DefaultValues();

	}

	/// <summary>
	/// Ranks are 24*(3+i), giving 72, 96, …, 240 for the first eight, and the last two are raised
	/// to 360 and 480. Every counter restarts at 1.
	/// </summary>
	public void DefaultValues(){
		for(int i=0; i<NUM_RANKS; i++){
			ranks[i] = 24*(3+i);
		}
		ranks[NUM_RANKS-2] = 24*15;
		ranks[NUM_RANKS-1] = 24*20;
		correctAnswers = 1;
		correctRank = 1;
		wrongAnswers = 1;
		wrongRank = 1;
		hours = 1;
		score = 1;
		scorezero = 1;
	}

	/// <summary>
	/// Words and alphagrams are copied, so later edits here do not touch the source objects. A
	/// single-word alphagram is always added without a duplicate check. With flush, the word's
	/// whole alphagram is copied unless the word is already present, in which case nothing happens.
	/// Without flush, only this word is added, with no duplicate check.
	/// </summary>
	public void Add(Word word, bool flush = true){
		Alphagram newalpha;
		Alphagram alpha = word.linkedAlphagram;
			if(alpha.number == 1){
				Word copy = new Word(word);
				words.Add(copy);
				alphaList.Add(copy);
				newalpha = new Alphagram(alpha);
				copy.linkedAlphagram = newalpha;
				newalpha.linkedWords.Add(copy);
				newalpha.words.Add(copy.word);
				newalpha.wordIndices.Add(copy.wordIndex);
				newalpha.number = newalpha.words.Count;

				alphas.Add(newalpha);
				alphaList.Add(newalpha);
				return;
			}

			if(flush){
				if(alphaList.Find(word.word) == null){
					newalpha = new Alphagram(alpha);
					for(int i=0; i<alpha.linkedWords.Count; i++){
						Word copy = new Word(alpha.linkedWords[i]);
						words.Add(copy);
						alphaList.Add(copy);
						copy.linkedAlphagram = newalpha;
						newalpha.linkedWords.Add(copy);
						newalpha.words.Add(copy.word);
						newalpha.wordIndices.Add(copy.wordIndex);
						newalpha.number = newalpha.words.Count;
					}
					alphas.Add(newalpha);
					alphaList.Add(newalpha);
					return;
				}
			}
			else{
				// Reusing the listbox's own copy of the alphagram lets anagrams added one at a
				// time share a single entry.
				newalpha = alphaList.FindAlpha(word);
				bool added_new = false;
				if(newalpha == null){
					newalpha = new Alphagram(alpha);
					added_new = true;
				}
				Word copy = new Word(word);
				words.Add(copy);
				alphaList.Add(copy);
				copy.linkedAlphagram = newalpha;
				newalpha.linkedWords.Add(copy);
				newalpha.words.Add(copy.word);
				newalpha.wordIndices.Add(copy.wordIndex);
				newalpha.number = newalpha.words.Count;

				if(added_new){
					alphas.Add(newalpha);
					alphaList.Add(newalpha);
				}
				return;
			}
	}

	//Adds a word to this listbox and returns whether or not it succeeded in doing so.
	//It fails if the word is already in this listbox.
	public bool AddWithCheck(Word word, bool flush = true){

		if(alphaList.Find(word.word) != null){
			return false;
		}

		Alphagram newalpha;
		Alphagram alpha = word.linkedAlphagram;
		// Unlike Add, each branch here sets number from linkedWords.Count; the duplicate check
		// above already covers all three branches.
		if(alpha.number == 1){
			Word copy = new Word(word);
			words.Add(copy);
			alphaList.Add(copy);
			newalpha = new Alphagram(alpha);
			copy.linkedAlphagram = newalpha;
			newalpha.linkedWords.Add(copy);
			newalpha.words.Add(copy.word);
			newalpha.wordIndices.Add(copy.wordIndex);
			newalpha.number = newalpha.linkedWords.Count;

			alphas.Add(newalpha);
			alphaList.Add(newalpha);
		}
		else if(flush){
			newalpha = new Alphagram(alpha);
			for(int j=0; j<alpha.linkedWords.Count; j++){
				Word copy = new Word(alpha.linkedWords[j]);
				words.Add(copy);
				alphaList.Add(copy);
				copy.linkedAlphagram = newalpha;
				newalpha.linkedWords.Add(copy);
				newalpha.words.Add(copy.word);
				newalpha.wordIndices.Add(copy.wordIndex);
				newalpha.number = newalpha.linkedWords.Count;
			}
			alphas.Add(newalpha);
			alphaList.Add(newalpha);
		}
		else{
			newalpha = alphaList.FindAlpha(word);
			bool added_new = false;
			if(newalpha == null){
				newalpha = new Alphagram(alpha);
				added_new = true;
			}
			Word copy = new Word(word);
			words.Add(copy);
			alphaList.Add(copy);
			copy.linkedAlphagram = newalpha;
			newalpha.linkedWords.Add(copy);
			newalpha.words.Add(copy.word);
			newalpha.wordIndices.Add(copy.wordIndex);
			newalpha.number = newalpha.linkedWords.Count;

			if(added_new){
				alphas.Add(newalpha);
				alphaList.Add(newalpha);
			}
		}

		return true;
	}

	//Load an underscore delimited string with stats data.
	//This includes the flag for whether the score value should be
	//reset to zero or not.
	public void LoadStats(string str){
		// Needs at least eight fields in SaveStats order, or indexing throws. The last field must
		// parse as a bool, such as the "True" or "False" that SaveStats writes.
		string[] vals = str.Split('_');
		int c = 0;
		correctAnswers = int.Parse(vals[c]); c++;
		correctRank = int.Parse(vals[c]); c++;
		wrongAnswers = int.Parse(vals[c]); c++;
		wrongRank = int.Parse(vals[c]); c++;
		hours = int.Parse(vals[c]); c++;
		score = int.Parse(vals[c]); c++;
		scorezero = int.Parse(vals[c]); c++;
		resetScore = bool.Parse(vals[c]); c++;
	}

	//Load an underscore delimited string with ranks data.
	public void LoadRanks(string str){
		// Missing fields keep their current rank and extra fields are ignored, so "10_20" changes
		// only ranks 0 and 1. An empty field fails int.Parse.
		string[] vals = str.Split('_');
		int i;
		int n = vals.Length;
		for(i=0; i<NUM_RANKS; i++){
			if(i<n){
				ranks[i] = int.Parse(vals[i]);
			}
		}
	}


	//Save an underscore delimited string with stats data.
	public string SaveStats(){
		string s;
		String d = "_";
		s = correctAnswers.ToString() + d;
		s += correctRank + d;
		s += wrongAnswers + d;
		s += wrongRank + d;
		s += hours + d;
		s += score + d;
		s += scorezero + d;
		s += resetScore;
		return s;
	}

	//Save an underscore delimited string with ranks data.
	public string SaveRanks(){
		string s;
		String d = "_";
		s = ranks[0].ToString();
		for(int j=1; j<NUM_RANKS; j++){
			s += d + ranks[j];
		}
		return s;
	}

	//Find if a word is in this listbox and return it if so.
	public Word FindWord(string str){
		return alphaList.Find(str);
	}

	/// <summary>
	/// Stats and ranks are kept; only the words, alphagrams and lookup index are reset.
	/// </summary>
	public void Clear(){
		words.Clear();
		alphas.Clear();
		alphaList = new WordAlphaListCondensed();
		loaded = false;
	}
}
