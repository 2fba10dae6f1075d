/// <summary>
/// A data filtering controller to filter data by string.
/// </summary>
public class FilterControllerString : FilterController<string>
{
    #region Fields
    

    #endregion

    #region Properties
    

    #endregion

    #region Methods
    

    #endregion
}
