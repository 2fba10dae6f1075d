/*
 * Adds a static Instance to a display, and the object that wakes up last wins: Awake destroys the
 * GameObject of any earlier Instance, stores itself, then runs the base Awake to fetch the
 * Animator and CanvasGroup.
 */
using UnityEngine;

public abstract class DisplaySingleton<TDisplay, TDisplayData> : Display<TDisplayData> where TDisplay : DisplaySingleton<TDisplay, TDisplayData>
{
    public static TDisplay Instance { get; private set; }

    protected override void Awake()
    {
        if (DisplaySingleton<TDisplay, TDisplayData>.Instance != null)
        {
            Destroy(DisplaySingleton<TDisplay, TDisplayData>.Instance.gameObject);
        }
        DisplaySingleton<TDisplay, TDisplayData>.Instance = this as TDisplay;

        base.Awake();
    }
}
