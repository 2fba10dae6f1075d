using System;
using UnityEngine;

/// <summary>
/// Data is held in public fields because Unity serialization works on fields, not auto-properties.
/// </summary>
[Serializable]
public class PlayerData
{
    #region Constructors

    /// <summary>
    /// Construct a new <see cref="PlayerData"/>.
    /// </summary>
    public PlayerData()
    {

    }

    /// <summary>
    /// Construct a new <see cref="PlayerData"/>.
    /// </summary>
    /// <param name="countryFlagKey">Player's country flag key.</param>
    /// <param name="nickname">Player nickname.</param>
    public PlayerData(string countryFlagKey, string nickname)
    {
        // ShortCode stays null with this constructor.
        CountryFlagKey = countryFlagKey;
        Nickname = nickname;
    }

    /// <summary>
    /// Construct a new <see cref="PlayerData"/>.
    /// </summary>
    /// <param name="countryFlagKey">Player's country flag key.</param>
    /// <param name="nickname">Player nickname.</param>
    /// <param name="shortCode">Player's country short code.</param>
    public PlayerData(string countryFlagKey, string nickname, string shortCode)
    {
        CountryFlagKey = countryFlagKey;
        Nickname = nickname;
        ShortCode = shortCode;
    }

    #endregion

    #region Fields

    /// <summary>
    /// Player's country flag key.
    /// </summary>
    public string CountryFlagKey;

    /// <summary>
    /// Player nickname.
    /// </summary>
    public string Nickname;

    /// <summary>
    /// Player's country short code.
    /// </summary>
    public string ShortCode;

    #endregion

    #region Methods

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents the current <see cref="PlayerData"/>.
    /// </summary>
    /// <returns>A <see cref="System.String"/> that represents the current <see cref="PlayerData"/>.</returns>
    public override string ToString()
    {
        // Only the flag key and nickname are included; ShortCode is left out.
        return "PlayerData: \n\tCountryFlagKey - " + CountryFlagKey + "\n\tNickname - " + Nickname;
    }
    
    #endregion
}
