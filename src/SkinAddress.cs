using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ties a fighter's skin models together: the base model (skin 0) links to every extra skin, and
/// each extra skin knows its base model.
/// </summary>
public class SkinAddress : MonoBehaviour
{
    public int skinId;
    public GameObject baseModel;
    public List<SkinAddress> links = new List<SkinAddress>();

    public SkinAddress DefineSkin(int id, GameObject baseModel)
    {
        skinId = id;
        this.baseModel = baseModel;
        return this;
    }

    public GameObject FindSkin(int id)
    {
        if (id == skinId)
        {
            return gameObject;
        }
        return links.Find(l => l.skinId == id).gameObject;
    }
}
