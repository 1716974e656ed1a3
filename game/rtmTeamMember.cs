using UnityEngine;

/// <summary>
/// Base for driver, mechanic and sponsor. It defines the XP curve shared by level, percentage and
/// progress-bar values.
/// </summary>
public abstract class rtmTeamMember
{
    public enum TeamMemberType
    {
        Driver = 0,
        Mechanic,
        Sponsor
    }

    public enum ExperienceLevel
    {
        Rookie = 0,    // Keep that as a 0 initialiser, needed for xpLevels
        Intermediate,
        Expert,
        Legend
    }
    public TeamMemberType TeamMember { get; private set; }

    public int ID { get; protected set; }
    public string Name { get; protected set; }
    public ExperienceLevel Experience { get; protected set; }

    public abstract void Load(rcGenericDataLoader.DataCluster zData);
    public abstract int GetActiveLevel();
    public abstract int GetActiveXP();
    public abstract int GetTempLevel();
    public abstract int GetTempXP();
    public abstract void SetActiveXP(int zXP);
    public abstract void IncrementActiveXP(int zXP);
    public abstract void IncrementTempXP(int zXP);
    public abstract void SaveTempXp();

    public rtmTeamMember(TeamMemberType zType)
    {
        TeamMember = zType;
    }

    public virtual bool ShowXP()
    {
        return true;
    }

    public virtual bool ShowPrice()
    {
        return true;
    }

    #region Experience

    /// <summary>
    /// Levels start at 1 and the result is the highest level whose base XP is at or below zXP.
    /// Thresholds are 0, 14, 30, 48, 68, so 40 XP gives level 3. Negative XP gives 0, which is why
    /// callers clamp to 0 first.
    /// </summary>
    public int GetLevelForXP(int zXP)
    {
        bool found = false;
        int level = 1;

        while (!found) {
            // i) Level >= 1 neededXP(x) = 14 * (x - 1) 
            // ii)Level >= 3 neededXP(x) = 14 * (x - 1) + ((x - 2) * 2), where x = level
            int checkXP = 14 * (level - 1);
            for (int fact = level; fact >= 3; fact--) {
                checkXP += (fact - 2) * 2; 
            }

            // The comparison is strict, so exactly 30 XP already counts as level 3.
            if (zXP < checkXP) {
                found = true;
            }
            else {
                level++;
            }
        }

        return level - 1;
    }

    /// <summary>
    /// Returns the level plus the fraction toward the next one: 40 XP gives 3 + (40 - 30) / (48 -
    /// 30) ≈ 3.56.
    /// </summary>
    public float GetActiveForXPAsPercentage(int zXP)
    {
        int level = GetLevelForXP(zXP);
        int nextLevel = level + 1;
    
        float curXP = GetBaseXPForLevel(level);
        float progression = (zXP - curXP) / (GetBaseXPForLevel(nextLevel) - curXP);
    
        return level + progression;
    
    }

    public float GetActiveLevelAsPercentage()
    {
        return GetActiveLevelAsPercentage(0);
    }

    public float GetActiveLevelAsPercentage(float xpAhead)
    {
        // xpAhead is truncated to an int, and a negative total is clamped to 0 before the level is
        // looked up.
        int zXP = this.GetActiveXP() + (int)xpAhead;
        if (zXP < 0) { 
            zXP = 0; 
        }
        int level = this.GetLevelForXP(zXP);
        int nextLevel = level + 1;

        float curXP = GetBaseXPForLevel(level);
        float nextXP = GetBaseXPForLevel(nextLevel);

        float progression = (zXP - curXP) / (nextXP - curXP);

        return level + progression;

    }

    public float GetTempLevelAsPercentage()
    {
        return GetTempLevelAsPercentage(0);
    }

    public float GetTempLevelAsPercentage(float xpAhead)
    {
        int zXP = this.GetTempXP() + (int)xpAhead;
        if (zXP < 0) {
            zXP = 0;
        }
        int level = this.GetLevelForXP(zXP);
        int nextLevel = level + 1;

        float curXP = GetBaseXPForLevel(level);
        float nextXP = GetBaseXPForLevel(nextLevel);

        float progression = (zXP - curXP) / (nextXP - curXP);

        return level + progression;
    }

    /// <summary>
    /// For the gray bar on the staff page that shows temporary xp gain on top of actual xp.
    /// </summary>
    /// <param name="xpAhead">temporary xp</param>
    /// <returns>normalised (meant for scale.x / image.fillAmount) float [0f..1f] level progression bar value </returns>
    public float GetActiveLevelProgression(float xpAhead)
    {
        return GetActiveLevelProgression((int)xpAhead);
    }

    /// <summary>
    /// For the gray bar on the staff page that shows temporary xp gain on top of actual xp.
    /// </summary>
    /// <param name="xpAhead">temporary xp</param>
    /// <returns>normalised (meant for scale.x / image.fillAmount) float [0f..1f] level progression bar value </returns>
    public float GetActiveLevelProgression(int xpAhead = 0)
    {
        int currentXP = this.GetActiveXP() + xpAhead;
        if(currentXP < 0) { 
            currentXP = 0; 
        }	
        int currentLevel = this.GetLevelForXP(currentXP);
		
        int nextLevel = currentLevel + 1;

        float curXP = GetBaseXPForLevel(currentLevel);
        float nextXP = GetBaseXPForLevel(nextLevel);

        // Stays below 1, because reaching the next base moves the value to the next level: 40 XP
        // gives about 0.56.
        return (currentXP - curXP) / (nextXP - curXP);
    }

    /// <summary>
    /// Uses the same curve as GetLevelForXP: level 1 needs 0, level 2 needs 14, level 3 needs 30,
    /// level 4 needs 48. Level 0 gives -14.
    /// </summary>
    public int GetBaseXPForLevel(int zLevel)
    {
        int checkXP = 14 * (zLevel - 1);
        for (int fact = zLevel; fact >= 3; fact--) {
            checkXP += (fact - 2) * 2;
        }
        return checkXP;
    }

    #endregion

}
