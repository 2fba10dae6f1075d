/// <summary>
/// A class representing data filter utility.
/// </summary>
/// <typeparam name="T">Type of filtering value.</typeparam>
public class Filter<T>
{
    #region Fields

    private T _defaultFilteringValue;
	
	#endregion

    #region Properties

    /// <summary>
    /// Get default data filtering values.
    /// </summary>
    public T _DefaultFilteringValue
    {
        get
        {
            return _defaultFilteringValue;
        }
    }

    /// <summary>
    /// Get or set current data filtering value.
    /// </summary>
    public T FilteringValue
    {
        get;
        set;
    }
	
    #endregion

    #region Constructors
    
    /// <summary>
    /// Construct the <see cref="Filter"/> class instance.
    /// </summary>
    /// <param name="defaultFilteringValue">Default data filtering value.</param>
    public Filter(T defaultFilteringValue)
    {
        _defaultFilteringValue = defaultFilteringValue;
        // Starts unfiltered, so IsEligible accepts everything until FilteringValue is changed.
        FilteringValue = defaultFilteringValue;
    }

    /// <summary>
    /// Construct the <see cref="Filter"/> class instance.
    /// </summary>
    /// <param name="defaultFilteringValue">Default data filtering value.</param>
    /// <param name="filteringValue">Data filtering value.</param>
    public Filter(T defaultFilteringValue, T filteringValue)
    {
        _defaultFilteringValue = defaultFilteringValue;
        FilteringValue = filteringValue;
    }

    #endregion

    #region Methods
    
    /// <summary>
    /// Check if value is eligible according to filtering value.
    /// </summary>
    /// <param name="value">Data to check.</param>
    /// <returns>Return true, if value is eligible; otherwise, false.</returns>
    public bool IsEligible(T value)
    {
        // The default value means "no filter": while FilteringValue equals it, every value passes.
        // Otherwise only values equal to FilteringValue pass. FilteringValue must be non-null for
        // reference types, since Equals is called on it.
        return (FilteringValue.Equals(_defaultFilteringValue) || FilteringValue.Equals(value));
    }

    #endregion
}
