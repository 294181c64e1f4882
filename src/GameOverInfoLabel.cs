using UnityEngine;

/// <summary>
/// GUI Game Over Label of Information that displays a specified type of data, such as Total Distance, Time Played, Kills count, e.t.c
/// The field value in this class and the one in the Round Manager are set in specified points, meaning: Round Manager essentially
/// is responsible to provide the data, while this class display it. Hence, this class is a Game Over Information Presenter.
/// </summary>

[RequireComponent(typeof(UILabel))]
public class GameOverInfoLabel : MonoBehaviour 
{

    /// <summary>
    /// Cached in Awake and used by every callback, so it must be set before any event arrives.
    /// </summary>
    private UILabel label;

    /// <summary>
    /// Enum list of all possible Info Types.
    /// Identifies the nature of the Info Label
    /// </summary>
    public enum InfoType
    {
        /// <summary>
        /// The selected value decides which single callback gets registered and which context
        /// number it accepts.
        /// </summary>
        GameOver_Info_Distance,
        GameOver_Info_Time,
        GameOver_Info_Kills,
        GameOver_Info_Currency,
        GameOver_Info_Timestamp
    }
    public InfoType infoType;

    /// <summary>
    /// This is the Text value that will be concatenated with the Data Value
    /// </summary>
    public string text = "Info Text";

    /// <summary>
    /// This is the Unit Text value that will be concatenated with the Data Value
    /// </summary>
    public string unit = "Units and Regex";

    /// <summary>
    /// Empty; all setup happens in Awake so the receiver is registered as early as possible.
    /// </summary>
    void Start () 
	{

	}

    /// <summary>
    /// Awake method is called when a new instance of this class is created
    /// </summary>
    void Awake()
    {
        // Registration reads infoType, so that field must already hold its Inspector value when
        // Awake runs.
        InitEventDistpatcher();
        label = GetComponent<UILabel>();

    }

    /// <summary>
    /// Registering the listening method (its callback) of specific field variable
    /// </summary>
    void InitEventDistpatcher()
    {
        // Registers a new class listener for the class field's variable.
        // This is the Default field variable that will be consumed. 
        // NOTE: Make sure to have chosen the right Field's variable for the event dispatcher to be accomplished.
        if (infoType == InfoType.GameOver_Info_Distance)
            EventDispatcher<int>.AddReceiver(new EventListener<int>(RoundOverDistance));

        else if (infoType == InfoType.GameOver_Info_Kills)
            EventDispatcher<int>.AddReceiver(new EventListener<int>(RoundOverKills));

        else if (infoType == InfoType.GameOver_Info_Time)
            EventDispatcher<int>.AddReceiver(new EventListener<int>(RoundOverTimer));

        else if (infoType == InfoType.GameOver_Info_Timestamp)
            EventDispatcher<string>.AddReceiver(new EventListener<string>(RoundOverTimeStamp));

        else if (infoType == InfoType.GameOver_Info_Currency)
            EventDispatcher<int>.AddReceiver(new EventListener<int>(RoundOverCurrency));
    }

    /// <summary>
    /// Callback method for Currency field variable
    /// </summary>
    void RoundOverCurrency( int data, int context)
    {
        // Check if context variable is being send from Round Manager
        // basically a unique identifier of the event. Such context value is usually an enum, in this case an int.
        if(context == EventList.ROUND_OVER_POST_CURRENCY)
        {
            // Produces "text data unit", e.g. "Collected 120 coins" with text "Collected" and unit
            // "coins".
            label.text = text + " " + data.ToString()  + " "+ unit;
        }
    }

    /// <summary>
    /// Callback method for Distance field variable
    /// </summary>
    void RoundOverDistance(int data, int context)
    {
        // Check if context variable is being send from Round Manager
        // basically a unique identifier of the event. Such context value is usually an enum, in this case an int.
        if (context == EventList.ROUND_OVER_POST_DISTANCE)
        {
            // Same "text value unit" layout as the currency label; only events posted with context
            // 52 reach this line.
            label.text = text + " " + data.ToString() + " "+ unit;
        }
    }

    /// <summary>
    /// Callback method for Kills field variable
    /// </summary>
    void RoundOverKills(int data, int context)
    {

        // Check if context variable is being send from Round Manager
        // basically a unique identifier of the event. Such context value is usually an enum, in this case an int.
        if (context == EventList.ROUND_OVER_POST_KILLS)
        {
            label.text = text + " " + data.ToString() + " "+ unit;
        }
    }

    /// <summary>
    /// Callback method for Timer field variable
    /// </summary>
    void RoundOverTimer(int data, int context)
    {

        // Check if context variable is being send from Round Manager
        // basically a unique identifier of the event. Such context value is usually an enum, in this case an int.
        if (context == EventList.ROUND_OVER_POST_TIME)
        {
            // data is an int, so data / 60 already truncates; for 125 seconds minutes is 2.
            int minutes = Mathf.FloorToInt(data / 60);
            // The remainder after whole minutes; for 125 seconds this gives 5.
            int seconds = data - minutes * 60;

            // D2 pads to two digits, so 125 seconds shows as "02:05"; unit is not appended here.
            label.text = text + " " + minutes.ToString("D2") + ":" + seconds.ToString("D2");
        }
    }

    /// <summary>
    /// Callback method for TimeStamp field variable
    /// </summary>
    void RoundOverTimeStamp(string data, int context)
    {
        // Check if context variable is being send from Round Manager
        // basically a unique identifier of the event. Such context value is usually an enum, in this case an int.
        if (context == EventList.ROUND_OVER_POST_TIMESTAMP)
        {
            // The inserts run from the highest index down so earlier positions are not shifted by
            // later ones. With "AAAABBCCDDEE" the result is "AAAA/BB/CC" on one line and "DD:EE"
            // on the next.
            string dataSanitized = data;
            // Needs at least 10 characters; a shorter string makes Insert throw
            // ArgumentOutOfRangeException.
            dataSanitized = dataSanitized.Insert(10, ":");
            dataSanitized = dataSanitized.Insert(8, "\n");
            dataSanitized = dataSanitized.Insert(6, "/");
            dataSanitized = dataSanitized.Insert(4, "/");
            label.text = dataSanitized;
        }
    }

    void onEnable()
    {
        InitEventDistpatcher();
    }

    /// <summary>
    /// Each branch removes a newly built listener for the same method that InitEventDistpatcher
    /// added.
    /// </summary>
    void onDisable()
    {
        // Here we un-register a pair of Callback methods for each possible field values
        if (infoType == InfoType.GameOver_Info_Distance)
            EventDispatcher<int>.RemoveReceiver(new EventListener<int>(RoundOverDistance));

        else if (infoType == InfoType.GameOver_Info_Kills)
            EventDispatcher<int>.RemoveReceiver(new EventListener<int>(RoundOverKills));

        else if (infoType == InfoType.GameOver_Info_Time)
            EventDispatcher<int>.RemoveReceiver(new EventListener<int>(RoundOverTimer));

        else if (infoType == InfoType.GameOver_Info_Timestamp)
            EventDispatcher<string>.RemoveReceiver(new EventListener<string>(RoundOverTimeStamp));

        else if (infoType == InfoType.GameOver_Info_Currency)
            EventDispatcher<int>.RemoveReceiver(new EventListener<int>(RoundOverCurrency));
    }

    /// <summary>
    /// Unity never calls the lower-case hooks, so the listener is released here.
    /// </summary>
    void OnDestroy()
    {
        onDisable();
    }
}
