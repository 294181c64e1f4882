using UnityEngine;
/**
* @file            TestListener.cs
* @class          TestListener
* @brief         The TestEventListener delegate, used assigned by Test Listeners
*/
public delegate void TestListener<T> (T data, GUIEvent context, string ga);
