/*
 * Both Log overloads have empty bodies, so logging calls write nothing.
 */
using UnityEngine;

public static class DebugManager
{
    public static void Log(object message)
    {
    }

    public static void Log(object message, Object context)
    {
    }
}
