using UnityEngine;

/// <summary>
/// Places the battle's two fighters, each in its chosen skin, and points the camera at the player.
/// </summary>
public class BattleFighters : MonoBehaviour
{
    private static BattleFighters _instance = null;
    public static BattleFighters Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BattleFighters>();
            }
            return _instance;
        }
    }

    public Transform posP1;
    public Transform posAI;

    public void CreatePlayerAndEnemy(AFCharacterData p1, AFCharacterData ai, int skinP1, int skinAI)
    {
        GameObject player = CreateFighter(p1, skinP1, posP1);
        player.AddComponent<BattleP1>();
        CreateFighter(ai, skinAI, posAI).AddComponent<BattleAI>();
        Camera.main.GetComponent<PlayerFollow>().player = player.transform;
    }

    // Skin 0 is the base model, skin n is skins[n - 1].
    GameObject CreateFighter(AFCharacterData fighter, int skin, Transform place)
    {
        GameObject model = Instantiate(skin == 0 ? fighter.modelPrefab : fighter.skins[skin - 1], place, false);
        model.transform.position = place.position;
        model.transform.rotation = place.rotation;
        return model;
    }
}
