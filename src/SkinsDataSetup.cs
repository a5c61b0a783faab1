/// <summary>
/// The shop entry of one skin of a fighter. Skin 0, the base model, has an entry too.
/// </summary>
[System.Serializable]
public class SkinsDataSetup
{
	public string codeNameFighter;
	public int skinIndex;
	public string name;
	public int price;
}
