using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's static configuration: every character and location. ownedCharacters is rebuilt from
/// PlayerPrefs and holds, for each owned fighter, a copy of its data with the saved stats.
/// </summary>
public class AFConfigData : ScriptableObject
{
    public static AFConfigData config;

    public List<AFCharacterData> characters;
    public List<AFLocationData> locations;

    public bool zeroCostIsFirstSelected;
    public bool playerMightUseSkins;
    public bool enemyMightUseSkins;

    [HideInInspector]
    public AFCharacterData[] ownedCharacters;

    public void OnEnable()
    {
        config = this;
        ownedCharacters = new AFCharacterData[characters.Count];
        for (int i = 0; i < characters.Count; i++)
        {
            if (PlayerPrefs.HasKey("Fighter_" + i + "_stats"))
            {
                ownedCharacters[i] = Instantiate(characters[i]);
                ownedCharacters[i].myStats = (AFStats)PlayerPrefs.GetInt("Fighter_" + i + "_stats");
            }
        }
    }
}
