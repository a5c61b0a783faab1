/*
 * Keeps which locations are owned, the one chosen for battle and the one shown while browsing, and
 * activates one scenery object at a time. Ownership is built in Awake from config prices and
 * PlayerPrefs, so AFConfigData.config must be set before it wakes.
 */
using UnityEngine;

public class LocationsManager : MonoBehaviour
{
    private static LocationsManager _instance = null;
    public static LocationsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LocationsManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// One scenery object per location, indexed like the config's locations.
    /// </summary>
    public GameObject[] locationObjects;
    public int selectedLocation;
    public int displayedLocation;
    public bool[] ownedLocations;

    /// <summary>
    /// A free location is always owned; a bought one is saved as "OwnedLocation_i".
    /// </summary>
    void Awake()
    {
        ownedLocations = new bool[AFConfigData.config.locations.Count];
        for (int i = 0; i < ownedLocations.Length; i++)
        {
            // A price 0 location is owned with no saved key; a paid one is owned only after
            // OwnDisplayed has saved 1 for its index.
            ownedLocations[i] = AFConfigData.config.locations[i].price == 0 || PlayerPrefs.GetInt("OwnedLocation_" + i, 0) == 1;
        }
    }

    public void SwitchToSelected()
    {
        SwitchTo(selectedLocation);
    }

    public void SwitchToDisplayed()
    {
        SwitchTo(displayedLocation);
    }

    void SwitchTo(int index)
    {
        for (int i = 0; i < locationObjects.Length; i++)
        {
            // An index outside the array hides every location.
            locationObjects[i].SetActive(i == index);
        }
    }

    public void OwnDisplayed()
    {
        ownedLocations[displayedLocation] = true;
        PlayerPrefs.SetInt("OwnedLocation_" + displayedLocation, 1);
    }
}
