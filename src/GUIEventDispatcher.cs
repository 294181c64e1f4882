using UnityEngine;
using System.Collections.Generic ; 

/// <summary>
/// Same pattern as EventDispatcher, keyed by GUIEvent; the list is per T and not locked during
/// Post.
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
		foreach ( GUIEventListener <T> aListener in receivers )
		{
			aListener ( data , context ) ; 
		}
	}
}
