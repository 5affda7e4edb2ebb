/*
 * Drives one row of the search filter editor. It owns a SearchFilter and keeps the filter's
 * command, operator and and/or/not flags in step with the row's buttons, then turns the typed text
 * into filter fields. StartCall must run first: it wires the button listeners, stores the
 * DBManager that command, operator and delete clicks are handed to, and records the inspector
 * colors used as the selected look. The manager calls back SetCommand and SetOperator, which
 * switch the input type and whether one or two fields are shown. Check runs before the filter is
 * used; it validates the input and fills the filter's text or number fields.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class SearchFilterBox : MonoBehaviour
{
    /// <summary>
    /// Receives the command, operator and delete clicks, so StartCall must set it before any of
    /// those buttons is clicked.
    /// </summary>
    private DBManager manager;
    public RectTransform mainRect;
    public GUIObject andButton, orButton, notButton, deleteButton, mainCommandButton, operatorButton;
    public GameObject singleInputParent, dualInputParent;
    public TMP_InputField singleInput, dualInputLeft, dualInputRight;
    public TextMeshProUGUI warningText;

    [HideInInspector] public SearchFilter filter;
    [HideInInspector] public int index;

    /// <summary>
    /// Selected colors read from the button images in StartCall; Color.white is used as the
    /// unselected look.
    /// </summary>
    private Color andColor, orColor, notColor;

    private const string emptyMessage = "Input cannot be empty.";
    private const string negativeMessage = "Input cannot be negative.";
    private const string rangeMessage = "Invalid range";

    public void StartCall(DBManager dbm)
    {
        manager = dbm;

        mainCommandButton.buttons[0].onClick.AddListener(delegate { CommandClicked(); });
        operatorButton.buttons[0].onClick.AddListener(delegate { OperatorClicked(); });
        andButton.buttons[0].onClick.AddListener(delegate { AndClicked(); });
        orButton.buttons[0].onClick.AddListener(delegate { OrClicked(); });
        notButton.buttons[0].onClick.AddListener(delegate { NotClicked(); });
        deleteButton.buttons[0].onClick.AddListener(delegate { DeleteClicked(); });

        filter = new SearchFilter();
        // The colors are read before any handler runs, because AndClicked, OrClicked and
        // NotClicked overwrite these images with white.
        andColor = andButton.images[0].color;
        orColor = orButton.images[0].color;
        notColor = notButton.images[0].color;
        warningText.SetText("");
    }

    public void Cleanup()
    {
        // The filter is replaced first so that the setters below write into the new instance. The
        // setters also reset the input type, the shown fields and the button colors, leaving And
        // selected and Not off.
        filter = new SearchFilter();
        SetCommand(0);
        SetOperator(0);
        AndClicked();
        NotClicked(false);
        warningText.SetText("");
    }

    public bool Check()
    {
        // Example: typing a?b* with Wordlist gives A?B*, a wildcard count of two and AB as
        // inputWithoutWildcards. The count is reset on each call, so repeated checks don't add up.
        string filterInput = singleInput.text.ToUpper();
        filter.wildcards = 0;
        if (filter.command == SearchFilterCommand.Wordlist ||
            filter.command == SearchFilterCommand.Subanagram)
        {
            int i;
            string inputNoWildcards = "";
            for (i = 0; i < filterInput.Length; i++)
            {
                if (filterInput[i] == '?' ||
                    filterInput[i] == '*')
                {
                    filter.wildcards++;
                }
                else
                {
                    inputNoWildcards += filterInput[i];
                }
            }
            filter.inputWithoutWildcards = inputNoWildcards;
        }
        // The uppercased text is written back so the field shows what the filter will use.
        singleInput.text = filterInput;
        warningText.SetText("");

        if (filter.opcode == SearchFilterOperator.Range)
        {
            // Both bounds are required, and an empty side fails before any parsing.
            if (dualInputLeft.text.Length <= 0 ||
                dualInputRight.text.Length <= 0)
            {
                warningText.SetText(emptyMessage);
                return false;
            }

            int left, right;
            // A value that fails int.TryParse, or one below zero, reports the negative-input
            // message.
            if (!int.TryParse(dualInputLeft.text, out left) || !int.TryParse(dualInputRight.text, out right) || left < 0 || right < 0)
            {
                warningText.SetText(negativeMessage);
                return false;
            }
            // Reversed bounds are swapped rather than rejected and are written back, so 9 and 3
            // become 3 and 9 in both the filter and the fields.
            if (left > right)
            {
                int temp = left;
                left = right;
                right = temp;
                dualInputRight.text = right.ToString();
                dualInputLeft.text = left.ToString();
            }

            filter.useNumber = true;
            filter.firstNumber = left;
            filter.secondNumber = right;
        }
        else
        {
            if (singleInput.text.Length <= 0)
            {
                warningText.SetText(emptyMessage);
                return false;
            }

            // SetCommand chose the content type, so numeric commands take this path and text
            // commands take the one below.
            if (singleInput.contentType == TMP_InputField.ContentType.IntegerNumber)
            {
                int num;
                if (!int.TryParse(singleInput.text, out num) || num < 0)
                {
                    warningText.SetText(negativeMessage);
                    return false;
                }
                filter.firstNumber = num;
                filter.useNumber = true;
            }
            else
            {
                // For Wordlist and Alphagram the text is replaced with Utility.Alphagram of itself
                // before it is stored. The wildcard count above was already taken from the text
                // before this step.
                switch (filter.command)
                {
                    case SearchFilterCommand.Wordlist:
                    case SearchFilterCommand.Alphagram:
                        singleInput.text = Utility.Alphagram(singleInput.text);
                        break;
                }

                filter.useNumber = false;
                filter.input = singleInput.text;
            }
        }

        return true;
    }

    public void CommandClicked()
    {
        manager.SelectSearchCommand(this);
    }

    public void SetCommand(int commandCode)
    {
        SetCommand((SearchFilterCommand)commandCode);
    }

    public void SetCommand(SearchFilterCommand commandCode)
    {
        string commandString = SearchFilter.SearchFilterCommandString(commandCode);
        mainCommandButton.texts[0].SetText(commandString);
        filter.command = commandCode;

        // Relies on enum order: each command at or after Hooks, except Tag, takes a number and
        // gets the operator button. The others take text, are forced to Equal and hide the
        // operator button so it can't be changed.
        if (commandCode >= SearchFilterCommand.Hooks && commandCode != SearchFilterCommand.Tag)
        {
            singleInput.contentType = TMP_InputField.ContentType.IntegerNumber;
            operatorButton.Active(true);
        }
        else
        {
            singleInput.contentType = TMP_InputField.ContentType.Standard;
            SetOperator(SearchFilterOperator.Equal);
            operatorButton.Active(false);
        }
    }

    public void OperatorClicked()
    {
        manager.SelectSearchOperator(this);
    }

    public void SetOperator(int opcode)
    {
        SetOperator((SearchFilterOperator)opcode);
    }

    public void SetOperator(SearchFilterOperator opcode)
    {
        string opstring = SearchFilter.SearchFilterOperatorString(opcode);
        operatorButton.texts[0].SetText(opstring);
        filter.opcode = opcode;

        // An operator whose display string begins with '-' shows the left and right fields instead
        // of the single one. Check reads the two fields only when opcode is Range.
        if (opstring[0] == '-')
        {
            dualInputParent.SetActive(true);
            singleInputParent.SetActive(false);
        }
        else
        {
            dualInputParent.SetActive(false);
            singleInputParent.SetActive(true);
        }
    }

    /// <summary>
    /// And and Or exclude each other: each sets filter.and and gives its own button the stored
    /// color while the other button turns white.
    /// </summary>
    public void AndClicked()
    {
        filter.and = true;
        andButton.images[0].color = andColor;
        orButton.images[0].color = Color.white;
    }

    public void OrClicked()
    {
        filter.and = false;
        andButton.images[0].color = Color.white;
        orButton.images[0].color = orColor;
    }

    /// <summary>
    /// Toggles Not, choosing the color from the state before the flip.
    /// </summary>
    public void NotClicked()
    {
        if (!filter.not)
        {
            notButton.images[0].color = notColor;
        }
        else
        {
            notButton.images[0].color = Color.white;
        }
        filter.not = !filter.not;
    }

    /// <summary>
    /// Forces Not to a given state; Cleanup uses this to turn it off.
    /// </summary>
    public void NotClicked(bool b)
    {
        filter.not = b;
        if (b)
        {
            notButton.images[0].color = notColor;
        }
        else
        {
            notButton.images[0].color = Color.white;
        }
    }

    public void DeleteClicked()
    {
        manager.DeleteSearchFilter(this);
    }
}
