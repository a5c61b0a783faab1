/*
 * One fighter's data: names, price, whether the player or opponent may use it, base stats, camera
 * adjustments and models; skins[n - 1] is skin n.
 */
using System.Collections.Generic;
using UnityEngine;

public class AFCharacterData : ScriptableObject
{
    public string myName;
    public string codeName;
    public int price;
    public bool isPlayable;
    public bool isOpponentable;
    public AFStats myStats;

    [Header("Camera")]
    public float camAdjustmentUpper;
    public float camAdjustmentLower;

    [Header("Models")]
    public GameObject modelPrefab;
    public List<GameObject> skins;
}
