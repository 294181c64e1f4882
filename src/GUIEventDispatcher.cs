using UnityEngine;
using System.Collections.Generic ; 

/// <summary>
/// Same pattern as EventDispatcher, keyed by GUIEvent; the list is per T and Post iterates over
/// a copy taken under the lock.
/// </summary>
public static class GUIEventDispatcher <T>
{
	static List <GUIEventListener <T>> receivers 						= new List <GUIEventListener <T>>() ; 
	
	public static void AddReceiver ( GUIEventListener <T>  aListener)
	{
		lock ( receivers)
		{
			receivers.Add ( aListener ) ; 
		}
	}
	public static void RemoveReceiver ( GUIEventListener <T> aListener )
	{
		lock ( receivers )
		{
			receivers.Remove ( aListener ) ; 
		}
	}
	public static void Post ( T data , GUIEvent context)
	{
		GUIEventListener <T> [] current ;
		lock ( receivers )
		{
			current = receivers.ToArray () ;
		}
		foreach ( GUIEventListener <T> aListener in current )
		{
			aListener ( data , context ) ; 
		}
	}
}
