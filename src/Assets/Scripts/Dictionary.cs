/*
 * Runs a dictionary editing screen: the user looks up a word and edits its definition and tags.
 * The edits are held as pending DictionaryEntry records until they are flushed into the Word
 * objects. Two parallel lists, wordsChanged and wordStrings, use the same index for the same word,
 * and every add or remove touches both. AssignObjects wires the scene controls to the methods
 * below. End-edit events on the inputs drive SearchWord and WordChanged, which keep the pending
 * list and the button counters in step. Pending edits can be shown as a two-page history built by
 * SyncHistory, and can be written to or merged from a text file through a file dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SimpleFileBrowser;
using System.Linq;

public class Dictionary : App
{
    /// <summary>
    /// Creates the pending-edit lists and the entry box pool. The hiding step runs only once
    /// AssignObjects has set historyBG. It leaves the history hidden and both edit fields disabled
    /// until a word is looked up.
    /// </summary>
    public override void StartCall(WordCrow wc){
        base.StartCall(wc);
        wordsChanged = new List<DictionaryEntry>();
        wordStrings = new List<string>();
        entryBoxes = new List<GUIObject>();

        if (historyBG != null){
            historyBG.Active(false);
            entryPrefab.Active(false);
            defInput.enabled = false;
            tagInput.enabled = false;
            saveButton.texts[1].SetText("");
        }
    }

    GUIObject backButton, saveButton, editsButton, saveFileButton, loadFileButton, wordInputBG, defInputBG, tagInputBG;
    TMP_InputField wordInput, defInput, tagInput;

    /// <summary>
    /// Pending edits, parallel to wordStrings: wordStrings[i] is the spelling of wordsChanged[i].
    /// This lets IndexOf find an entry by spelling.
    /// </summary>
    List<DictionaryEntry> wordsChanged;
    List<string> wordStrings;
    Word activeWord;
    GUIObject historyBG;
    GUIObject entryPrefab;
    /// <summary>
    /// Pool of history boxes, reused by position. Boxes beyond the current entry count are hidden
    /// rather than destroyed.
    /// </summary>
    List<GUIObject> entryBoxes;

    RectTransform leftPage, rightPage;

    float ENTRY_BOX_GAP, ENTRY_BOX_WORD_HEIGHT;

    public override void AssignObjects(){
        foreach(GUIObject a in objects)
        {
            // Controls are matched by object name. An object whose name matches no case leaves its
            // field unset and its listener unwired.
            switch(a.name)
            {
                case "BackButton":
                    backButton = a;
                    backButton.buttons[0].onClick.AddListener(()=>
                    {
                        ShutdownCall();
                    });
                    break;
                case "EditsButton":
                    editsButton = a;
                    editsButton.buttons[0].onClick.AddListener(()=>
                    {
                        OpenHistory(true);
                    });
                    editsButton.texts[1].gameObject.SetActive(false);
                    break;
                case "SaveButton":
                    saveButton = a;
                    saveButton.buttons[0].onClick.AddListener(()=>
                    {
                        SaveDefinitions();
                    });
                    break;
                case "SaveFileButton":
                    saveFileButton = a;
                    saveFileButton.buttons[0].onClick.AddListener(()=>
                    {
                        SaveFile();
                    });
                    break;
                case "LoadFileButton":
                    loadFileButton = a;
                    loadFileButton.buttons[0].onClick.AddListener(()=>
                    {
                        LoadFile();
                    });
                    break;
                case "HistoryBG":
                    historyBG = a;
                    leftPage = historyBG.rects[1];
                    rightPage = historyBG.rects[2];
                    historyBG.buttons[0].onClick.AddListener(()=>
                    {
                        OpenHistory(false);
                    });
                    break;
                case "WordInputBG":
                    wordInputBG = a;
                    wordInput = wordInputBG.rects[1].GetComponent<TMP_InputField>();
                    // Each finished edit of the word field triggers a lookup. The definition and
                    // tag fields instead record pending changes through WordChanged.
                    wordInput.onEndEdit.AddListener((string text) =>{
                        SearchWord();
                    });
                    break;
                case "DefInputBG":
                    defInputBG = a;
                    defInput = defInputBG.rects[1].GetComponent<TMP_InputField>();
                    defInput.onEndEdit.AddListener((string text) =>{
                        WordChanged();
                    });
                    break;
                case "TagInputBG":
                    tagInputBG = a;
                    tagInput = tagInputBG.rects[1].GetComponent<TMP_InputField>();
                    tagInput.onEndEdit.AddListener((string text) =>{
                        WordChanged();
                    });
                    break;
                // EntryBox is the template cloned by SyncHistory. Its first child's vertical
                // offset becomes the layout gap, and that child's height becomes the minimum line
                // height.
                case "EntryBox":
                    entryPrefab = a;
                    ENTRY_BOX_GAP = Mathf.Abs(entryPrefab.rects[1].anchoredPosition.y);
                    ENTRY_BOX_WORD_HEIGHT = entryPrefab.rects[1].sizeDelta.y;
                    break;
            }
        }
    }

    public void OpenHistory(bool b){
        historyBG.Active(b);
        if(b){
            SyncHistory();
        }
    }

    /// <summary>
    /// Lays entries out down two pages, with the left page taking the larger half. For example, 5
    /// entries give leftCount 3, so indices 0–2 go left and 3–4 go right. Each box's y is the
    /// running total of the heights above it on its page, counted downward as negative values.
    /// </summary>
    public void SyncHistory(){

        int count = wordsChanged.Count;
        int leftCount = (count+1)/2;

        float heightOne = 0;
        float heightTwo = 0;
        Vector2 sd;
        for(int i =0;i<count;i++){
            DictionaryEntry entry = wordsChanged[i];
            GUIObject gui;
            RectTransform parent;
            if(i<leftCount){
                parent = leftPage;
            } else{
                parent = rightPage;
            }
            if(i<entryBoxes.Count){
                gui = entryBoxes[i];
                gui.rects[0].SetParent(parent);
            } else{
                gui = Instantiate(entryPrefab.gameObject, parent).GetComponent<GUIObject>();
                entryBoxes.Add(gui);
                // The index is copied so each listener keeps this box's position rather than the
                // shared loop variable. Boxes are reused by position, so after removals the index
                // still matches wordsChanged.
                int ind = i;
                gui.buttons[0].onClick.AddListener(()=>
                {
                    ButtonClicked(ind, "L");
                });
                gui.buttons[1].onClick.AddListener(()=>
                {
                    ButtonClicked(ind, "D");
                });
            }
            gui.Active(true);
            gui.index = i;
            gui.texts[0].SetText(entry.word.word);
            gui.texts[1].SetText(entry.newDef);
            gui.texts[2].SetText(entry.newTag);
            // Forces a text layout so that preferredHeight reflects the text just set, not the
            // text a reused box showed before.
            gui.texts[1].ForceMeshUpdate();
            gui.texts[2].ForceMeshUpdate();
            // Short or empty texts are padded to one word line, so an empty field still takes up
            // space.
            float defHeight = gui.texts[1].preferredHeight;
            if(defHeight<ENTRY_BOX_WORD_HEIGHT){
                defHeight = ENTRY_BOX_WORD_HEIGHT;
            }
            float tagHeight = gui.texts[2].preferredHeight;
            if(tagHeight<ENTRY_BOX_WORD_HEIGHT){
                tagHeight = ENTRY_BOX_WORD_HEIGHT;
            }
            sd = gui.rects[2].sizeDelta;
            sd.y = defHeight;
            gui.rects[2].sizeDelta = sd;
            sd = gui.rects[3].sizeDelta;
            sd.y = tagHeight;
            gui.rects[3].sizeDelta = sd;

            Vector2 ap = gui.rects[3].anchoredPosition;
            ap.y = gui.rects[2].anchoredPosition.y-defHeight;
            gui.rects[3].anchoredPosition = ap;

            sd = gui.rects[0].sizeDelta;
            // Box height is the definition plus the tags plus the word line plus two gaps. For
            // example, 30 + 20 + 20 + 2·5 = 80 with a line height of 20 and a gap of 5.
            sd.y = defHeight+tagHeight+ENTRY_BOX_WORD_HEIGHT+ENTRY_BOX_GAP*2;
            gui.rects[0].sizeDelta = sd;
            ap = gui.rects[0].anchoredPosition;
            if(i<leftCount){
                ap.y = heightOne;
                heightOne-=sd.y;
            } else{
                ap.y = heightTwo;
                heightTwo-=sd.y;
            }
            gui.rects[0].anchoredPosition = ap;
        }
        // Each page's height is set to the total height stacked on it, so its rect spans every box
        // placed there.
        sd = leftPage.sizeDelta;
        sd.y = Mathf.Abs(heightOne);
        leftPage.sizeDelta = sd;
        sd = rightPage.sizeDelta;
        sd.y = Mathf.Abs(heightTwo);
        rightPage.sizeDelta = sd;

        for(int i =count;i<entryBoxes.Count;i++){
            entryBoxes[i].Active(false);
        }
    }
    /// <summary>
    /// Only the first character of code is read: 'D' discards the pending edit at ind, and anything
    /// else opens that word in the editor. If the discarded word is the one being edited, SyncWord
    /// reloads its stored definition and tags, because its entry is gone.
    /// </summary>
    public override void ButtonClicked(int ind, string code){
        if(code[0]=='D'){
            DictionaryEntry de = wordsChanged[ind];
            wordsChanged.RemoveAt(ind);
            wordStrings.RemoveAt(ind);
            if(activeWord!=null && activeWord.word==de.word.word){
                SyncWord();
            }
            SyncHistory();
            UpdateButtons();
        } else{
            DictionaryEntry de = wordsChanged[ind];
            // Choosing the word already being edited just closes the history. Choosing another
            // word loads it into the inputs first.
            if(activeWord!=null && activeWord.word==de.word.word){
                OpenHistory(false);
            } else{
                activeWord = de.word;
                wordInput.text = activeWord.word;
                SyncWord();
                OpenHistory(false);
            }
        }
    }

    /// <summary>
    /// The input is uppercased before the lookup. An empty field, or a null from CheckWord, leaves
    /// no active word, which SyncWord shows as cleared and disabled fields.
    /// </summary>
    public void SearchWord(){
        if(wordInput.text.Length>0){
            wordInput.text = wordInput.text.ToUpper();
            activeWord = wordCrow.CheckWord(wordInput.text);
            SyncWord();
        } else{
            activeWord = null;
            SyncWord();
        }
    }
    string prevDef, prevTag;
    /// <summary>
    /// Records the word's stored definition and tags as the baseline that HasWordChanged compares
    /// against, then overlays any pending edit. A pending edit equal to the stored values is
    /// dropped here, for example after a file load that restores the original text.
    /// </summary>
    public void SyncWord(){
        if(activeWord==null){
            defInput.text = "";
            tagInput.text = "";
            defInput.enabled = false;
            tagInput.enabled = false;
        } else{
            prevDef = activeWord.definition;
            prevTag = activeWord.tags;
            defInput.text = prevDef;
            tagInput.text = prevTag;

            defInput.enabled = true;
            tagInput.enabled = true;

            int ind = wordStrings.IndexOf(activeWord.word);
            if(ind>=0){
                defInput.text = wordsChanged[ind].newDef;
                tagInput.text = wordsChanged[ind].newTag;
                if(!HasWordChanged()){
                    wordsChanged.RemoveAt(ind);
                    wordStrings.RemoveAt(ind);
                    UpdateButtons();
                }
            }
        }
    }

    /// <summary>
    /// Relies on SyncWord having set prevDef and prevTag for the active word. The word counts as
    /// unchanged only when both fields match exactly.
    /// </summary>
    public bool HasWordChanged(){
        if(defInput.text.Length==prevDef.Length&&tagInput.text.Length==prevTag.Length&&defInput.text.Equals(prevDef)&&tagInput.text.Equals(prevTag)){
            return false;
        }
        return true;
    }

    public void WordChanged(){
        if(activeWord!=null){

            // Underscores are removed because SaveString joins fields with '_' and LoadString
            // splits on it. An underscore left in a definition would push the tag into the wrong
            // field on reload.
            defInput.text = defInput.text.Replace("_","");
            tagInput.text = tagInput.text.Replace("_","");

            int ind = wordStrings.IndexOf(activeWord.word);
            // Three outcomes: update the existing pending entry, create one for a newly edited
            // word, or drop the entry when both fields are back to their stored values.
            if(HasWordChanged()){
                if(ind>=0){
                    wordsChanged[ind].newDef = defInput.text;
                    wordsChanged[ind].newTag = tagInput.text;
                } else{
                    DictionaryEntry entry = new DictionaryEntry(activeWord);
                    entry.newDef = defInput.text;
                    entry.newTag = tagInput.text;

                    wordsChanged.Add(entry);
                    wordStrings.Add(activeWord.word);
                }
            } else{
                if(ind>=0){
                    wordsChanged.RemoveAt(ind);
                    wordStrings.RemoveAt(ind);
                }
            }
            UpdateButtons();
        }
    }

    /// <summary>
    /// Shows a counter such as "3 words edited" on the save button, plus an indicator on the edits
    /// button. Both are hidden when nothing is pending.
    /// </summary>
    public void UpdateButtons(){
        if(wordsChanged.Count>0){
            saveButton.texts[1].gameObject.SetActive(true);
            editsButton.texts[1].gameObject.SetActive(true);
            saveButton.texts[1].SetText(wordsChanged.Count.ToString()+" words edited");
        } else{
            saveButton.texts[1].gameObject.SetActive(false);
            editsButton.texts[1].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Flush writes each pending definition and tag into its Word object, then DictionaryEdited is
    /// called once. Nothing runs when no edits are pending.
    /// </summary>
    public void SaveDefinitions(){
        if(wordsChanged.Count>0){
            for(int i=0;i<wordsChanged.Count;i++){
                wordsChanged[i].Flush();
            }
            wordCrow.DictionaryEdited();
        }
    }

    public void SaveFile(){
        StartCoroutine(SaveFileCRT());
    }

    public void LoadFile(){
        StartCoroutine(LoadFileCRT());
    }

    public IEnumerator SaveFileCRT()
    {
        // Waits for the save dialog. The file is written only if the dialog succeeds.
        yield return FileBrowser.WaitForSaveDialog(FileBrowser.PickMode.Files, false, null, null, "Save", "Save");
        
        if (FileBrowser.Success)
        {
            // File layout: a header line, then the entry count, then one word_definition_tags line
            // per pending edit.
            List<string> line = new List<string>();
            
            int savedDictSize = wordsChanged.Count;
            line.Add("#-WordCrowDict");
            line.Add(savedDictSize.ToString());
            for(int i =0;i<wordsChanged.Count;i++){
                line.Add(wordsChanged[i].SaveString());
            }

            yield return wordCrow.wordbank.ListToFile(line, FileBrowser.Result[0]);

            SummonPopup("Your text file has been saved!");
        }
        yield return null;
    }

    public IEnumerator LoadFileCRT()
    {
        yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.Files, false, null, null, "Load", "Select");

        if (FileBrowser.Success)
        {
            
            List<string> line = new List<string>();
            // FileToList fills line in place while the coroutine waits on it.
            yield return wordCrow.wordbank.FileToList(line, FileBrowser.Result[0]);

            string compare = "#-WordCrowDict";
            // A file without the header on its first line is ignored, with no popup. The second
            // line must hold the entry count, followed by that many entry lines.
            if(line!=null && line.Count>0 && line[0].Equals(compare)){
                int entryCount = int.Parse(line[1]);
                DictionaryEntry[] savedEntries = new DictionaryEntry[entryCount];
                for(int i =0;i<entryCount;i++){
                    savedEntries[i] = new DictionaryEntry(line[i+2]);
                }
                for(int i =0;i<entryCount;i++){
                    DictionaryEntry entry = savedEntries[i];
                    
                    // Loaded entries merge into the pending list. A word already pending gets its
                    // text overwritten. Otherwise the spelling is looked up, and entries for words
                    // CheckWord does not find are skipped.
                    int changedIndex = wordStrings.IndexOf(entry.wordString);
                    if(changedIndex>=0){
                        wordsChanged[changedIndex].newDef = entry.newDef;
                        wordsChanged[changedIndex].newTag = entry.newTag;
                        if(activeWord!=null&&activeWord.word==entry.wordString){
                            SyncWord();
                        }
                    } else{
                        entry.word = wordCrow.CheckWord(entry.wordString);
                        
                        if(entry.word!=null){
                            wordsChanged.Add(entry);
                            wordStrings.Add(entry.wordString);

                            if(activeWord!=null&&activeWord.word==entry.wordString){
                                SyncWord();
                            }
                        }
                    }
                }

                UpdateButtons();

                SummonPopup("Loaded the selected file!");
            }
            
        }

        yield return null;
    }

}

/// <summary>
/// Holds the pending definition and tags for one word. An entry built from a saved line carries
/// only wordString until LoadFileCRT resolves word, and Flush does nothing while word is null.
/// </summary>
public class DictionaryEntry{
    public Word word;

    public string wordString;
    public string newDef, newTag;

    public DictionaryEntry(){}

    public DictionaryEntry(Word w){
        Sync(w);
    }

    public DictionaryEntry(string str){
        LoadString(str);
    }

    public void Sync(Word w){
        word = w;
        newDef = word.definition;
        newTag = word.tags;
        wordString = word.word;
    }
    public void Flush(){
        if(word!=null){
            word.definition = newDef;
            word.tags = newTag;
        }
    }
    /// <summary>
    /// Joins the fields with '_', which is why WordChanged strips underscores from edited text.
    /// </summary>
    public string SaveString(){
        return word.word + "_" + newDef + "_" + newTag;
    }

    /// <summary>
    /// Expects at least three '_'-separated fields. For example, "CAT_a small animal_pet" gives
    /// wordString CAT, newDef "a small animal" and newTag "pet".
    /// </summary>
    public void LoadString(string str){
        string[] spl = str.Split('_');
        wordString = spl[0];
        newDef = spl[1];
        newTag = spl[2];
    }
}
