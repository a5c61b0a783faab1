/*
 * Switches an image between the win and no-win sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinsIndicator : MonoBehaviour
{
	public Sprite noWin;
	public Sprite win;

	private Image image;

	void OnEnable()
	{
		image = GetComponent<Image>();
	}

	public void SetDefault()
	{
		// The Image is fetched here as well, since these methods may be called before OnEnable.
		// IsWin has no such check, so it needs one of them or OnEnable to have run first.
		if (image == null)
		{
			image = GetComponent<Image>();
		}

		image.sprite = noWin;
	}

	public void SetWin()
	{
		if (image == null)
		{
			image = GetComponent<Image>();
		}


		image.sprite = win;
	}

	public bool IsWin()
	{
		return image.sprite == win;
	}
}
