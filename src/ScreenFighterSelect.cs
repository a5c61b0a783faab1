/*
 * Drives the fighter shop screen, which has three tabs: browsing and hiring fighters, upgrading
 * the selected fighter's stats, and browsing, buying and equipping skins. Browsing changes
 * FightersManager's displayedFighter and displayedSkin. The committed choice lives in
 * selectedFighter and in the per-fighter lastSelectedSkins array, and each tab click resets the
 * displayed pair back to that committed choice. Fighter ownership is kept in
 * AFConfigData.config.ownedCharacters, skin ownership and skin choice in PlayerPrefs, and money in
 * MainManager. Each purchase checks money, sends an analytics event, deducts the price and then
 * commits the choice, while Update redraws the visible stats whenever the money text changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class ScreenFighterSelect : MonoBehaviour
{
	public Text money;
	public GameObject areaFighters;
	public GameObject areaStats;
	public GameObject areaSkins;
	public Image tabFighters;
	public Image tabStats;
	public Image tabSkins;
	public GameObject noMoneyPanel;

	[Header("Fighters Area")]
	public GameObject fighterSelected;
	public GameObject btnSelectFighter;
	public GameObject groupHireFighter;
	public Text txtCostFighter;
	public Text txtFightersName1;

	public StatsView demoStats;

	[Header("Skills Area")]
	public Text txtFightersName2;
	public StatsView customizableStats;

	[Header("Skins Area")]
	public Text skinName;
	public Text skinPrice;
	public GameObject skinSelected;
	public GameObject btnSelectSkin;
	public GameObject groupBuySkin;

	private SkinsDataSetup[] skinsData;

	/// <summary>
	/// Tint for the active tab. The other two tabs are set to white, so exactly one tab looks
	/// pressed at a time.
	/// </summary>
	private readonly Color transparent = new Color32(170, 170, 170, 170);

	/// <summary>
	/// Analytics labels for UpgradeStat, looked up by the same index as the stat rows, so their
	/// order must match the stat order.
	/// </summary>
	private readonly string[] statNames = new string[]
	{
		"Endurance",
		"Health",
		"Regeneration",
		"Bleed",
		"Defense",
		"Damage",
		"Crit. Сhance",
		"Breath Breaker"
	};

	/// <summary>
	/// The fighter tab is needed only when more than one character is playable.
	/// </summary>
	bool needTabFighters;
	bool needTabSkins;
	/// <summary>
	/// Last chosen skin per character index, loaded from and written back to PlayerPrefs keys
	/// SelectedSkinFor_&lt;index&gt;.
	/// </summary>
	int[] lastSelectedSkins;

	bool isAdsVersion;
	void Awake()
	{
		// With exactly one playable character the fighter tab is hidden, and that character is
		// granted for free if not yet owned, since there is nothing to pick.
		if (AFConfigData.config.characters.Count(c=>c.isPlayable) == 1)
		{
			needTabFighters = false;

			int fighterIndex = AFConfigData.config.characters.IndexOf(AFConfigData.config.characters.First(c=>c.isPlayable));
			if (AFConfigData.config.ownedCharacters[fighterIndex] == null)
			{
				FightersManager.Instance.OwnFighter(fighterIndex);
			}
		}
		else
		{
			needTabFighters = true;
		}

		needTabSkins = AFConfigData.config.playerMightUseSkins;
		skinsData = FightersManager.Instance.skinsData;

		tabFighters.gameObject.SetActive(needTabFighters);
		tabSkins.gameObject.SetActive(needTabSkins);

		lastSelectedSkins = new int[AFConfigData.config.characters.Count];

		for (int i = 0; i < AFConfigData.config.characters.Count; ++i)
		{
			// Missing keys read as 0, so fighters start on skin 0, which DisplaySkin always treats
			// as owned.
			lastSelectedSkins[i] = PlayerPrefs.GetInt("SelectedSkinFor_" + i);
		}

		// Если не выбрано еще ни одного бойца, то выбираем первого, которым владеем
		if (FightersManager.Instance.selectedFighter == 0)
			FightersManager.Instance.selectedFighter =
				AFConfigData.config.ownedCharacters.TakeWhile(f => !f).Count();
		
		// The step above reads a selectedFighter of 0 as "none chosen". TakeWhile counts the
		// leading entries the predicate rejects, which gives the index of the first owned fighter,
		// e.g. 2 when the first two are empty. If fighter 0 is owned, the result stays 0.
		Debug.Log(FightersManager.Instance.selectedFighter);
		FightersManager.Instance.displayedSkin = lastSelectedSkins[FightersManager.Instance.selectedFighter];
		FightersManager.Instance.displayedFighter = FightersManager.Instance.selectedFighter;

		isAdsVersion = true;
	}

	void Start()
	{
		money.text = MainManager.Instance.money.ToString();
		// Restores normal time in case the screen was reached with time paused or slowed.
		if (Time.timeScale != 1f)
		{
			Time.timeScale = 1f;
		}


        // Without the fighter tab the screen opens on stats.
        if (needTabFighters)
        {
            TogglePanelFighters();
        }
        else
        {
            TogglePanelStats();
        }
		GBNHZshow.Instance.SetGameSceneFlag(false);
    }

	string oldMoneyText;
	void Update()
	{
		// A money change is detected by comparing the label text before and after refreshing it.
		// Only then are the visible stats redrawn, so cost labels and affordable states follow the
		// new balance, e.g. right after UpgradeStat or a purchase.
		oldMoneyText = money.text;
		money.text = MainManager.Instance.money.ToString();

		if (oldMoneyText != money.text)
		{
			if (areaFighters.activeSelf)
				demoStats.DisplayStats(FightersManager.Instance.displayedFighter);
			else if (areaStats.activeSelf)
				customizableStats.DisplayStats(FightersManager.Instance.displayedFighter);
		}
	}

	void TogglePanelFighters()
	{
		MainManager.Instance.CamMoveToSelectFighter1();
		areaFighters.SetActive(true);
		areaStats.SetActive(false);
		areaSkins.SetActive(false);

		tabFighters.color = transparent;
		tabStats.color = Color.white;
		tabSkins.color = Color.white;

		// Displayed equals selected whenever this runs, because Awake and the tab handler set them
		// equal. So this only resets the select and hire controls to the selected state.
		SelectDisplayedFighter();

		demoStats.DisplayStats(FightersManager.Instance.displayedFighter);
		txtFightersName1.text = AFConfigData.config.characters[FightersManager.Instance.displayedFighter].myName;
	}

	void TogglePanelStats()
	{
		MainManager.Instance.CamMoveToSelectFighter2();
		areaFighters.SetActive(false);
		areaStats.SetActive(true);
		areaSkins.SetActive(false);

		tabFighters.color = Color.white;
		tabStats.color = transparent;
		tabSkins.color = Color.white;

		customizableStats.DisplayStats(FightersManager.Instance.displayedFighter);

		txtFightersName2.text = AFConfigData.config.characters[FightersManager.Instance.displayedFighter].myName;
	}

	void TogglePanelSkins()
	{
		MainManager.Instance.CamMoveToSelectFighter3();
		areaFighters.SetActive(false);
		areaStats.SetActive(false);
		areaSkins.SetActive(true);

		tabFighters.color = Color.white;
		tabStats.color = Color.white;
		tabSkins.color = transparent;

		//Можно скинов не владеть. Их нельзя надевать, но можно показывать
		SelectDisplayedSkin();

		// The SelectDisplayedSkin just above re-commits the skin already saved for this fighter,
		// since displayedSkin was set from lastSelectedSkins. First throws if this fighter has no
		// skin with the saved index.
		skinName.text = skinsData.First(s =>
			s.codeNameFighter == AFConfigData.config.characters[FightersManager.Instance.displayedFighter].codeName 
			&& s.skinIndex == lastSelectedSkins[FightersManager.Instance.displayedFighter]).name;
	}

	/// <summary>
	/// Each tab click drops any browsing and shows the committed fighter and skin. Because of this,
	/// UpgradeStat, which works on selectedFighter, matches what the stats tab shows.
	/// </summary>
	public void OnTabFightersClick()
	{
		FightersManager.Instance.displayedSkin = lastSelectedSkins[FightersManager.Instance.selectedFighter];
		FightersManager.Instance.displayedFighter = FightersManager.Instance.selectedFighter;
		TogglePanelFighters();
	}

	public void OnTabStatsClick()
	{
		FightersManager.Instance.displayedSkin = lastSelectedSkins[FightersManager.Instance.selectedFighter];
		FightersManager.Instance.displayedFighter = FightersManager.Instance.selectedFighter;
		TogglePanelStats();
	}

	public void OnTabSkinsClick()
	{
		FightersManager.Instance.displayedSkin = lastSelectedSkins[FightersManager.Instance.selectedFighter];
		FightersManager.Instance.displayedFighter = FightersManager.Instance.selectedFighter;
		TogglePanelSkins();
	}

	void DisplayFighter()
	{
		txtFightersName1.text = AFConfigData.config.characters[FightersManager.Instance.displayedFighter].myName + "";
		
		demoStats.DisplayStats(FightersManager.Instance.displayedFighter);

		// Exactly one of three states shows: the selected marker for the committed fighter, the
		// select button for an owned but uncommitted fighter, or the hire group with its price for
		// an unowned fighter.
		fighterSelected.SetActive(FightersManager.Instance.displayedFighter == FightersManager.Instance.selectedFighter);

		btnSelectFighter.SetActive(FightersManager.Instance.displayedFighter != FightersManager.Instance.selectedFighter &&
		                           AFConfigData.config.ownedCharacters[FightersManager.Instance.displayedFighter] != null);

		var displayedFighterNotOwned = FightersManager.Instance.displayedFighter != FightersManager.Instance.selectedFighter && 
			AFConfigData.config.ownedCharacters[FightersManager.Instance.displayedFighter] == null;

		groupHireFighter.SetActive(displayedFighterNotOwned);

		txtCostFighter.text = AFConfigData.config.characters[FightersManager.Instance.displayedFighter].price + "";
	}

	/// <summary>
	/// Steps backward with wraparound and skips non-playable entries, e.g. with 5 characters and
	/// displayed 0 it tries 4, then 3 if 4 is not playable. The loop ends only on a playable entry,
	/// so at least one must exist.
	/// </summary>
	public void PrevFighter()
	{
		do
		{
			int id = FightersManager.Instance.displayedFighter - 1;
			id = (id < 0) ? (AFConfigData.config.characters.Count - 1) : id;
			FightersManager.Instance.displayedSkin = lastSelectedSkins[id];
			FightersManager.Instance.displayedFighter = id;
		} while (!AFConfigData.config.characters[FightersManager.Instance.displayedFighter].isPlayable);

		DisplayFighter();
	}

	/// <summary>
	/// Same as PrevFighter but forward, wrapping from the last index to 0.
	/// </summary>
	public void NextFighter()
	{
		do
		{
			int id = FightersManager.Instance.displayedFighter + 1;
			id = (id >= AFConfigData.config.characters.Count) ? 0 : id;
			FightersManager.Instance.displayedSkin = lastSelectedSkins[id];
			FightersManager.Instance.displayedFighter = id;
		} while (!AFConfigData.config.characters[FightersManager.Instance.displayedFighter].isPlayable);

		DisplayFighter();
	}

	/// <summary>
	/// Ownership is not checked here. DisplayFighter shows btnSelectFighter only for owned
	/// fighters, and OnHireBtnPress calls this after OwnFighter.
	/// </summary>
	public void SelectDisplayedFighter()
	{
		FightersManager.Instance.selectedFighter = FightersManager.Instance.displayedFighter;

		fighterSelected.SetActive(true);
		btnSelectFighter.SetActive(false);
		groupHireFighter.SetActive(false);
	}

	/// <summary>
	/// The order is: money check, analytics event, GBNHZshow call, deduction, then ownership and
	/// selection. When money is short, nothing changes apart from TryShowNoMoney.
	/// </summary>
	public void OnHireBtnPress()
	{
		if (MainManager.Instance.money < AFConfigData.config.characters[FightersManager.Instance.displayedFighter].price)
		{
			TryShowNoMoney();
			return;
		}

		LANRIDORFlurry.Instance.pSetEventKeyVal("Player Buyed", AFConfigData.config.characters[FightersManager.Instance.displayedFighter].myName);
	
		GBNHZshow.Instance.Show("buyitem");
		MainManager.Instance.money -= AFConfigData.config.characters[FightersManager.Instance.displayedFighter].price;
		FightersManager.Instance.OwnFighter(FightersManager.Instance.displayedFighter);
		SelectDisplayedFighter();
	}

	public void DisplaySkin()
	{
		FightersManager.Instance.displayedFighter = FightersManager.Instance.displayedFighter;

		// Skins are matched to a fighter by codeName and then by skinIndex. First throws if
		// displayedSkin has no entry, so every index PrevSkin and NextSkin can reach needs one.
		IEnumerable<SkinsDataSetup> skinForDisplayedFighter = skinsData.Where(s => s.codeNameFighter == AFConfigData.config.characters[FightersManager.Instance.displayedFighter].codeName);

		skinName.text = skinForDisplayedFighter.First(s => s.skinIndex == FightersManager.Instance.displayedSkin).name;
		skinPrice.text = skinForDisplayedFighter.First(s => s.skinIndex == FightersManager.Instance.displayedSkin).price + "";

		// Skin 0 counts as owned. Other skins need PlayerPrefs key OwnedSkinFor_<fighter>_N_<skin>
		// set to 1, which OnBuySkinBtnPress writes.
		bool skinOwned = (FightersManager.Instance.displayedSkin == 0)	// Первый скин владеем всегда
		                 || PlayerPrefs.GetInt("OwnedSkinFor_" + FightersManager.Instance.displayedFighter + "_N_" + FightersManager.Instance.displayedSkin, 0) == 1;

		// Same three-way state as DisplayFighter: the selected marker, the select button for an
		// owned skin, or the buy group for an unowned one.
		skinSelected.SetActive(FightersManager.Instance.displayedSkin == lastSelectedSkins[FightersManager.Instance.displayedFighter]);
		btnSelectSkin.SetActive(FightersManager.Instance.displayedSkin == lastSelectedSkins[FightersManager.Instance.displayedFighter]
		                        ? false
		                        : skinOwned);
		groupBuySkin.SetActive(FightersManager.Instance.displayedSkin != lastSelectedSkins[FightersManager.Instance.displayedFighter] && !skinOwned);
	}

	/// <summary>
	/// Skin indices run from 0 to skins.Count inclusive. With 3 entries in skins the cycle is
	/// 0,1,2,3: Prev from 0 goes to 3, and Next from 3 goes to 0.
	/// </summary>
	public void PrevSkin()
	{
		int id = FightersManager.Instance.displayedSkin - 1;
		id = (id < 0) ? AFConfigData.config.characters[FightersManager.Instance.displayedFighter].skins.Count : id;
		FightersManager.Instance.displayedSkin = id;
		DisplaySkin();
	}

	public void NextSkin()
	{
		int id = FightersManager.Instance.displayedSkin + 1;
		id = (id > AFConfigData.config.characters[FightersManager.Instance.displayedFighter].skins.Count) ? 0 : id;
		FightersManager.Instance.displayedSkin = id;
		DisplaySkin();
	}

	/// <summary>
	/// Commits and persists the skin without an ownership check. DisplaySkin shows btnSelectSkin
	/// only for owned skins.
	/// </summary>
	public void SelectDisplayedSkin()
	{
		lastSelectedSkins[FightersManager.Instance.displayedFighter] = FightersManager.Instance.displayedSkin;
		PlayerPrefs.SetInt("SelectedSkinFor_" + FightersManager.Instance.displayedFighter, FightersManager.Instance.displayedSkin);

		skinSelected.SetActive(true);
		btnSelectSkin.SetActive(false);
		groupBuySkin.SetActive(false);

		LANRIDORFlurry.Instance.pSetEventKeyVal("Player Selected", AFConfigData.config.characters[FightersManager.Instance.displayedFighter].myName);
	}

	public void OnBuySkinBtnPress()
	{
		// The price is looked up the same way as in DisplaySkin.
		int skinPriceInt = skinsData
			.Where(s => s.codeNameFighter == AFConfigData.config.characters[FightersManager.Instance.displayedFighter].codeName)
			.First(s => s.skinIndex == FightersManager.Instance.displayedSkin)
			.price;

		if (MainManager.Instance.money < skinPriceInt)
		{
			TryShowNoMoney();
			return;
		}

		string skinName = skinsData
			.Where(s => s.codeNameFighter == AFConfigData.config.characters[FightersManager.Instance.displayedFighter].codeName)
			.First(s => s.skinIndex == FightersManager.Instance.displayedSkin)
			.name;

		LANRIDORFlurry.Instance.pSetEventKeyVal("Player Buyed", skinName + " (Skin for " + AFConfigData.config.characters[FightersManager.Instance.displayedFighter].myName + ")");
	
        GBNHZshow.Instance.Show("buyitem");
        MainManager.Instance.money -= skinPriceInt;
		// Ownership is recorded before SelectDisplayedSkin, so the bought skin ends up both owned
		// and worn.
		PlayerPrefs.SetInt("OwnedSkinFor_" + FightersManager.Instance.displayedFighter + "_N_" + FightersManager.Instance.displayedSkin, 1);
		SelectDisplayedSkin();
	}

	// -------------------------- UPGRADE --------------------------
	public void UpgradeStat(int index)
	{
		//No money
		if (!customizableStats.statsArray[index].enoughMoney)
		{
			// enoughMoney comes from the last StatsView.DisplayStats. It is false at the cap of 10
			// and for unowned fighters, so those cases also land here.
			TryShowNoMoney();
			return;
		}

        GBNHZshow.Instance.Show("upgrade");
		// The cost is statCosts[stat][current level], e.g. a stat at level 3 pays
		// statCosts[index][3] and becomes 4.
		AFCharacterData fighter = AFConfigData.config.ownedCharacters[FightersManager.Instance.selectedFighter];
		MainManager.Instance.money -= FightersManager.Instance.statCosts[index][fighter.myStats[index]];
		fighter.myStats[index]++;

		LANRIDORFlurry.Instance.pSetEventNameKeyVal("Player Upgade", statNames[index], fighter.myStats[index].ToString());

		// All stats are stored as one int per fighter under Fighter_<n>_stats. The view is redrawn
		// by Update once the money label changes.
		PlayerPrefs.SetInt("Fighter_" + FightersManager.Instance.selectedFighter + "_stats", (int)fighter.myStats);
	}

	// -------------------------- OTHER --------------------------
	public void BackToMM()
	{
		LANRIDORFlurry.Instance.pSetEventStr("Close Shop");
		MainManager.Instance.GoToScreen(MainManager.Instance.screenMM);
	}

	public void ToSelectLocation()
	{
		LANRIDORFlurry.Instance.pSetEventKeyVal("Player Selected",AFConfigData.config.characters[FightersManager.Instance.selectedFighter].myName);
		//Что сейчас выбрано и будет драться
		MainManager.Instance.idSkinP1 = lastSelectedSkins[FightersManager.Instance.selectedFighter];
		MainManager.Instance.GoToScreen(MainManager.Instance.screenLocations);
	}

	private void TryShowNoMoney()
	{
		// The no-money panel shows only when ads are enabled and the reward1 rate is positive.
		// Otherwise a failed purchase shows nothing.
		if(GBNHZinit.IsAdsEnabled()&& GBNHZinit.GetRate("reward1")>0)
			noMoneyPanel.SetActive(true);
	}
}
