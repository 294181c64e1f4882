using UnityEngine;

namespace UnityToolbag {

/// <summary>
/// Use this attribute to specify sorting layer string values in a Unity editor drop
/// down control.
/// </summary>
/// <example>
/// <code>
/// using UnityEngine;
/// using UnityToolbag;
/// 
/// public class Example : MonoBehaviour {
///     [SortingLayer]
///     public string sortingLayer;
/// }
/// </code>
/// </example>
public class SortingLayerAttribute : PropertyAttribute { }

/// <summary>
/// Exposes sorting layer data that was added new in Unity 4.3.
/// </summary>
[AddComponentMenu("UnityToolbag/SortingLayerExposed")]
public class SortingLayerExposed : MonoBehaviour { }

}
