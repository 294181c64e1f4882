/*
 * Keeps a listener registry like the other dispatchers, but each listener receives a GUIEvent
 * context and an extra ga string. Post iterates a copy taken under the lock, so listeners may
 * register or unregister during a Post.
 */
using UnityEngine;
using System.Collections.Generic;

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
		TestListener <T> [] current ;
		lock ( receivers )
		{
			current = receivers.ToArray () ;
		}
		foreach ( TestListener <T> aListener in current )
		{
			aListener ( data , context , ga ) ; 
		}
	}		
}
