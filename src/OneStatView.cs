using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One stat row of a StatsView: a cell per level, filled up to the stat's level, and the cost of
/// its next upgrade.
/// </summary>
public class OneStatView : MonoBehaviour
{
    public Image[] cells;
    public Text cost;
    public bool enoughMoney;

    public void SetStatView(int level)
    {
        StatsView view = GetComponentInParent<StatsView>();
        for (int i = 0; i < cells.Length; i++)
        {
            cells[i].sprite = i < level ? view.filled : view.empty;
        }
    }

    public void SetUpgradeCostText(string text)
    {
        cost.text = text;
    }

    public void SetEnoughMoneyStatus(bool b)
    {
        enoughMoney = b;
    }
}
