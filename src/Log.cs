using UnityEngine;

/// <summary>
/// Coloured console lines: Red for problems, Green for progress notes.
/// </summary>
public static class Log
{
    public static void Red(string message)
    {
        Debug.Log("<color=red>" + message + "</color>");
    }

    public static void Green(string message)
    {
        Debug.Log("<color=green>" + message + "</color>");
    }
}
