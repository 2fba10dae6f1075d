using UnityEngine;

/// <summary>
/// A singleton template: the instance is the last one awakened. Must be inherited from.
/// </summary>
/// <typeparam name="T">Type of reference client.</typeparam>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    #region Properties

    /// <summary>
    /// Get instance of MonoSingleton.
    /// </summary>
    public static T Instance
    {
        get;
        private set;
    }

    #endregion

    #region MonoBehaviour Methods

    /// <summary>
    /// Assign the value for instance.
    /// </summary>
    protected virtual void Awake()
    {
        Instance = this as T;
    }

    #endregion
}
