/// <summary>
/// A name/value pair of the online money setup; unlike ResourceSetup, its value is an int.
/// </summary>
[System.Serializable]
public class MoneySetup
{
	public string name;
	public int value;
}
