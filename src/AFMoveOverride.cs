using UnityEngine;

/// <summary>
/// Keeps which character's moves a model plays, and whether it is that character's base model.
/// </summary>
public class AFMoveOverride : MonoBehaviour
{
    public AFCharacterData character;
    public bool isBaseModel;

    public void Init(AFCharacterData character, bool isBaseModel)
    {
        this.character = character;
        this.isBaseModel = isBaseModel;
    }
}
