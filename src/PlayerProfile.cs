/*
 * Keeps the player's gameplay stats in static fields that other code reads directly, reloading
 * them from saved prefs on wake and on each round start. It moves the two currencies through
 * Unibiller, under the Food and Uranium ids, and posts GUI events after credits and debits. A
 * reset request wipes all prefs and reloads the stats, which then take their coded defaults.
 */
using UnityEngine;

public class PlayerProfile : MonoBehaviour
{
    /// <summary>
    /// Member names, via ToString, are the prefs keys UpdateAttributes reads, such as Health; the
    /// explicit 2 on RecoveryRate is where it would fall anyway, so the values run 0 to 9.
    /// </summary>
    public enum UpgradeKey
    {
        MatterReward,     //base matter reward //default 0
        Health,           //int, default 100
        RecoveryRate = 2,    //float //default 5
        MineDamage,
        BarrierDamage,
        FBIDamage,

        BaseSpeed,	      //base speed
        FlameChance,	  //0-1
        MeteoriteChance,  //0-1
        IceChance,	      //0-1
    }
    
    private const string
        FOOD_KEY = "Food",
        URANIUM_KEY = "Uranium";
    
    private GUIInfoManager infoManager;
    
    //used within GameMainController. prefs replace player own upgrade levels
    public static float matterReward = 0f;
    
    public static float recoveryRate = 5.0f;
    public static int health = 100;
    /// <summary>
    /// totalMaxSpeed, bossDamage, bulletDamage and the kill boosts are not read by
    /// UpdateAttributes, so they keep these starting values across reloads.
    /// </summary>
    public static float baseSpeed = 50.0f, totalMaxSpeed = 200f;

    public static int mineDamage = 100, barrierDamage = 100, fbiDamage = 100, bossDamage = 100;
    
    public static float flameChance = 0.0f, flameKillBoost = 1f;
    public static float meteoriteChance = 0.0f;
    public static float iceChance = 0.0f, iceKillBoost = 1f;
    
    public static float meteorKillBoost = 1.3f;
    
    public static int bulletDamage = 100;
    
    private void Awake()
    {
        InitialiseProfile(true);
        
        EventDispatcher<int>.AddReceiver(HandleIntegerEvents);
        EventDispatcher<Transform>.AddReceiver(HandleTransformEvents);

        GUIEventDispatcher<bool>.AddReceiver(HandleGUIEvent);
        GUIEventDispatcher<int>.AddReceiver(HandleGUIEvent);
    }

    void Start()
    {
        // Posts a zero-amount award from Start, after the Awake calls of scene components have
        // run, so GUI receivers registered in Awake get it.
        GUIEventDispatcher<int>.Post(0, GUIEvent.MainCurrency_Awarded);
    }
    
    public void InitialiseProfile(bool confirm)
    {
         UpdateAttributes();
    }
    
    private void ResetProfileToDefaults(bool confirm)
    {
        // A false confirmation does nothing; true deletes every pref, including upgrade levels and
        // mute flags, then reloads stats, which now take the defaults given in UpdateAttributes.
        if(confirm)
        {
            GamePrefs.DeleteAll();
            InitialiseProfile(true);
        }
    }

    public static void AddMainCurrency(int amount)
    {
        Unibiller.CreditBalance(FOOD_KEY, amount);
        
        GUIEventDispatcher<int>.Post(0, GUIEvent.MainCurrency_Awarded);
    }

    public static int previousMainCurrency = 0;
    public static bool UseMainCurrency(int cost)
    {
        // Captured before the debit is tried, so it holds the balance prior to this call even when
        // the debit fails; e.g. balance 50 and cost 80 leave previousMainCurrency at 50.
        previousMainCurrency = GetMainCurrency();

        if(Unibiller.DebitBalance(FOOD_KEY, cost))
        {
            GUIEventDispatcher<int>.Post(cost, GUIEvent.MainCurrency_Spent);

            return true;   
        }   
        else
        {
            // The shortfall is posted twice, once with the cost on the int channel and once as
            // false on the bool channel, so receivers of either type hear it.
            GUIEventDispatcher<int>.Post(cost, GUIEvent.NotEnoughMainCurrency);
            GUIEventDispatcher<bool>.Post(false, GUIEvent.NotEnoughMainCurrency);
            
            return false;
        }
    }
    
    public static int GetMainCurrency()
    {
      return (int)Unibiller.GetCurrencyBalance(FOOD_KEY);
    }
    
    public static void AddPremiumCurrency(int amount)
    {
        Unibiller.CreditBalance(URANIUM_KEY, amount);
        
        GUIEventDispatcher<int>.Post(0, GUIEvent.PremiumCurrency_Awarded);
    }
    
    public bool UsePremiumCurrency(int cost)
    {
        if(Unibiller.DebitBalance(URANIUM_KEY, cost))
        {
            GUIEventDispatcher<int>.Post(cost, GUIEvent.PremiumCurrency_Spent); 
            
            return true;  
        }      
        else
            return false;
    }

    public static int GetPremiumCurrency()
    {
        return (int)Unibiller.GetCurrencyBalance(URANIUM_KEY);
    }

    public void HandleIntegerEvents(int data, int context)
    {
        switch(context)
        {
            case EventList.ROUND_OVER:
                // The event's data is ignored; the award comes from the round total held by
                // RoundManager.
                AddMainCurrency(RoundManager.currencyCollected);
                break;

            default:
                break;
        }
    }
    
    public void HandleTransformEvents(Transform data, int context)
    {
        switch(context)
        {
            case EventList.ROUND_START:
                UpdateAttributes();
                break;
            default:
                break;
        }
    }

    public void HandleGUIEvent(bool data, GUIEvent context)
    {
        if(context == GUIEvent.ResetProfileToDefault)
        {
            ResetProfileToDefaults(data);
            GUIEventDispatcher<int>.Post(0, GUIEvent.MainCurrency_Spent);
            GUIEventDispatcher<int>.Post(0, GUIEvent.PremiumCurrency_Spent); 
        }
    }
    public void HandleGUIEvent(int data, GUIEvent context)
    {
        if(context == GUIEvent.Debug_AddMainCurrency)
        {
            AddMainCurrency(data);
            GUIEventDispatcher<int>.Post(0, GUIEvent.MainCurrency_IAPBought);
        }
        
        else if(context == GUIEvent.Debug_AddPremiumCurrency)
        {
            AddPremiumCurrency(data);
            GUIEventDispatcher<int>.Post(0, GUIEvent.PremiumCurrency_IAPBought);
        }
    }
    
    /// <summary>
    /// Each stat reads the prefixed key named after its enum member, which differs from the Level_
    /// prefixed level keys, and falls back to the listed default when absent; matterReward and
    /// baseSpeed are read as ints and widened, so a saved BaseSpeed of 60 gives 60f.
    /// </summary>
    public static void UpdateAttributes()
    {
        matterReward = GamePrefs.GetInt (UpgradeKey.MatterReward.ToString (), 0);

        health = GamePrefs.GetInt (UpgradeKey.Health.ToString (), 100);

        recoveryRate = GamePrefs.GetFloat (UpgradeKey.RecoveryRate.ToString (), 5.0f);

        mineDamage = GamePrefs.GetInt(UpgradeKey.MineDamage.ToString(), 100);
        barrierDamage = GamePrefs.GetInt(UpgradeKey.BarrierDamage.ToString(), 100);
        fbiDamage = GamePrefs.GetInt(UpgradeKey.FBIDamage.ToString(), 100);
        
        baseSpeed = GamePrefs.GetInt (UpgradeKey.BaseSpeed.ToString (), 50);
        flameChance = GamePrefs.GetFloat (UpgradeKey.FlameChance.ToString (), 0f);
        meteoriteChance = GamePrefs.GetFloat (UpgradeKey.MeteoriteChance.ToString (), 0f);
        iceChance = GamePrefs.GetFloat (UpgradeKey.IceChance.ToString (), 0f);
    }
}
