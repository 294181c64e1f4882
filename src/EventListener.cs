/**
* @file            EventListener.cs
* @class          EventListener
* @brief         The EventListener delegate, used assigned by EventListeners
*/
public delegate void EventListener<T>(T data, int context);
