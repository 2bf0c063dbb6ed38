/*
 * Start builds a whole new game from the data: it fills the managers, clears earlier logs, indexes
 * the listed roles, gives each gang random pupils and posts, then builds the panels hidden. Update
 * then lets one month pass each frame unless time is stopped. Update needs eventHappen, which
 * Start makes last, so Start must run first, as the engine loop does within a frame.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The start: Start makes a whole new game from Resources/data.json (our sect's pupils from the data,
/// the other sects' rosters made at random, each sect's master), builds the panels, and lets time run;
/// Update lets one month pass a frame while time runs.
/// </summary>
public class GameStart : MonoBehaviour
{
    EventHappen eventHappen;

    void Start()
    {
        JObject data = JObject.Parse(Resources.Load<TextAsset>("data").text);
        GlobalDataMgr mgr = GlobalDataMgr.Instance;
        mgr.init(data);
        GlobalStoreMgr.Instance.init(data);
        // Clearing the logs restarts fight ids at 0, since a fight's logId is the fightLog count.
        GlobalBattleMgr.Instance.tuxiHistoryLog.Clear();
        GlobalBattleMgr.Instance.fightLog.Clear();
        GlobalUiMgr.Instance.eventLog.Clear();
        foreach (Role r in data["roles"].ToObject<List<Role>>())
        {
            r.setMaxAge();
            mgr.roleIndex[r.id] = r;
        }
        foreach (JToken t in data["gangs"])
        {
            Gangs g = t.ToObject<Gangs>();
            mgr.gangs[g.id] = g;
            for (int i = 0; i < (int)t["size"]; i++)
            {
                Role r = new Role();
                r.initData();
                // Random.Range leaves out its max, so a gang grade of 3 gives 1, 2 or 3.
                r.grade = Random.Range(1, (int)t["grade"] + 1);
                r.setMaxAge();
                r.learnSkills();
                mgr.setRoleId(r);
                g.join(r);
            }
            // 数据中的职位; 没有掌门时由最强者担任
            foreach (int id in g.pupils)
            {
                if (mgr.roleIndex[id].work > 0) g.renMing(mgr.roleIndex[id], mgr.roleIndex[id].work);
            }
            // The count check leaves an empty gang with master 0 instead of reading an empty list.
            if (g.master == 0 && g.pupils.Count > 0)
            {
                g.renMing(g.getZhanShi(1)[0], 9);
            }
        }

        GlobalUiMgr ui = GlobalUiMgr.Instance;
        ui.menpaiJs = panel<Menpai>("Menpai");
        ui.pupilsJs = panel<Pupils>("Pupils");
        ui.rankJs = panel<Rank>("Rank");
        ui.infoJs = panel<Info>("Info");
        ui.tipJs = panel<Tip>("Tip");
        ui.battleJs = panel<Battle>("Battle");
        ui.TuxiJs = panel<Tuxi>("Tuxi");
        eventHappen = new EventHappen();
    }

    void Update()
    {
        GlobalDataMgr mgr = GlobalDataMgr.Instance;
        if (mgr.stopTime) return;
        int month = mgr.commonInt["month"];
        // Month 13 is passed as year 2, month 2; the counter moves on only after the month's
        // events.
        eventHappen.eventYearMonth(month / 12 + 1, month % 12 + 1);
        mgr.commonInt["month"]++;
    }

    T panel<T>(string view) where T : BaseUI, new()
    {
        GameObject go = BaseUI.build(view, transform);
        // A panel stays inactive until show, so the engine loop skips its behaviours meanwhile.
        go.SetActive(false);
        return go.AddComponent<T>();
    }
}
