/// <summary>
/// A serializable pair of a string name and a float value.
/// </summary>
[System.Serializable]
public class ResourceSetup
{
	public string name;
	public float value;
}
