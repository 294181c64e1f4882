/*
 * Works as a static publish/subscribe hub in which each type argument T gets its own listener
 * list. Post calls every registered listener with the data and an int context taken from the
 * EventList constants. Listeners register through AddReceiver and unregister through
 * RemoveReceiver.
 */
using UnityEngine;
using System.Collections.Generic ; 

public static class EventDispatcher <T>
{
    /// <summary>
    /// Add and Remove lock; Post iterates over a copy taken under the lock.
    /// </summary>
    static List <EventListener <T>> receivers 						= new List <EventListener <T>>() ; 

    /// <summary>
    /// Duplicates are not checked, so a listener added twice is called twice per Post.
    /// </summary>
    public static void AddReceiver ( EventListener <T>  aListener)
    {
        lock ( receivers)
        {
            receivers.Add ( aListener ) ; 
        }
    }
    /// <summary>
    /// List.Remove drops only the first equal entry. Delegates are equal when they wrap the same
    /// method on the same target, so a newly built EventListener for that method removes the
    /// earlier one.
    /// </summary>
    public static void RemoveReceiver ( EventListener <T> aListener )
    {
        lock ( receivers )
        {
            receivers.Remove ( aListener ) ; 
        }
    }
    public static void Post ( T data , int context)
    {
        EventListener <T> [] current ;
        // A listener may add or remove a receiver during Post, so the copy is iterated.
        lock ( receivers )
        {
            current = receivers.ToArray () ;
        }
        // Listeners run synchronously on the posting thread in registration order, and an
        // exception from one stops the rest from being called.
        foreach ( EventListener <T> aListener in current )
        {
            aListener ( data , context ) ; 
        }
    }
}
/// <summary>
/// These are the context codes passed to Post, and listeners tell events apart only by comparing
/// them, so the values have to stay distinct. The ROUND_OVER_POST values sit at 51 to 55, outside
/// the 0 to 29 range.
/// </summary>
public class EventList
{
	public const int BLURG_IN_SLING 											            = 0 ; 
	public const int BLURG_OUT_SLING 										  		        = 1 ;
	public const int BLURG_RELEASED 										    	        = 3 ;
	public const int ROUND_OVER                                                             = 5 ;
	public const int ROUND_OVER_POST_TIME 													= 51 ;
	public const int ROUND_OVER_POST_DISTANCE 												= 52 ; 
	public const int ROUND_OVER_POST_KILLS 													= 53 ;
	public const int ROUND_OVER_POST_TIMESTAMP 												= 54 ; 
	public const int ROUND_OVER_POST_CURRENCY 												= 55 ; 
	public const int CURRENCY_COLLECTED 													= 6 ; 
	public const int ENERGY_COLLECTED 														= 7 ; 
	public const int CAMERA_RESET 															= 8 ; 
	public const int BLURG_PICKED_UP 														= 9 ; 
	public const int ROUND_START 															= 10 ; 
	public const int BLURG_TOUCHED_GROUND 													= 11 ; 
	public const int FLEECE_BOOST 															= 12 ;
	public const int BARRIER_BROKEN 														= 13 ; 
	public const int BARRIER_NOT_BROKEN 													= 14 ; 
	public const int UPDATE_CHALLENGE 														= 15 ; 
	public const int STARTING_AREA 															= 16 ; 
	public const int BLURG_LEFT_GROUND 													    = 17 ; 
	public const int ENEMY_KILLED 													        = 18 ; 
	public const int ENEMY_POSSESSED 													    = 19 ;
	public const int ENEMY_VACATED 													        = 20 ; 
	
	public const int BULLET_TIME_START 												        = 21 ;
	public const int BOOST_EVENT 													        = 22 ; 
	public const int ABILITY_STARTED 														= 23 ;
	
	public const int ABILITY_ENDED 													        = 24 ; 
	public const int NO_ABILITY_ACTIVE 														= 25 ; 
	public const int CLEAR_ABILITIES 														= 26 ; 
	public const int CRITICAL_MASS 														    = 27 ;
	public const int BLURG_TOUCH                                                            = 28 ;
	public const int BLURG_DAMAGED                                                          = 29 ;
}
