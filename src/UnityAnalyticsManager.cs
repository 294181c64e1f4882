/*
 * Starts the Unity Analytics SDK when this component starts.
 */
using UnityEngine;

using UnityEngine.Cloud.Analytics;

public class UnityAnalyticsManager : MonoBehaviour
{
    void Start()
    {
        UnityAnalytics.StartSDK ("YOUR_UNITY_ANALYTICS_PROJECT_ID");
    }
}
