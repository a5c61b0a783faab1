/// <summary>
/// A fighter's eight stat levels, in the order of ScreenFighterSelect.statNames. As an int each
/// level takes 4 bits, Endurance in the lowest.
/// </summary>
[System.Serializable]
public struct AFStats
{
    /// <summary>
    /// Each level must stay within 0 to 15 for the int form to round-trip, since packing keeps four
    /// bits per stat.
    /// </summary>
    public int Endurance;
    public int Health;
    public int Regeneration;
    public int Bleed;
    public int Defense;
    public int Damage;
    public int CritChance;
    public int BreathBreaker;

    /// <summary>
    /// Indexes 0 to 7 follow field order; any other index throws, in get and set alike.
    /// </summary>
    public int this[int index]
    {
        get
        {
            switch (index)
            {
                case 0: return Endurance;
                case 1: return Health;
                case 2: return Regeneration;
                case 3: return Bleed;
                case 4: return Defense;
                case 5: return Damage;
                case 6: return CritChance;
                case 7: return BreathBreaker;
                default: throw new System.IndexOutOfRangeException();
            }
        }
        set
        {
            switch (index)
            {
                case 0: Endurance = value; break;
                case 1: Health = value; break;
                case 2: Regeneration = value; break;
                case 3: Bleed = value; break;
                case 4: Defense = value; break;
                case 5: Damage = value; break;
                case 6: CritChance = value; break;
                case 7: BreathBreaker = value; break;
                default: throw new System.IndexOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Shifts in from BreathBreaker down, so Endurance lands lowest: Endurance 3 and Health 2, rest
    /// 0, gives (2 &lt;&lt; 4) | 3 = 35.
    /// </summary>
    public static explicit operator int(AFStats stats)
    {
        int packed = 0;
        for (int i = 7; i >= 0; i--)
            packed = (packed << 4) | stats[i];
        return packed;
    }

    /// <summary>
    /// Stat i is bits 4i to 4i + 3: 35 gives Endurance 35 &amp; 15 = 3 and Health (35 &gt;&gt; 4)
    /// &amp; 15 = 2.
    /// </summary>
    public static explicit operator AFStats(int packed)
    {
        AFStats stats = new AFStats();
        for (int i = 0; i < 8; i++)
            stats[i] = (packed >> (4 * i)) & 15;
        return stats;
    }
}
