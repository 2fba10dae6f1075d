/*
 * Shortcut extensions that activate or deactivate the GameObject a component is on, through the
 * GameObject extensions.
 */
using UnityEngine;

public static class ComponentExtensions 
{
    public static void ActivateGameObject(this Component component)
    {
        component.gameObject.Activate();
    }

    public static void DeactivateGameObject(this Component component)
    {
        component.gameObject.Deactivate();
    }
}
