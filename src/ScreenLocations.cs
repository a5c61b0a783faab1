/*
 * Shows one location at a time from AFConfigData.config.locations and lets the player step through
 * them, buy locked ones and move on to choosing a difficulty. LocationChange redraws the screen
 * for LocationsManager's displayedLocation and makes that location selected whenever it is owned.
 * PrevLocation and NextLocation change the index and activate the blinker but do not redraw.
 * Navigation actions are ignored while the blinker is active.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Analytics;

public class ScreenLocations : MonoBehaviour
{
	public Text money;

	public Text locationName;
	public GameObject btnPrev;
	public GameObject btnNext;
	public GameObject btnFight;

	public GameObject locationUnavailable;
	public Text locationPrice;

	public GameObject blinker;
	public GameObject noMoneyPanel;

	void Awake()
	{
		LocationChange();
	}

	void Start()
	{
		money.text = MainManager.Instance.money.ToString();
		GBNHZshow.Instance.SetGameSceneFlag(false);
    }

	void Update()
	{
		// Money is redrawn every frame.
		money.text = MainManager.Instance.money.ToString();
	}

	// ------------------------ СМЕНА ------------------------
	public void LocationChange()
	{
		locationName.text = AFConfigData.config.locations[LocationsManager.Instance.displayedLocation].name;
		locationPrice.text = AFConfigData.config.locations[LocationsManager.Instance.displayedLocation].price.ToString();
		// The Prev and Next buttons are hidden at the ends, which keeps displayedLocation within
		// 0..Count-1, e.g. with 4 locations Next is hidden at index 3.
		btnPrev.SetActive(LocationsManager.Instance.displayedLocation > 0);
		btnNext.SetActive(LocationsManager.Instance.displayedLocation + 1 < AFConfigData.config.locations.Count);

		bool isDisplayedLocationOwned = LocationsManager.Instance.ownedLocations[LocationsManager.Instance.displayedLocation];

		locationUnavailable.SetActive(!isDisplayedLocationOwned);
		btnFight.SetActive(isDisplayedLocationOwned);

		LocationsManager.Instance.SwitchToDisplayed();

		// Selection follows browsing only onto owned locations, so viewing a locked one leaves the
		// last owned choice selected.
		if (LocationsManager.Instance.ownedLocations[LocationsManager.Instance.displayedLocation])
			LocationsManager.Instance.selectedLocation = LocationsManager.Instance.displayedLocation;
	}

	public void PrevLocation()
	{
		if (blinker.activeSelf)
			return;

		LocationsManager.Instance.displayedLocation--;
		blinker.SetActive(true);
	}

	public void NextLocation()
	{
		if (blinker.activeSelf)
			return;

		LocationsManager.Instance.displayedLocation++;
		blinker.SetActive(true);
	}

	public void BuyLocation()
	{
		//No money
		if (MainManager.Instance.money < AFConfigData.config.locations[LocationsManager.Instance.displayedLocation].price)
		{
			TryShowNoMoney();
			return;
		}

		LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Location",LocationsManager.Instance.displayedLocation.ToString());
		GBNHZshow.Instance.Show("buyitem");
		// After OwnDisplayed, LocationChange shows the fight button and selects the new location.
		MainManager.Instance.money -= AFConfigData.config.locations[LocationsManager.Instance.displayedLocation].price;
		LocationsManager.Instance.OwnDisplayed();
		LocationChange();
	}

	// ------------------------ ДЕЙСТВИЯ ------------------------
	public void BackToFighters()
	{
		if (blinker.activeSelf)
			return;

		MainManager.Instance.GoToScreen(MainManager.Instance.screenFighters);
	}

	public void ToDifficulty()
	{
		if (blinker.activeSelf)
			return;

		LANRIDORFlurry.Instance.pSetEventStr("Close Shop");
        MainManager.Instance.GoToScreen(MainManager.Instance.screenDifficulty);
	}


	private void TryShowNoMoney()
	{
		if(GBNHZinit.IsAdsEnabled()&& GBNHZinit.GetRate("reward1")>0)
			noMoneyPanel.SetActive(true);
	}
}
