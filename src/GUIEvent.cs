/**
 * @file        GUIEvent.cs
 * @class       GUIEvent
 * @brief	    enum defines all game and GUI events			
 */
public enum GUIEvent
{
    //lab
    Blurg_Breakout,
    /// <summary>
    /// Members take implicit values counting from zero, so Blurg_Breakout is 0 and Blurg_Escape is
    /// 1.
    /// </summary>
    Blurg_Escape,
    Blurg_Caught,
    Blurg_Returned,

    //GamePlay
    Pause_Round,
    /// <summary>
    /// Following that count, Pause_Round is 4 and Resume_Round is 5.
    /// </summary>
    Resume_Round,
    Kill_Round,
    Reset_Round,
    Lab,
    
    //Menu
    Menu_Profile,
    Menu_Abilities,
    Menu_Abilty_Page,
    Menu_Blurg_Upgrade,
    Menu_Blurg_Upgrade_Page,
    Menu_Items,
    Menu_IAP,
    Menu_IAP_Page,
    IAP_Purchase,
    Menu_Challenges,
    Menu_Challenges_Page,
    
    /// <summary>
    /// A blank line does not start a new range; Menu_Achievements continues straight after
    /// Menu_Challenges_Page.
    /// </summary>
    Menu_Achievements,
    Menu_Achievements_Page,

    Menu_Settings,
    Menu_Social,
    

    //StateMachine
    Loadout_Page,
    Loadout_Ability_Selection,
    Ability_Upgraded,
    Ability_Equipped,
    Blurg_Upgraded,
    Item_Purchased,
    Item_Equipped,
    Challenge_Completed,
    Challenge_Skipped,
    Achievement_Completed,

    //HUD
    HUD_Energy,

    //PlayerData    
    MainCurrency_Awarded,
    MainCurrency_Spent,
    MainCurrency_IAPBought,
    PremiumCurrency_Awarded,
    PremiumCurrency_Spent,
    PremiumCurrency_IAPBought,
    Enemy_Killed,
    Combo_Iterate,
    Supercritical_Ready,
    
    //Debug
    ResetProfileToDefault,

    //Scenes and Asset Buuldles
    Transition,

    //Player 
    AbilitiesUpdated,

    //ProfileController
    RefreshProfileUpgrade,

    //Debug
    DebugTabPressed,
    /// <summary>
    /// Separate from the earlier Debug entry, so these values do not sit next to
    /// ResetProfileToDefault.
    /// </summary>
    Debug_AddMainCurrency,
    Debug_AddPremiumCurrency,
    Debug_ReloadEntireGame,

    //Challenge
    Challenge_Next,

    //GUIProgressDisplay
    DisplayProgress,
    ProgressSuccess,
    ProgressFailed,
    ClearProgress,

    //Dialog
    DisplayYesNoDialog,
    DialogYes,
    DialogNo,

    //"Settings
    SoundToggle,
    MusicToggle,

    /// <summary>
    /// These follow the settings toggles without a heading of their own and still continue the same
    /// count.
    /// </summary>
    NotEnoughMainCurrency,
    ShowContinue,
    EndContine,
    ContinueSuccess,
    
    ShowFoodDoubler, 
    HideFoodDoubler,

    HidePause,

    /// <summary>
    /// Adding members after this one leaves earlier values unchanged; inserting or reordering above
    /// shifts every later value.
    /// </summary>
    ToggleNotifications
}
