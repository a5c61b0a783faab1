/*
 * On start, shows the reward button only if ads are enabled and either CoolTool.Ads or the reward2
 * whitelist allows it, and hides it otherwise.
 */
using UnityEngine;

public class NoMoneyConfig : MonoBehaviour
{
	public GameObject buttonReward;

	void Start ()
	{
		if (GBNHZinit.IsAdsEnabled ()) {
			if (CoolTool.Ads || GBNHZinit.IsWhitelistReward ("reward2")) {
				if (buttonReward != null)
					buttonReward.SetActive (true);
			} else if (buttonReward != null)
				buttonReward.SetActive (false);
		} else if (buttonReward != null)
			buttonReward.SetActive (false);
	}
}
