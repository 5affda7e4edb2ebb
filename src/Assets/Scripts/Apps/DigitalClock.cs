/*
 * Runs a two-sided game clock: each side counts down its own time budget while its turn runs, and
 * tapping a side's timer ends that side's turn and starts the other's. Listeners wired in
 * AssignObjects drive TurnStart, TogglePause, the settings panel and a triple-click reset. Update
 * subtracts frame time from whichever side is running and calls SyncTimers to redraw. Eight
 * settings (budget, increment, overtime period and penalty per side) live in fields, are mirrored
 * in input fields, are checked by SyncSettings and are stored in a text file with one value per
 * line. AssignObjects must have filled settingsInputs before StartCall runs DefaultSettings and
 * LoadSettings.
 */
using UnityEngine;
using TMPro;
using System.IO;

public class DigitalClock : App
{
    public RectTransform verticalResizerRotated;
    GUIObject backButton;
    GUIObject settingsButton;

    GUIObject leftTimer;
    GUIObject rightTimer;
    GUIObject middleTimer;
    TextMeshProUGUI leftTimeText;
    TextMeshProUGUI leftTurnText;
    TextMeshProUGUI rightTimeText;
    TextMeshProUGUI rightTurnText;
    /// <summary>
    /// Remaining budget in seconds. Nothing clamps it at zero, so it keeps falling once spent, and
    /// SyncTimers turns the negative part into an overtime penalty.
    /// </summary>
    float leftTime;
    float rightTime;
    /// <summary>
    /// Seconds spent in the current turn, zeroed when that side starts a new turn while the clock
    /// is running.
    /// </summary>
    float leftTurnTime;
    float rightTurnTime;
    GameObject middlePause;
    GameObject middlePlay;

    GameObject leftBG;
    GameObject rightBG;
    GameObject leftOvertime;
    GameObject rightOvertime;
    bool paused;
    /// <summary>
    /// Budgets are in minutes (ResetTimer multiplies by 60), while increments and overtime periods
    /// are in seconds because they are added to or divided into the second counts.
    /// </summary>
    float leftTimeSetting;
    float rightTimeSetting;
    float leftIncrementSetting;
    float rightIncrementSetting;
    float leftOversecSetting;
    float rightOversecSetting;
    float leftPenaltySetting;
    float rightPenaltySetting;
    bool leftRunning;
    bool rightRunning;
    /// <summary>
    /// True once that side has had its increment for the current turn, and also set by a reset so
    /// the first turn gets none; starting the opponent's turn clears it.
    /// </summary>
    bool leftExtended;
    bool rightExtended;
    /// <summary>
    /// Recomputed by SyncTimers from how far the budget has gone below zero.
    /// </summary>
    float leftOvertimePenalty;
    float rightOvertimePenalty;

    GUIObject clockSettingsBox;
    TMP_InputField leftTimeInput;
    TMP_InputField rightTimeInput;
    TMP_InputField leftIncInput;
    TMP_InputField rightIncInput;
    TMP_InputField leftOversecsInput;
    TMP_InputField rightOversecsInput;
    TMP_InputField leftPenaltyInput;
    TMP_InputField rightPenaltyInput;
    TMP_InputField[] settingsInputs;

    TextMeshProUGUI leftOvertimeText;
    TextMeshProUGUI rightOvertimeText;

    /// <summary>
    /// These indices key GetSetting, SetSetting, settingsInputs and the settings file. The file
    /// order is left time, right time, left inc, right inc, left penalty, right penalty, left
    /// oversec, right oversec.
    /// </summary>
    public const int LEFT_TIME = 0;
    public const int RIGHT_TIME = 1;
    public const int LEFT_INC = 2;
    public const int RIGHT_INC = 3;
    public const int LEFT_OVERSEC = 5;
    public const int RIGHT_OVERSEC = 7;
    public const int LEFT_PENALTY = 4;
    public const int RIGHT_PENALTY = 6;
    public const int NUM_SETTINGS = 8;
    /// <summary>
    /// Each click sets resetClickTimer back to 1 second, and Update clears this count when that
    /// timer runs out.
    /// </summary>
    int resetClicked;
    float resetClickTimer;
    string settingsFilepath;

    public override void StartCall(WordCrow wc)
    {
        base.StartCall(wc);

        if(verticalResizer.gameObject.activeSelf)
        {
            // Copies the vertical resizer's size with width and height swapped, plus its scale,
            // only when that resizer is active.
            verticalResizerRotated.sizeDelta = new Vector2(verticalResizer.sizeDelta.y, verticalResizer.sizeDelta.x);
            verticalResizerRotated.localScale = verticalResizer.localScale;
        }

        // Defaults go in first, so a missing or unreadable settings file still leaves values and
        // filled-in inputs.
        DefaultSettings();
        settingsFilepath = Application.persistentDataPath + "/Settings/ClockSettings.txt";
        LoadSettings();

        clockSettingsBox.Active(false);

        // Both sides start stopped at their full budget, and paused makes SyncTimers show the play
        // icon.
        paused = true;
        ResetTimer(true);
        ResetTimer(false);
        SyncTimers();
    }

    /// <summary>
    /// Uses the current settings without reloading the file, so budget edits made in the panel take
    /// effect here.
    /// </summary>
    public void ResetTimers()
    {
        ResetTimer(true);
        ResetTimer(false);
        paused = true;
        SyncTimers();
    }

    /// <summary>
    /// Refills one side from its budget setting; for example, 25 minutes gives 1500 seconds.
    /// Setting extended to true means the first turn after a reset earns no increment.
    /// </summary>
    public void ResetTimer(bool left)
    {
        if(left)
        {
            leftTime = leftTimeSetting * 60;
            leftTurnTime = 0;
            leftOvertimePenalty = 0;
            leftRunning = false;
            leftExtended = true;
        }
        else
        {
            rightTime = rightTimeSetting * 60;
            rightTurnTime = 0;
            rightOvertimePenalty = 0;
            rightRunning = false;
            rightExtended = true;
        }
    }

    public override void AssignObjects()
    {
        for(int i = 0; i < objects.Count; i++)
        {
            GUIObject go = objects[i];

            // Objects are matched by name and unmatched names are ignored. Each case relies on the
            // indexed buttons, texts and rects being present.
            switch(go.name)
            {
                case "BackButton":
                    backButton = go;
                    backButton.buttons[0].onClick.AddListener(() => 
                    {
                        ShutdownCall();
                    });
                    break;
                case "SettingsButton":
                    settingsButton = go;
                    settingsButton.buttons[0].onClick.AddListener(() => 
                    {
                        OpenSettings(true);
                    });
                    break;
                case "LeftTimer":
                    leftTimer = go;
                    leftTimeText = go.texts[0];
                    leftTurnText = go.texts[1];
                    leftOvertimeText = go.texts[2];
                    leftBG = leftTimer.rects[1].gameObject;
                    leftOvertime = leftTimer.rects[2].gameObject;
                    // Tapping the left timer ends the left turn and starts the right one.
                    leftTimer.buttons[0].onClick.AddListener(() =>
                    {
                        TurnStart(false);
                    });
                    break;
                case "RightTimer":
                    rightTimer = go;
                    rightTimeText = go.texts[0];
                    rightTurnText = go.texts[1];
                    rightOvertimeText = go.texts[2];
                    rightBG = rightTimer.rects[1].gameObject;
                    rightOvertime = rightTimer.rects[2].gameObject;
                    // Tapping the right timer ends the right turn and starts the left one.
                    rightTimer.buttons[0].onClick.AddListener(() =>
                    {
                        TurnStart(true);
                    });
                    break;
                case "MiddleTimer":
                    middleTimer = go;
                    middlePlay = middleTimer.rects[1].gameObject;
                    middlePause = middleTimer.rects[2].gameObject;
                    middleTimer.buttons[0].onClick.AddListener(() =>
                    {
                        TogglePause();
                    });
                    break;
                case "TimerSettings":
                    clockSettingsBox = go;
                    clockSettingsBox.buttons[0].onClick.AddListener(() => 
                    {
                        OpenSettings(false);
                    });
                    clockSettingsBox.buttons[1].onClick.AddListener(() =>
                    {
                        DefaultSettings();
                    });
                    clockSettingsBox.buttons[2].onClick.AddListener(() => 
                    {
                        ResetClockClicked();
                    });
                    clockSettingsBox.buttons[3].onClick.AddListener(() => 
                    {
                        SaveSettings();
                    });

                    // The rects are read with an offset of one, so setting index i maps to rects[i
                    // + 1].
                    leftTimeInput = clockSettingsBox.rects[LEFT_TIME + 1].GetComponent<TMP_InputField>();
                    rightTimeInput = clockSettingsBox.rects[RIGHT_TIME + 1].GetComponent<TMP_InputField>();
                    leftIncInput = clockSettingsBox.rects[LEFT_INC + 1].GetComponent<TMP_InputField>();
                    rightIncInput = clockSettingsBox.rects[RIGHT_INC + 1].GetComponent<TMP_InputField>();
                    leftOversecsInput = clockSettingsBox.rects[LEFT_OVERSEC + 1].GetComponent<TMP_InputField>();
                    rightOversecsInput = clockSettingsBox.rects[RIGHT_OVERSEC + 1].GetComponent<TMP_InputField>();
                    leftPenaltyInput = clockSettingsBox.rects[LEFT_PENALTY + 1].GetComponent<TMP_InputField>();
                    rightPenaltyInput = clockSettingsBox.rects[RIGHT_PENALTY + 1].GetComponent<TMP_InputField>();

                    settingsInputs = new TMP_InputField[NUM_SETTINGS];
                    settingsInputs[LEFT_TIME] = leftTimeInput;
                    settingsInputs[RIGHT_TIME] = rightTimeInput;
                    settingsInputs[LEFT_INC] = leftIncInput;
                    settingsInputs[RIGHT_INC] = rightIncInput;
                    settingsInputs[LEFT_OVERSEC] = leftOversecsInput;
                    settingsInputs[RIGHT_OVERSEC] = rightOversecsInput;
                    settingsInputs[LEFT_PENALTY] = leftPenaltyInput;
                    settingsInputs[RIGHT_PENALTY] = rightPenaltyInput;

                    for(int j = 0; j < NUM_SETTINGS; j++)
                    {
                        // Each finished edit revalidates all eight inputs, not only the one that
                        // was edited.
                        settingsInputs[j].onEndEdit.AddListener((string a) => 
                        {
                            SyncSettings();
                        });
                    }
                    break;
            }
        }
    }

    public void TogglePause()
    {
        paused = !paused;
        SyncTimers();
    }

    /// <summary>
    /// Afterwards exactly one side runs. The side being started always reaches a branch that clears
    /// paused, so the clock is running afterwards and Update redraws it on the next frame.
    /// </summary>
    public void TurnStart(bool left)
    {
        LeftTurnStart(left);
        RightTurnStart(!left);
    }

    /// <summary>
    /// When this side starts while the clock runs, its turn time is zeroed and it gets its
    /// increment unless it already had one; the opponent is then marked as due for its increment.
    /// Example with an increment of 5: when right hands over, left goes from 100 to 105 seconds.
    /// Starting from a pause only unpauses, so turn time carries over and no increment is added.
    /// </summary>
    public void LeftTurnStart(bool b)
    {
        if(leftRunning != b)
        {
            leftRunning = b;

            if(b)
            {
                if(!paused)
                {
                    leftTurnTime = 0;

                    if(!leftExtended)
                    {
                        leftTime += leftIncrementSetting;
                        leftExtended = true;
                    }
                    rightExtended = false;
                }
                paused = false;
            }
        }
        else
        {
            // This side's state is unchanged, so tapping again only resumes a paused clock.
            paused = false;
        }
    }

    /// <summary>
    /// Mirror of LeftTurnStart with the sides swapped.
    /// </summary>
    public void RightTurnStart(bool b)
    {
        if(rightRunning != b)
        {
            rightRunning = b;

            if(b)
            {
                if(!paused)
                {
                    rightTurnTime = 0;
                    
                    if(!rightExtended)
                    {
                        rightTime += rightIncrementSetting;
                        rightExtended = true;
                    }
                    leftExtended = false;
                }
                paused = false;
            }
        }
        else
        {
            paused = false;
        }
    }

    public void SyncTimers()
    {
        leftTimeText.SetText(Utility.SecondsToTime(leftTime));
        rightTimeText.SetText(Utility.SecondsToTime(rightTime));
        leftTurnText.SetText(Utility.SecondsToTime(leftTurnTime));
        rightTurnText.SetText(Utility.SecondsToTime(rightTurnTime));

        // The penalty grows by one step for each overtime period that has begun. With leftTime
        // -61, a period of 60 and a penalty of 10, ceil(61/60) = 2, giving 20. A period of 0 turns
        // overtime off and avoids dividing by zero.
        if(leftTime < 0 && leftOversecSetting > 0)
        {
            leftOvertimePenalty = leftPenaltySetting * Mathf.CeilToInt(Mathf.Abs(leftTime) / leftOversecSetting);
            // A penalty setting of 0 gives 0 here, so the overlay below stays hidden.
            if(leftOvertimePenalty > 0)
            {
                leftOvertimeText.SetText("Overtime -" + leftOvertimePenalty);
            }
        }
        else
        {
            leftOvertimePenalty = 0;
        }

        if(rightTime < 0 && rightOversecSetting > 0)
        {
            rightOvertimePenalty = rightPenaltySetting * Mathf.CeilToInt(Mathf.Abs(rightTime) / rightOversecSetting);
            if(rightOvertimePenalty > 0)
            {
                rightOvertimeText.SetText("Overtime -" + rightOvertimePenalty);
            }
        }
        else
        {
            rightOvertimePenalty = 0;
        }

        // The overlays are driven only by whether the computed penalty is positive.
        leftOvertime.SetActive(leftOvertimePenalty > 0);
        rightOvertime.SetActive(rightOvertimePenalty > 0);

        // The background highlight marks the side whose clock is running.
        leftBG.SetActive(leftRunning);
        rightBG.SetActive(rightRunning);

        middlePause.SetActive(!paused);
        middlePlay.SetActive(paused);
    }

    /// <summary>
    /// Opening the panel pauses and redraws. Closing only hides it and leaves the clock paused
    /// until the user resumes.
    /// </summary>
    public void OpenSettings(bool b)
    {
        clockSettingsBox.Active(b);
        if(b)
        {
            paused = true;
            SyncTimers();
        }
    }

    /// <summary>
    /// Unknown indices read as 0.
    /// </summary>
    public float GetSetting(int ind)
    {
        switch(ind)
        {
            case LEFT_INC:
                return leftIncrementSetting;
            case RIGHT_INC:
                return rightIncrementSetting;
            case LEFT_TIME:
                return leftTimeSetting;
            case RIGHT_TIME:
                return rightTimeSetting;
            case LEFT_OVERSEC:
                return leftOversecSetting;
            case RIGHT_OVERSEC:
                return rightOversecSetting;
            case LEFT_PENALTY:
                return leftPenaltySetting;
            case RIGHT_PENALTY:
                return rightPenaltySetting;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Unknown indices are ignored.
    /// </summary>
    public void SetSetting(int ind, float value)
    {
        switch(ind)
        {
            case LEFT_INC:
                leftIncrementSetting = value;
                break;
            case RIGHT_INC:
                rightIncrementSetting = value;
                break;
            case LEFT_TIME:
                leftTimeSetting = value;
                break;
            case RIGHT_TIME:
                rightTimeSetting = value;
                break;
            case LEFT_PENALTY:
                leftPenaltySetting = value;
                break;
            case RIGHT_PENALTY:
                rightPenaltySetting = value;
                break;
            case LEFT_OVERSEC:
                leftOversecSetting = value;
                break;
            case RIGHT_OVERSEC:
                rightOversecSetting = value;
                break;
        }
    }

    /// <summary>
    /// Unparseable text reverts to the stored value. Negative values also revert, except penalties,
    /// which take their absolute value (-5 becomes 5). Zero is refused for the two budgets, which
    /// keep their old value, but accepted for the other settings. Positive values are stored.
    /// Parsing follows the current culture.
    /// </summary>
    public void SyncSettings()
    {
        for(int i = 0; i < settingsInputs.Length; i++)
        {
            string s = settingsInputs[i].text;
            if(float.TryParse(s, out float val))
            {
                if(val < 0)
                {
                    if(i == LEFT_PENALTY || i == RIGHT_PENALTY)
                    {
                        val = Mathf.Abs(val);
                        SetSetting(i,val);
                        settingsInputs[i].text = val.ToString();
                    }
                    else
                    {
                        settingsInputs[i].text = GetSetting(i).ToString();
                    }
                }
                else if(val == 0)
                {
                    if(i == LEFT_TIME || i == RIGHT_TIME)
                    {
                        settingsInputs[i].text = GetSetting(i).ToString();
                    }
                    else
                    {
                        SetSetting(i,val);
                    }
                }
                else
                {
                    SetSetting(i,val);
                }
            }
            else
            {
                settingsInputs[i].text = GetSetting(i).ToString();
            }
        }
    }

    /// <summary>
    /// Changes only the stored settings and their inputs. Timers in progress keep their times until
    /// the next reset.
    /// </summary>
    public void DefaultSettings()
    {
        leftTimeSetting = 25;
        rightTimeSetting = 25;
        leftIncrementSetting = 0;
        rightIncrementSetting = 0;
        leftPenaltySetting = 10;
        rightPenaltySetting = 10;
        leftOversecSetting = 60;
        rightOversecSetting = 60;

        for(int i = 0; i < settingsInputs.Length; i++)
        {
            settingsInputs[i].text = GetSetting(i).ToString();
        }
    }

    /// <summary>
    /// Needs three clicks, each less than about a second after the previous one. For example,
    /// clicks at 0, 0.8 and 1.5 seconds reset both timers, while a longer gap lets Update clear the
    /// count.
    /// </summary>
    public void ResetClockClicked()
    {
        resetClicked++;
        resetClickTimer = 1;
        if(resetClicked >= 3)
        {
            ResetTimers();
            resetClicked = 0;
            resetClickTimer = 0;
        }
    }

    /// <summary>
    /// Reads eight lines in index order with float.Parse. A missing line or a bad number throws,
    /// and the catch returns early, so SyncSettings is skipped.
    /// </summary>
    public void LoadSettings()
    {
        if(File.Exists(settingsFilepath))
        {
            try
            {
                using StreamReader reader = File.OpenText(settingsFilepath);
                for(int i = 0; i < NUM_SETTINGS; i++)
                {
                    string line = reader.ReadLine();
                    SetSetting(i,float.Parse(line));
                    settingsInputs[i].text = GetSetting(i).ToString();
                }
                reader.Close();
            }
            catch
            {
                //Read did not load settings, default settings
                return;
            }
        }

        // Reached when there is no file or all eight lines parsed, and runs the inputs through the
        // same checks as manual edits.
        SyncSettings();
    }

    /// <summary>
    /// Overwrites the file with the stored fields, one per line in index order, which is the order
    /// LoadSettings reads. The fields already match the inputs because SyncSettings copies them on
    /// each finished edit.
    /// </summary>
    public void SaveSettings()
    {
        StreamWriter writer = File.CreateText(settingsFilepath);
        for(int i = 0; i < NUM_SETTINGS; i++)
        {
            writer.WriteLine(GetSetting(i).ToString());
        }
        writer.Close();
    }

    private void Update()
    {
        // Time passes only while unpaused. The running side loses frame time from its budget and
        // adds the same amount to its turn time, and the display refreshes only while some side
        // runs.
        if(!paused)
        {
            if(leftRunning)
            {
                leftTime -= Time.deltaTime;
                leftTurnTime += Time.deltaTime;

            }
            if(rightRunning)
            {
                rightTime -= Time.deltaTime;
                rightTurnTime += Time.deltaTime;
            }
            if(leftRunning || rightRunning)
            {
                SyncTimers();
            }
        }  

        // Counts down even while paused, so the reset window still expires while the settings
        // panel is open.
        if(resetClickTimer > 0)
        {
            resetClickTimer -= Time.deltaTime;
            if(resetClickTimer <= 0)
            {
                resetClicked = 0;
            }
        }     
    }  

}
