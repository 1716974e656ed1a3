/*
 * Holds the cash payouts for one championship and maps a finishing position to a reward. Race
 * results use zero-based positions, while championship standings and sponsor races use 1-based
 * positions, so callers must pass the right convention to each method.
 */
using System;

public class rtmRaceRewards
{
    public int championshipID { get; private set; }
    private int first;
    private int second;
    private int third;
    private int top5;
    private int top10;
    private int top20;
    private int championshipFirstGold;
    private int championshipFirst;
    private int championshipSecond;
    private int championshipThird;
    private int championshipTop5;
    private int championshipTop10;
    private int championshipBottom10;
    private int sponsorFirst;
    private int sponsorSecond;
    private int sponsorThird;
    private int friendBonus;

    public void Load(rcGenericDataLoader.DataCluster data)
    {
        // The championship is identified by the champType key, which rtmRacesRewards.GetRewards
        // matches against.
        championshipID = Convert.ToInt32(data.GetValueForKey("champType", "0"));
        first = Convert.ToInt32(data.GetValueForKey("first", "0"));
        second = Convert.ToInt32(data.GetValueForKey("second", "0"));
        third = Convert.ToInt32(data.GetValueForKey("third", "0"));
        top5 = Convert.ToInt32(data.GetValueForKey("top5", "0"));
        top10 = Convert.ToInt32(data.GetValueForKey("top10", "0"));
        top20 = Convert.ToInt32(data.GetValueForKey("top20", "0"));
        championshipFirstGold = Convert.ToInt32(data.GetValueForKey("championshipFirstGold", "0"));
        championshipFirst = Convert.ToInt32(data.GetValueForKey("championshipFirst", "0"));
        championshipSecond = Convert.ToInt32(data.GetValueForKey("championshipSecond", "0"));
        championshipThird = Convert.ToInt32(data.GetValueForKey("championshipThird", "0"));
        championshipTop5 = Convert.ToInt32(data.GetValueForKey("championshipTop5", "0"));
        championshipTop10 = Convert.ToInt32(data.GetValueForKey("championshipTop10", "0"));
        championshipBottom10 = Convert.ToInt32(data.GetValueForKey("championshipBottom10", "0"));
        sponsorFirst = Convert.ToInt32(data.GetValueForKey("sponsorFirst", "0"));
        sponsorSecond = Convert.ToInt32(data.GetValueForKey("sponsorSecond", "0"));
        sponsorThird = Convert.ToInt32(data.GetValueForKey("sponsorThird", "0"));
        friendBonus = Convert.ToInt32(data.GetValueForKey("friendBonus", "0"));
    }

    /// <summary>
    /// Zero-based: 0, 1 and 2 pay first, second and third, 3 to 4 pay top5, 5 to 9 pay top10, and
    /// anything higher pays top20. For example, pos 7 returns top10.
    /// </summary>
    public int GetRaceReward(int pos)
    {
        int cash = top20;
        if (pos == 0)
        {
            cash = first;
        }
        else if (pos == 1)
        {
            cash = second;
        }
        else if (pos == 2)
        {
            cash = third;
        }
        else if (pos <= 4)
        {
            cash = top5;
        }
        else if (pos <= 9)
        {
            cash = top10;
        }
        return cash;
    }
    /// <summary>
    /// 1-based: 1 to 3 pay the podium amounts, 4 to 5 pay championshipTop5, 6 to 10 pay
    /// championshipTop10, and 11 or more pay championshipBottom10. For example, pos 7 returns
    /// championshipTop10.
    /// </summary>
    public int GetChampionshipPositionReward(int pos)
    {
        if (pos == 1)
        {
            return championshipFirst;
        }
        else if (pos == 2)
        {
            return championshipSecond;
        }
        else if (pos == 3)
        {
            return championshipThird;
        }
        else if (pos <= 5)
        {
            return championshipTop5;
        }
        else if (pos <= 10)
        {
            return championshipTop10;
        }
        else
        {
            return championshipBottom10;
        }
    }
    /// <summary>
    /// 1-based, and only the first three places pay; any other position returns 0.
    /// </summary>
    public int GetSponsorRaceReward(int pos)
    {
        if (pos == 1)
        {
            return sponsorFirst;
        }
        else if (pos == 2)
        {
            return sponsorSecond;
        }
        else if (pos == 3)
        {
            return sponsorThird;
        }
        else 
        {
            return 0;
        }
    }
    public int GetFriendBonusReward()
    {
        return friendBonus;
    }

    /// <summary>
    /// Returns championshipFirstGold, which is loaded separately from championshipFirst.
    /// </summary>
    public int GetFirstWinGoldReward()
    {
        return championshipFirstGold;
    }
}
