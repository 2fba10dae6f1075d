using UnityEngine;

/// <summary>
/// A destructable singleton template. Must be inherited from.
/// </summary>
/// <typeparam name="T">Type of reference client.</typeparam>
public abstract class MonoSingletonDestructable<T> : MonoBehaviour where T : MonoSingletonDestructable<T>
{
    #region Fields
	

    #endregion

    #region Properties
    
    /// <summary>
    /// Get instance of MonoSingletonDestructable.
    /// </summary>
    public static T Instance
    {
        get;
        private set;
    }
	
	#endregion

    #region Methods


    #endregion

    #region MonoBehaviour Methods
    
    /// <summary>
    /// Assign the value for instance and destroy other objects of MonoSingletonDestructable.
    /// </summary>
    protected virtual void Awake()
    {
        // The newest instance wins. The previous instance's entire GameObject is destroyed,
        // including any other components on it.
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
        }
        
        // This cast relies on the constraint that T is the deriving class itself.
        Instance = this as T;
    }

    #endregion
}
