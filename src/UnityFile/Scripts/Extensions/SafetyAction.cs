using System;

public static class SafetyAction
{
    // Invokes the action when anyone listens to it.
    public static void SafeInvoke(Action action)
    {
        if (action != null)
        {
            action();
        }
    }
}
