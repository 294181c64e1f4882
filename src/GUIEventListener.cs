using UnityEngine;
/**
 * @file            GUIEventListener.cs
 * @class          GUIEventListener
 * @brief         The GUIEventListener delegate, used assigned by GUIEventListeners
 */
public delegate void GUIEventListener<T> (T data, GUIEvent context);
