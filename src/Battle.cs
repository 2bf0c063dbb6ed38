using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// 战斗: two roles strike in turn from their stats, each blow 80%-120% of a tenth of the striker's
/// power, until one falls. The rounds are kept in GlobalBattleMgr.fightLog; the roles stay unchanged.
/// </summary>
public class Battle : BaseUI
{
    /// <summary>
    /// passData: player, enemy (role ids), showDetail (1 opens the log). The callback gets win ("1"
    /// when the player wins), pchp, pmhp, echp, emhp, logId, pname and ename before fight returns.
    /// </summary>
    public void fight(Dictionary<string, int> passData, Action<Dictionary<string, string>> callback)
    {
        Role p = GlobalDataMgr.Instance.getRole(passData["player"]);
        Role e = GlobalDataMgr.Instance.getRole(passData["enemy"]);
        int pmhp = maxHp(p);
        int emhp = maxHp(e);
        int pchp = (int)(pmhp * p.battleStatus);
        int echp = (int)(emhp * e.battleStatus);
        List<string> log = new List<string>();
        while (pchp > 0 && echp > 0)
        {
            echp = hit(p, e, echp, log);
            if (echp > 0)
            {
                pchp = hit(e, p, pchp, log);
            }
        }
        int logId = GlobalBattleMgr.Instance.fightLog.Count;
        GlobalBattleMgr.Instance.fightLog.Add(log);
        if (passData["showDetail"] == 1)
        {
            showLog(logId);
        }
        callback(new Dictionary<string, string>
        {
            { "win", pchp > 0 ? "1" : "0" },
            { "pchp", pchp.ToString() },
            { "pmhp", pmhp.ToString() },
            { "echp", echp.ToString() },
            { "emhp", emhp.ToString() },
            { "logId", logId.ToString() },
            { "pname", p.name },
            { "ename", e.name }
        });
    }

    public void showLog(int logId)
    {
        show();
        transform.Find("title").GetComponent<Text>().text = "战斗记录 " + logId;
        transform.Find("log").GetComponent<Text>().text = string.Join("\n", GlobalBattleMgr.Instance.fightLog[logId]);
    }

    int maxHp(Role r)
    {
        return 100 + r.tiZhi * 5 + r.grade * 50;
    }

    int hit(Role attacker, Role target, int hp, List<string> log)
    {
        int damage = Math.Max(1, attacker.getZhanLi() / 10 * Random.Range(80, 121) / 100);
        hp = Math.Max(0, hp - damage);
        log.Add("【" + attacker.name + "】 对 【" + target.name + "】 造成 " + damage + " 伤害，剩余气血 " + hp);
        return hp;
    }
}
