/*
 * Shows one Word in a panel and, when allowed, lets the user edit and save its definition, tags,
 * rank, score and order. AssignObjects finds the panel's GUIObjects by name in the inherited
 * objects list and wires the back and save buttons. DisplayWord must run before SaveWord, since it
 * stores the word that SaveWord changes. SaveWord validates each numeric field, reverts bad ones,
 * copies changed values into the word and asks WordCrow to save the database when anything
 * changed.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WordViewer : App
{
    GUIObject wordViewer;
    GUIObject wordHeader, leftArea, rightArea;
    GUIObject alphagram, frontHook, backHook, tally, lastSeen;
    GUIObject definition, tag;
    GUIObject rank, score;
    GUIObject order, value;
    GUIObject backButton, saveButton;

    private TMP_InputField defInput, tagInput;
    private TMP_InputField rankInput, scoreInput;
    private TMP_InputField orderInput;

    /// <summary>
    /// The word shown by the last DisplayWord call; SaveWord writes edits straight into this
    /// object.
    /// </summary>
    private Word displayedWord;

    /// <summary>
    /// Set by DisplayWord; decides whether the inputs are enabled and the save button is shown.
    /// </summary>
    private bool editingAllowed;

    GUIObject warningText;

    public override void StartCall(WordCrow wc)
    {
        base.StartCall(wc);
        // Uses warningText, so it must already be assigned by the time base.StartCall returns.
        warningText.texts[0].SetText("");
    }

    public override void StartupCall()
    {
        base.StartupCall();
        warningText.texts[0].SetText("");
    }

    public override void ShutdownCall()
    {
        base.ShutdownCall();
    }

    public override void AssignObjects()
    {
        GUIObject o;
        // Only the names matched below are kept. An object with any other name is ignored, and a
        // name that is never found leaves its field null.
        for (int i = 0; i < objects.Count; i++)
        {
            o = objects[i];
            switch (o.name)
            {
                case "WordView":
                    wordViewer = o;
                    break;
                case "Word":
                    wordHeader = o;
                    break;
                case "LeftArea":
                    leftArea = o;
                    break;
                case "RightArea":
                    rightArea = o;
                    break;
                case "Alphagram":
                    alphagram = o;
                    break;
                case "FrontHook":
                    frontHook = o;
                    break;
                case "BackHook":
                    backHook = o;
                    break;
                case "Tally":
                    tally = o;
                    break;
                case "Definition":
                    definition = o;
                    // Editable rows also keep the TMP_InputField found under them, for direct
                    // access to the text.
                    defInput = definition.GetComponentInChildren<TMP_InputField>();
                    break;
                case "LastSeen":
                    lastSeen = o;
                    break;
                case "Rank":
                    rank = o;
                    rankInput = rank.GetComponentInChildren<TMP_InputField>();
                    break;
                case "Score":
                    score = o;
                    scoreInput = score.GetComponentInChildren<TMP_InputField>();
                    break;
                case "Value":
                    value = o;
                    break;
                case "Order":
                    order = o;
                    orderInput = order.GetComponentInChildren<TMP_InputField>();
                    break;
                case "Tag":
                    tag = o;
                    tagInput = tag.GetComponentInChildren<TMP_InputField>();
                    break;
                case "ViewerBack":
                    backButton = o;
                    // Back closes the viewer through ShutdownCall.
                    backButton.buttons[0].onClick.AddListener(delegate { ShutdownCall(); });
                    break;
                case "ViewerSave":
                    saveButton = o;
                    saveButton.buttons[0].onClick.AddListener(delegate { SaveWord(); });
                    break;
                case "WarningText":
                    warningText = o;
                    break;
            }
        }
    }

    public void DisplayWord(Word word, bool editAllowed)
    {
        editingAllowed = editAllowed;
        // StartupCall clears any warning left from a previous word.
        StartupCall();
        displayedWord = word;

        string headerText = word.word;
        // Removal flags are shown as dashes, so CAT with both flags set displays as -CAT-.
        if (word.removeFront)
        {
            headerText = "-" + headerText;
        }
        if (word.removeBack)
        {
            headerText = headerText + "-";
        }
        wordHeader.texts[0].SetText(headerText);
        // Values go into the second text element of each row.
        alphagram.texts[1].SetText(word.alphagram);
        frontHook.texts[1].SetText(word.front);
        backHook.texts[1].SetText(word.back);
        lastSeen.texts[1].SetText(word.last.ToString());
        // Shown as correct - wrong (quizzed); for example, 5 - 2 (7).
        tally.texts[1].SetText(word.correct.ToString() + " - " + word.wrong.ToString() + " (" + word.quizzed.ToString() + ")");

        defInput.text = word.definition;
        tagInput.text = word.tags;
        rankInput.text = word.rank.ToString();
        scoreInput.text = word.score.ToString();
        // A value of zero or less is computed with Utility.EnglishScrabbleWordValue and stored
        // back on the word, so it is not computed again next time.
        if (word.value <= 0)
        {
            word.value = Utility.EnglishScrabbleWordValue(word);
        }
        value.texts[1].SetText(word.value.ToString());
        orderInput.text = word.order.ToString();

        // Disabled fields can't be edited, so a read-only view shows the same values without Save.
        defInput.enabled = editingAllowed;
        tagInput.enabled = editingAllowed;
        rankInput.enabled = editingAllowed;
        scoreInput.enabled = editingAllowed;
        orderInput.enabled = editingAllowed;

        saveButton.Active(editingAllowed);
    }

    public void SaveWord()
    {
        // changes counts the fields that differ from the stored word, and it decides whether the
        // database is saved.
        int changes = 0, temp;
        string inputValue;
        warningText.texts[0].SetText("");

        inputValue = rankInput.text;
        // Rank, score and order follow one rule. Empty, unparseable or negative input puts the
        // stored value back in the field and adds a warning, while a valid, different value is
        // copied into the word.
        if (inputValue.Length > 0)
        {
            if (int.TryParse(inputValue, out temp) && temp >= 0)
            {
                if (displayedWord.rank != temp)
                {
                    displayedWord.rank = temp;
                    changes++;
                }
            }
            else
            {
                rankInput.text = displayedWord.rank.ToString();
                // Rank is checked first, so its warning replaces the text. The later checks add
                // their warning on a new line when one is already present.
                warningText.texts[0].SetText("Rank cannot be negative. Reverting to saved value.");
            }
        }
        else
        {
            rankInput.text = displayedWord.rank.ToString();
            warningText.texts[0].SetText("Rank cannot be left empty. Reverting to saved value.");
        }

        inputValue = scoreInput.text;
        if (inputValue.Length > 0)
        {
            if (int.TryParse(inputValue, out temp) && temp >= 0)
            {
                if (displayedWord.score != temp)
                {
                    displayedWord.score = temp;
                    changes++;
                }
            }
            else
            {
                scoreInput.text = displayedWord.score.ToString();
                if (warningText.texts[0].text.Length > 0)
                {
                    warningText.texts[0].text += "\nScore cannot be negative. Reverting to saved value.";
                }
                else
                {
                    warningText.texts[0].SetText("Score cannot be negative. Reverting to saved value.");
                }
            }
        }
        else
        {
            scoreInput.text = displayedWord.score.ToString();
            if (warningText.texts[0].text.Length > 0)
            {
                warningText.texts[0].text += "\nScore cannot be empty. Reverting to saved value.";
            }
            else
            {
                warningText.texts[0].SetText("Score cannot be empty. Reverting to saved value.");
            }
        }

        inputValue = orderInput.text;
        if (inputValue.Length > 0)
        {
            if (int.TryParse(inputValue, out temp) && temp >= 0)
            {
                if (displayedWord.order != temp)
                {
                    displayedWord.order = temp;
                    changes++;
                }
            }
            else
            {
                orderInput.text = displayedWord.order.ToString();
                if (warningText.texts[0].text.Length > 0)
                {
                    warningText.texts[0].text += "\nOrder cannot be negative. Reverting to saved value.";
                }
                else
                {
                    warningText.texts[0].SetText("Order cannot be negative. Reverting to saved value.");
                }
            }
        }
        else
        {
            orderInput.text = displayedWord.order.ToString();
            if (warningText.texts[0].text.Length > 0)
            {
                warningText.texts[0].text += "\nOrder cannot be empty. Reverting to saved value.";
            }
            else
            {
                warningText.texts[0].SetText("Order cannot be empty. Reverting to saved value.");
            }
        }

        // Underscores are stripped from the definition and the tags, and the stripped text is
        // written back into the inputs before the comparison.
        defInput.text = defInput.text.Replace("_", "");
        if (displayedWord.definition != defInput.text)
        {
            changes++;
            displayedWord.definition = defInput.text;
        }

        tagInput.text = tagInput.text.Replace("_", "");
        if (displayedWord.tags != tagInput.text)
        {
            changes++;
            displayedWord.tags = tagInput.text;
        }

        // Valid fields are saved even when other fields were reverted; in that case the warnings
        // stay and Saved! is not shown.
        if (changes > 0) 
        {
            wordCrow.SaveDB();
            if (warningText.texts[0].text.Length <= 0)
            {
                warningText.texts[0].SetText("Saved!");
            }
        }
        else if (warningText.texts[0].text.Length <= 0)
        {
            warningText.texts[0].SetText("Nothing was changed, so nothing to save.");
        }
    }
}
