using UnityEngine;

// Shared UI values.
public static class VariableReferences
{
    // The colour of a price the player cannot afford.
    public static readonly Color redTextColor = new Color(0.94f, 0.26f, 0.26f);
}
