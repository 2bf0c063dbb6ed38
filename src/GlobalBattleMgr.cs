using System.Collections.Generic;

/// <summary>
/// Fight records: fightLog[logId] holds a fight's rounds, tuxiHistoryLog[N] the results of a raid on us.
/// </summary>
public class GlobalBattleMgr : Singleton<GlobalBattleMgr>
{
    public List<List<Dictionary<string, string>>> tuxiHistoryLog = new List<List<Dictionary<string, string>>>();
    public List<List<string>> fightLog = new List<List<string>>();
}
