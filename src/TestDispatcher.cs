using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Same as GUIEventDispatcher but listeners also receive a string argument.
/// </summary>
public static class TestDispatcher<T>{
	static List <TestListener <T>> receivers 							= new List <TestListener <T>>() ; 
	public static void AddReceiver ( TestListener <T> aListener)
	{
		lock ( receivers)
		{
			receivers.Add ( aListener ) ; 
		}
	}
	public static void RemoveReceiver ( TestListener <T> aListener )
	{
		lock ( receivers )
		{
			receivers.Remove ( aListener ) ; 
		}
	}
	public static void Post ( T data , GUIEvent context , string ga)
	{
		foreach ( TestListener <T> aListener in receivers )
		{
			aListener ( data , context , ga ) ; 
		}
	}		
}
