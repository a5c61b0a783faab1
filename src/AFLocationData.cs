/// <summary>
/// A location's name and price; price 0 makes it owned from the start.
/// </summary>
[System.Serializable]
public class AFLocationData
{
	public string name;
	public int price;
}
