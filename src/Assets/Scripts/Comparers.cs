/*
 * Defines comparers that order Word objects, each by one key first and then by a tiebreak. Most
 * break ties by word length, with shorter words first, and then by the word text. Under those
 * comparers two different spellings never compare as equal, so sorting gives a repeatable order.
 * The boolean-keyed comparers put flagged words ahead of unflagged ones. The definition and tag
 * comparers put words with non-empty text ahead of words without it.
 */
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Orders by word length, then by the alphagram field, then by spelling. For example, any 3-letter
/// word sorts before any 4-letter word, whatever their alphagrams.
/// </summary>
public class SortAlphagram : IComparer<Word>
    {
        public int Compare(Word x, Word y) 
        {
            if(x.word.Length!=y.word.Length){
                return x.word.Length.CompareTo(y.word.Length);
            }
            if(x.alphagram!=y.alphagram){
                return x.alphagram.CompareTo(y.alphagram);
            }
            return x.word.CompareTo(y.word);
        }
    }
/// <summary>
/// Words whose removeFront flag is set come first. When both words have the same flag value,
/// shorter words come first, and equal lengths fall back to spelling.
/// </summary>
public class SortFrontInner : IComparer<Word>
    {
        public int Compare(Word x, Word y){
            if(x.removeFront && !y.removeFront){
                return -1;
            } else if(y.removeFront && !x.removeFront){
                return 1;
            }
            else{
                if(x.word.Length!=y.word.Length){
                    return x.word.Length.CompareTo(y.word.Length);
                }
                return x.word.CompareTo(y.word);
            }
        }
        
    }

/// <summary>
/// Same scheme as SortFrontInner, keyed on removeBack instead of removeFront.
/// </summary>
public class SortBackInner : IComparer<Word>
    {
        public int Compare(Word x, Word y)
        {
            if(x.removeBack && !y.removeBack){
                return -1;
            } else if(y.removeBack && !x.removeBack){
                return 1;
            }
            else{
                if(x.word.Length!=y.word.Length){
                    return x.word.Length.CompareTo(y.word.Length);
                }
                return x.word.CompareTo(y.word);
            }
        }
        
    }

public class SortFrontHook : IComparer<Word>
    {
        public int Compare(Word x, Word y) 
        {
            // The front key decides on its own whenever it differs. Length and spelling only break
            // ties between equal front values.
            int frontResult = x.front.CompareTo(y.front);
            if(frontResult!=0){
                return frontResult;
            }
            if(x.word.Length!=y.word.Length){
                return x.word.Length.CompareTo(y.word.Length);
            }
            return x.word.CompareTo(y.word);
        }
    }

/// <summary>
/// Same scheme as SortFrontHook, keyed on back.
/// </summary>
public class SortBackHook : IComparer<Word>
    {
        public int Compare(Word x, Word y) 
        {
            int backResult = x.back.CompareTo(y.back);
            if(backResult!=0){
                return backResult;
            }
            if(x.word.Length!=y.word.Length){
                return x.word.Length.CompareTo(y.word.Length);
            }
            return x.word.CompareTo(y.word);
        }
    }
/// <summary>
/// Compares spelling only, with no length step. So ACTS sorts before CAT here even though it is
/// longer.
/// </summary>
public class SortWord : IComparer<Word>
    {
        public int Compare(Word x, Word y) 
        {
            return x.word.CompareTo(y.word);
        }
    }
public class SortLastSeen : IComparer<Word>
    {
        public int Compare(Word x, Word y) 
        {
            // Ascending on last, so the smallest value sorts first. Length and then spelling
            // decide ties.
            int lastResult = x.last.CompareTo(y.last);
            if(lastResult!=0){
                return lastResult;
            }
            if(x.word.Length!=y.word.Length){
                return x.word.Length.CompareTo(y.word.Length);
            }
            return x.word.CompareTo(y.word);
        }
    }
/// <summary>
/// SortOrder, SortCorrect, SortWrong, SortRank, SortScore and SortQuizzed all use the same
/// key-then-length-then-spelling pattern, ascending on their own field.
/// </summary>
public class SortOrder : IComparer<Word>
    {
        public int Compare(Word x, Word y)
        {
            int orderResult = x.order.CompareTo(y.order);
            if(orderResult!=0){
                return orderResult;
            }
            if(x.word.Length!=y.word.Length){
                return x.word.Length.CompareTo(y.word.Length);
            }
            return x.word.CompareTo(y.word);
        }
    }
public class SortCorrect : IComparer<Word>
    {
        public int Compare(Word x, Word y) 
        {
            int correctResult = x.correct.CompareTo(y.correct);
            if(correctResult!=0){
                return correctResult;
            }
            if(x.word.Length!=y.word.Length){
                return x.word.Length.CompareTo(y.word.Length);
            }
            return x.word.CompareTo(y.word);
        }
    }
public class SortWrong : IComparer<Word>
    {
        public int Compare(Word x, Word y){
            int wrongResult = x.wrong.CompareTo(y.wrong);
            if(wrongResult!=0){
                return wrongResult;
            }
            if(x.word.Length!=y.word.Length){
                return x.word.Length.CompareTo(y.word.Length);
            }
            return x.word.CompareTo(y.word);
        }
    }
public class SortRank : IComparer<Word>
    {
        public int Compare(Word x, Word y) 
        {
            int rankResult = x.rank.CompareTo(y.rank);
            if(rankResult!=0){
                return rankResult;
            }
            if(x.word.Length!=y.word.Length){
                return x.word.Length.CompareTo(y.word.Length);
            }
            return x.word.CompareTo(y.word);
        }
    }
public class SortScore : IComparer<Word>
    {
        public int Compare(Word x, Word y) 
        {
            int scoreResult = x.score.CompareTo(y.score);
            if(scoreResult!=0){
                return scoreResult;
            }
            if(x.word.Length!=y.word.Length){
                return x.word.Length.CompareTo(y.word.Length);
            }
            return x.word.CompareTo(y.word);
        }
    }
public class SortQuizzed : IComparer<Word>
    {
        public int Compare(Word x, Word y){
            int quizzedResult = x.quizzed.CompareTo(y.quizzed);
            if(quizzedResult!=0){
                return quizzedResult;
            }
            if(x.word.Length!=y.word.Length){
                return x.word.Length.CompareTo(y.word.Length);
            }
            return x.word.CompareTo(y.word);
        }
    }
/// <summary>
/// Words with quizAnswer set sort ahead of the rest. Each group is then ordered by length and then
/// by spelling.
/// </summary>
public class SortQuiz : IComparer<Word>
    {
        public int Compare(Word x, Word y)
        {
            if(x.quizAnswer && !y.quizAnswer){
                return -1;
            } else if(y.quizAnswer && !x.quizAnswer){
                return 1;
            }
            else{
                if(x.word.Length!=y.word.Length){
                    return x.word.Length.CompareTo(y.word.Length);
                }
                return x.word.CompareTo(y.word);
            }
        }
        
    }

/// <summary>
/// Words with a non-empty definition come before words with none. Among themselves they sort by
/// definition text only, so two words with identical definitions compare as equal. Spelling decides
/// only when both definitions are empty.
/// </summary>
public class SortDefinition : IComparer<Word>
    {
        public int Compare(Word x, Word y){

            int aL = x.definition.Length;
            int bL = y.definition.Length;
            if(aL>0 && bL>0){
                return x.definition.CompareTo(y.definition);
            } else if(aL>0 && bL<=0){
                return -1;
            } else if(bL>0 && aL<=0){
                return 1;
            } else{
                return x.word.CompareTo(y.word);
            }
        }
    }

/// <summary>
/// Same layout as SortDefinition, applied to the tags string. Equal non-empty tags compare as
/// equal, and spelling decides only when both are empty.
/// </summary>
public class SortTag : IComparer<Word>
    {
        public int Compare(Word x, Word y){

            int aL = x.tags.Length;
            int bL = y.tags.Length;
            if(aL>0 && bL>0){
                return x.tags.CompareTo(y.tags);
            } else if(aL>0 && bL<=0){
                return -1;
            } else if(bL>0 && aL<=0){
                return 1;
            } else{
                return x.word.CompareTo(y.word);
            }
        }
    }
