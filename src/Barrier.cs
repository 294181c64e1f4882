/*
 * Three barrier kinds with implicit values: Starting 0, Other 1, Final 2.
 */
using UnityEngine;

public enum Barrier
{
    Starting,
    Other,
    Final
};
