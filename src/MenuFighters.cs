/*
 * Creates, at startup, a menu model for every playable or opponent character, plus optional skin
 * variants linked to it, and shows at most one of them at a time. Models are kept in an array
 * indexed like the config's character list.
 */
using UnityEngine;

public class MenuFighters : MonoBehaviour
{
    public int currentFighter { get; private set; }

    private static MenuFighters _instance = null;
    public static MenuFighters Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MenuFighters>();
            }
            return _instance;
        }
    }

    private GameObject[] actualModels;

    private void Awake()
    {
        var db = AFConfigData.config.characters;
        actualModels = new GameObject[db.Count];
        // currentFighter stays -1 while no model is shown.
        currentFighter = -1;

        for (int i = 0; i < db.Count; i++)
        {
            // Characters that are neither playable nor opponents get no model, which leaves a null
            // slot that HideAll skips.
            if (!db[i].isPlayable && !db[i].isOpponentable)
                continue;

            actualModels[i] = Instantiate(db[i].modelPrefab, transform, false);
            actualModels[i].AddComponent<AFMoveOverride>().Init(db[i], true);
            // The base model is registered as skin 0; the skins below get ids 1 to skins.Count and
            // are linked to it.
            actualModels[i].AddComponent<SkinAddress>().DefineSkin(0, null);

            if ((db[i].isOpponentable && AFConfigData.config.enemyMightUseSkins)
                || (db[i].isPlayable && AFConfigData.config.playerMightUseSkins))
            {
                for (int j = 0; j < db[i].skins.Count; j++)
                {
                    GameObject skin = Instantiate(db[i].skins[j], transform, false);
                    skin.AddComponent<AFMoveOverride>().Init(db[i], false);
                    actualModels[i].GetComponent<SkinAddress>().links.Add(skin.AddComponent<SkinAddress>().DefineSkin(j+1, actualModels[i]));
                }
            }
        }
    }

    public void HideAll()
    {
        currentFighter = -1;
        var db = AFConfigData.config.characters;
        for (int i = 0; i < actualModels.Length; i++)
        {
            if (!actualModels[i]) continue;
            actualModels[i].SetActive(false);

            if ((db[i].isOpponentable && AFConfigData.config.enemyMightUseSkins)
                || (db[i].isPlayable && AFConfigData.config.playerMightUseSkins))
            {
                // The bound skins.Count + 1 covers the base model (id 0) and every skin, for
                // example ids 0 to 3 with three skins.
                for (int j = 0; j < db[i].skins.Count + 1; j++)
                {
                    actualModels[i].GetComponent<SkinAddress>().FindSkin(j).SetActive(false);
                }
            }
        }
    }


    public void ShowFighter(int index, int skinId)
    {
        HideAll();
        currentFighter = index;
        // An index without a model, or a skinId that is not registered, depends on what FindSkin
        // returns.
        actualModels[index].GetComponent<SkinAddress>().FindSkin(skinId).SetActive(true);
    }
}
