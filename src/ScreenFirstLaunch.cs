/*
 * Runs the first-launch picker, where the player gets a starting fighter for free. Prev and Next
 * only store the target in newFighterIndex and activate the blinker, and ShowNewFighter then moves
 * displayedFighter to it. Every action is ignored while the blinker is active. Accepting grants
 * and selects the displayed fighter and records it in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFirstLaunch : MonoBehaviour
{
	public GameObject fighterName;
	public GameObject buttonAccept;
	public GameObject blinker;

	private Text txtName;
	private int newFighterIndex;

	void Start()
	{
		fighterName.SetActive(true);
		buttonAccept.SetActive(true);

		// Start always shows fighter 0 with skin 0 on location 0.
		FightersManager.Instance.displayedSkin = 0;
		FightersManager.Instance.displayedFighter = 0;
		LocationsManager.Instance.displayedLocation = 0;
		LocationsManager.Instance.SwitchToDisplayed();

		// txtName is fetched once from the name object's children. ShowNewFighter relies on it, so
		// Start must run first.
		if (txtName == null)
		    txtName = fighterName.GetComponentInChildren<Text>();

        txtName.text = AFConfigData.config.characters[0].myName + "";
	}

	public void ShowNewFighter()
	{
		FightersManager.Instance.displayedSkin = 0;
		FightersManager.Instance.displayedFighter = newFighterIndex;
		LocationsManager.Instance.displayedLocation = 0;
		LocationsManager.Instance.SwitchToDisplayed();
		txtName.text = AFConfigData.config.characters[FightersManager.Instance.displayedFighter].myName + "";
	}

	public void PrevFighter()
	{
		if (blinker.activeSelf)
			return;

		// Wraps to the last character. Unlike the shop, this picker does not skip non-playable
		// characters.
		newFighterIndex = FightersManager.Instance.displayedFighter - 1;
		if (newFighterIndex < 0)
			newFighterIndex = AFConfigData.config.characters.Count - 1;

		blinker.SetActive(true);
	}

	public void NextFighter()
	{
		if (blinker.activeSelf)
			return;

		newFighterIndex = FightersManager.Instance.displayedFighter + 1;
		if (newFighterIndex >= AFConfigData.config.characters.Count)
			newFighterIndex = 0;

		blinker.SetActive(true);
	}

	public void AcceptFighter()
	{
		if (blinker.activeSelf)
			return;

		int fighterId = FightersManager.Instance.displayedFighter;
		FightersManager.Instance.selectedFighter = fighterId;
		FightersManager.Instance.OwnFighter(fighterId);
		// Save writes the choice to storage at once instead of leaving it until the application
		// quits.
		PlayerPrefs.SetInt("FirstChoise", fighterId);
		PlayerPrefs.Save();

		MainManager.Instance.GoToScreen(MainManager.Instance.screenFighters);
	}
}
