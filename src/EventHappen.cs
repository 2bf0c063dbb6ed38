/*
 * Runs the sect-simulation events from a monthly tick: eventYearMonth processes a small rotating
 * batch of roles, then picks the yearly event for the current month. Each event reads and changes
 * the shared state in Singleton<GlobalDataMgr>, such as gangs, roleIndex and the commonInt
 * resource counters, and reports through GlobalUiMgr.showEvent. Gang 1 is treated as the player's
 * own sect throughout, and gangs with id 1 or lower are skipped as counterparts. Most events roll
 * Unity's integer Random.Range, whose upper bound is exclusive, and many stop at the first gang or
 * role that passes, so each affects at most one target.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class EventHappen
{
    /// <summary>
    /// Raids run before departures in the same month-7 tick, so a role beaten in a raid can still
    /// leave the sect that year.
    /// </summary>
    public void gangsEvent(int year)
    {
        lueDuo(year);
        liZhi(year);
    }
    //世界灵气
    void worldBeng(int year)
    {
        // Fires only in years ending the 200-year cycle at 188, for example 188, 388 and 588.
        if (year % 200 != 188) return;
        int changeValue = -5;
        string addText = "世界资源紧张，各派之间关系下降 " + changeValue;
        Singleton<GlobalUiMgr>.Instance.showEvent(4, addText);
        foreach (KeyValuePair<int, Gangs> v in Singleton<GlobalDataMgr>.Instance.gangs)
        {
            Gangs gangs = v.Value;
            // Every other gang loses the same amount; a negative value passes through
            // changeWaiJiao unscaled and is clamped at -100.
            if (gangs.id <= 1) continue;
            gangs.changeWaiJiao(changeValue);
        }
    }
    //叛徒
    void gangsTaoZei()
    {
        // Range(0, 100) yields 0 to 99, so the event goes ahead on only 20 of 100 rolls.
        if (Random.Range(0, 100) < 80) return;
        foreach (KeyValuePair<int, Gangs> v in Singleton<GlobalDataMgr>.Instance.gangs)
        {
            if (v.Value.id <= 1) continue;
            if (v.Value.waiJiao >= -20) continue;
            // Range(1, 100) yields 1 to 99, so a hostile gang passes on 30 of 99 rolls (values 70
            // to 99).
            if (Random.Range(1, 100) < 70) continue;
            int value = -10;
            // The penalty goes to that hostile gang's own members, looked up by id in roleIndex.
            foreach (int rid in v.Value.pupils)
            {
                Role r = Singleton<GlobalDataMgr>.Instance.roleIndex[rid];
                r.Relate += value;
            }
            string addText = "<" + v.Value.name + "> 对内蛊惑弟子，导致该门派弟子对本门好感度下降" + value;
            Singleton<GlobalUiMgr>.Instance.showEvent(2, addText);
            // Only the first gang that passes every check acts in a given call.
            break;
        }
    }
    //输送温暖
    void gangsFeiBang()
    {
        foreach (KeyValuePair<int, Gangs> v in Singleton<GlobalDataMgr>.Instance.gangs)
        {
            if (v.Value.id <= 1) continue;
            // Only gangs deeply hostile to our sect, below -50, can stir up others.
            if (v.Value.waiJiao >= -50) continue;
            if (Random.Range(0, 100) < 70) continue;
            foreach (KeyValuePair<int, Gangs> c in Singleton<GlobalDataMgr>.Instance.gangs)
            {
                if (c.Value.id <= 1) continue;
                if (v.Value == c.Value) continue;
                // Targets are third gangs not yet close allies (below 80) and not already at the
                // -100 floor.
                if (c.Value.waiJiao >= 80) continue;
                if (c.Value.waiJiao == -100) continue;
                if (Random.Range(1, 100) < 70) continue;
                int value = -10;
                c.Value.changeWaiJiao(value);
                string addText = "<" + v.Value.name + ">挑拨离间，导致<" + c.Value.name + ">与本派关系下降" + value;
                Singleton<GlobalUiMgr>.Instance.showEvent(4, addText);
                break;
            }
            // This break runs after the first hostile gang that passes its roll, whether or not it
            // found a third gang, so no later hostile gang is tried.
            break;
        }
    }
    //送礼
    void gangsZeng(int year)
    {
        // Gifts come only in years ending in 7.
        if (year % 10 != 7) return;
        foreach (KeyValuePair<int, Gangs> v in Singleton<GlobalDataMgr>.Instance.gangs)
        {
            if (v.Value.id <= 1) continue;
            if (v.Value.waiJiao < 40) continue;
            // Each friendly gang rolls on its own with no break, so several gangs can send gifts
            // in the same year; a roll passes for values 50 to 99, 50 of 99.
            if (Random.Range(1, 100) < 50) continue;
            int type;
            // Relation 40 to 59 gives types 3 to 5 (bulk resources); 60 or more gives 6 or 7 (a
            // pill or an artifact), because the upper bound of Range is exclusive.
            if (v.Value.waiJiao < 60)
            {
                type = Random.Range(3, 6);
            }
            else
            {
                type = Random.Range(6, 8);
            }
            string addText;
            // The bulk amount is 5000 to 13999 and is used only by cases 3 to 5.
            int num = Random.Range(5000, 14000);
            switch (type)
            {
                case 3://灵石
                    addText = "<" + v.Value.name + ">送来了灵石" + num;
                    Singleton<GlobalDataMgr>.Instance.commonInt["lingShi"] += num;
                    Singleton<GlobalUiMgr>.Instance.showEvent(4, addText);
                    break;
                case 4://草药
                    addText = "<" + v.Value.name + ">送来了草药" + num;
                    Singleton<GlobalDataMgr>.Instance.commonInt["caoYao"] += num;
                    Singleton<GlobalUiMgr>.Instance.showEvent(4, addText);
                    break;
                case 5://材料
                    addText = "<" + v.Value.name + ">送来了兽丹" + num;
                    Singleton<GlobalDataMgr>.Instance.commonInt["caiLiao"] += num;
                    Singleton<GlobalUiMgr>.Instance.showEvent(4, addText);
                    break;
                case 6://药物
                    // The tier is 1 to 3 and indexes danyaoPinJie, so those three keys must exist;
                    // one random name in that tier is stored.
                    int pinJie = Random.Range(1, 4);
                    string[] danyao = Singleton<GlobalDataMgr>.Instance.danyaoPinJie[pinJie];
                    int r1 = Random.Range(0, danyao.Length);
                    // Pills and artifacts are added through AddItem with different second
                    // arguments, 1 here and 2 in case 7.
                    Singleton<GlobalStoreMgr>.Instance.AddItem(danyao[r1], 1, 1);
                    addText = "<" + v.Value.name + ">送来了丹药 " + danyao[r1];
                    Singleton<GlobalUiMgr>.Instance.showEvent(4, addText);
                    break;
                case 7://法宝
                    int pinJie2 = Random.Range(1, 4);
                    string[] fabaos = Singleton<GlobalDataMgr>.Instance.fabaoInfo[pinJie2];
                    int r2 = Random.Range(0, fabaos.Length);
                    Singleton<GlobalStoreMgr>.Instance.AddItem(fabaos[r2], 2, 1);
                    addText = "<" + v.Value.name + ">送来了法宝 " + fabaos[r2];
                    Singleton<GlobalUiMgr>.Instance.showEvent(4, addText);
                    break;
            }
        }
    }
    //离职
    void liZhi(int year)
    {
        // Runs only in years ending the 20-year cycle at 18, such as 18 and 38.
        if (year % 20 != 18) return;
        foreach (KeyValuePair<int, Role> v in Singleton<GlobalDataMgr>.Instance.roleIndex)
        {
            Role r = v.Value;
            // Roles holding any office (work above 0), masters included, never leave or join here.
            if (r.work > 0) continue;
            if (r.SuoShu == 1)
            {
                if (r.work != 9 && r.Relate < -20 && Random.Range(1, 100) < 30)
                {
                    // quit sets the role as unaffiliated (SuoShu 0) and removes its id from our
                    // pupils.
                    Singleton<GlobalDataMgr>.Instance.gangs[r.SuoShu].quit(r);
                    string addText = "【" + r.name + "】与现任掌门不合，离开门派，成为一名散修";
                    Singleton<GlobalUiMgr>.Instance.showEvent(2, addText);
                    // A single departure ends the scan, so at most one role changes sect per call
                    // in this branch and in the two below.
                    break;
                }
            }
            else if (r.SuoShu == 0)
            {
                // Range(1, 100) yields 1 to 99, so this test always passes.
                if (Random.Range(1, 100) < 100)
                {
                    int r1 = Random.Range(1, 8);
                    // r1 is 1 to 7; drawing 1 (our sect) skips this unaffiliated role, and any
                    // other value needs gangs to hold keys 2 to 7.
                    if (r1 == 1) continue;
                    Gangs gang = Singleton<GlobalDataMgr>.Instance.gangs[r1];
                    gang.join(r);
                    //新门派诽谤掌门
                    if (r.Relate <= -60)
                    {
                        int c1 = -10;
                        gang.changeWaiJiao(c1);
                        string addText = "【" + r.name + "】加入新门派<" + gang.name + ">，并诽谤本门，导致该门派对本门友好度下降" + c1;
                        Singleton<GlobalUiMgr>.Instance.showEvent(2, addText);
                    }
                    // After a join the scan stops whether or not the slander penalty applied.
                    break;
                }
            }
            else if (r.SuoShu < 0) { continue; }
            else
            {
                // Members of other sects leave on 9 of 99 rolls.
                if (Random.Range(1, 100) < 10)
                {
                    Singleton<GlobalDataMgr>.Instance.gangs[r.SuoShu].quit(r);
                    break;
                }
            }
        }
    }
    void tuXi(int year)
    {
        Gangs myGangs = Singleton<GlobalDataMgr>.Instance.gangs[1];
        // Raids happen only in years ending the five-year cycle at 1, and only when our sect has
        // more than five members.
        if (year % 5 == 1 && myGangs.pupils.Count > 5)
        {
            Gangs enemyGangs = null;
            foreach (KeyValuePair<int, Gangs> v in Singleton<GlobalDataMgr>.Instance.gangs)
            {
                if (v.Value.id <= 1) continue;
                // Only a gang below -70 can raid; the first one that passes its 30-of-99 roll is
                // the attacker.
                if (v.Value.waiJiao >= -70) continue;
                if (Random.Range(1, 100) < 70) continue;
                enemyGangs = v.Value;
                break;
            }
            // With no attacker the raid produces no message at all.
            if (enemyGangs == null) return;
            string addText = "<" + enemyGangs.name + "> 对本门发动突袭";
            Singleton<GlobalUiMgr>.Instance.showEvent(2, addText);
            // Up to five of the attacker's strongest members whose battleStatus is at least 0.6,
            // strongest first.
            List<Role> enemyRoles = enemyGangs.getZhanShi(5, 0.6f);
            List<Dictionary<string, string>> logData = new List<Dictionary<string, string>> { };
            int enemyIndex = 0;
            // There is no increment: i and enemyIndex change only in the skip below or in the
            // fight callback, and those changes are the only way the loop moves on. Our members
            // are taken in pupils order, not ranked.
            for (int i = 0; i < myGangs.pupils.Count;)
            {
                if (enemyIndex >= enemyRoles.Count) break;
                Role zhanshi = Singleton<GlobalDataMgr>.Instance.roleIndex[myGangs.pupils[i]];
                // Our members below battleStatus 0.4 sit out without fighting.
                if (zhanshi.battleStatus < 0.4) { i++; continue; }
                var temp = new Dictionary<string, int> { };
                temp["player"] = zhanshi.id;
                temp["enemy"] = enemyRoles[enemyIndex].id;
                temp["showDetail"] = 0;
                // The callback's string values decide who fights next, so the same defender may
                // face several attackers.
                Singleton<GlobalUiMgr>.Instance.battleJs.fight(temp, data =>
                {
                    if (data["win"] == "1")
                    {
                        float pchp = float.Parse(data["pchp"]);
                        float pmhp = float.Parse(data["pmhp"]);
                        // A winner with under half HP is rotated out, for example pchp 40 of pmhp
                        // 100 gives 0.4 and the next member steps in; the beaten enemy is always
                        // replaced.
                        if (pchp / pmhp < 0.5)
                        {
                            i++;
                        }
                        enemyIndex++;
                    }
                    else
                    {
                        // Each lost duel costs a share of one sect resource through zhanBai.
                        zhanBai(zhanshi);
                        float echp = float.Parse(data["echp"]);
                        float emhp = float.Parse(data["emhp"]);
                        // After a loss our member always rotates out, but the attacker is replaced
                        // only if it also ended below half HP.
                        if (echp / emhp < 0.5)
                        {
                            enemyIndex++;
                        }
                        i++;
                    }
                    logData.Add(data);
                });
            }
            // An empty log means every member was under 0.4 battleStatus or the attacker fielded
            // nobody.
            if (logData.Count == 0)
            {
                addText = "并未发生战斗";
                Singleton<GlobalUiMgr>.Instance.showEvent(0, addText);
            }
            else
            {
                // The count is read before Add, so r1 is the index of the new entry, which the
                // fight-2- message points to.
                int r1 = Singleton<GlobalBattleMgr>.Instance.tuxiHistoryLog.Count;
                Singleton<GlobalBattleMgr>.Instance.tuxiHistoryLog.Add(logData);
                addText = "fight-2-" + r1;
                Singleton<GlobalUiMgr>.Instance.showEvent(99, addText);
            }
        }
    }
    void lueDuo(int year)
    {
        // Plunder happens only in odd years.
        if (year % 2 == 1)
        {
            Role enemyRole = null;
            foreach (KeyValuePair<int, Gangs> v in Singleton<GlobalDataMgr>.Instance.gangs)
            {
                if (v.Value.id <= 1) continue;
                if (v.Value.waiJiao >= 0) continue;
                // Only the first hostile gang (below 0) that passes its 30-of-99 roll is tried;
                // the break follows even if it fields no one, and then nothing happens.
                if (Random.Range(1, 100) < 70) continue;
                List<Role> testRole = v.Value.getZhanShi(1, 0.8f);
                if (testRole.Count > 0) enemyRole = testRole[0];
                break;
            }
            if (enemyRole == null) return;
            Role yingZhan = null;
            // Our defender is the strongest member with battleStatus at least 0.6; lower-status
            // members are passed over rather than counted.
            List<Role> testRole2 = Singleton<GlobalDataMgr>.Instance.gangs[1].getZhanShi(1, 0.6f);
            if (testRole2.Count > 0) yingZhan = testRole2[0];
            // The attacker's gang is looked up from its member's SuoShu, which getZhanShi drew
            // from that gang's pupils.
            Gangs enemyGangs = Singleton<GlobalDataMgr>.Instance.gangs[enemyRole.SuoShu];
            string addText = "<" + enemyGangs.name + "> 对我方领地进行掠夺";
            Singleton<GlobalUiMgr>.Instance.showEvent(0, addText);
            if (yingZhan == null)
            {
                addText = "无人应战";
                Singleton<GlobalUiMgr>.Instance.showEvent(0, addText);
            }
            else
            {
                var temp = new Dictionary<string, int> { };
                temp["player"] = yingZhan.id;
                temp["enemy"] = enemyRole.id;
                temp["showDetail"] = 0;
                temp["type"] = 2;
                // The callback shows the fight-1- log message first, then either the win message
                // or the resource loss.
                Singleton<GlobalUiMgr>.Instance.battleJs.fight(temp, data =>
                {
                    addText = "fight-1-" + data["logId"];
                    Singleton<GlobalUiMgr>.Instance.showEvent(99, addText);
                    if (data["win"] == "1")
                    {
                        addText = "本门弟子【" + yingZhan.name + "】击退来犯敌人";
                        Singleton<GlobalUiMgr>.Instance.showEvent(3, addText);
                    }
                    else
                    {
                        // A lost defence costs resources exactly as a lost raid duel does.
                        zhanBai(yingZhan);
                    }
                });
            }
        }
    }
    void zhanBai(Role r)
    {
        int[] sortType = { 3, 4, 5 };//3 灵石 4 草药 5 兽丹
        int randIndx = Random.Range(0, sortType.Length);
        int type = sortType[randIndx];
        // The loss size comes from menpaiJs.getLueDuoValue for the beaten role, then one of three
        // resources is picked at random.
        int val = Singleton<GlobalUiMgr>.Instance.menpaiJs.getLueDuoValue(r);
        switch (type)
        {
            case 3:
                // The loss is capped at what is in stock, for example 500 against 300 spirit
                // stones takes 300 and leaves 0; spirit stones are deducted through RedMoney, the
                // other two directly.
                if (val > Singleton<GlobalDataMgr>.Instance.commonInt["lingShi"]) val = Singleton<GlobalDataMgr>.Instance.commonInt["lingShi"];
                Singleton<GlobalDataMgr>.Instance.RedMoney(val);
                if (val > 0)
                {
                    string addText = "灵石 -" + val;
                    Singleton<GlobalUiMgr>.Instance.showEvent(2, addText);
                }
                break;
            case 4:
                if (val > Singleton<GlobalDataMgr>.Instance.commonInt["caoYao"]) val = Singleton<GlobalDataMgr>.Instance.commonInt["caoYao"];
                Singleton<GlobalDataMgr>.Instance.commonInt["caoYao"] -= val;
                if (val > 0)
                {
                    string addText = "草药 -" + val;
                    Singleton<GlobalUiMgr>.Instance.showEvent(2, addText);
                }
                break;
            case 5:
                if (val > Singleton<GlobalDataMgr>.Instance.commonInt["caiLiao"]) val = Singleton<GlobalDataMgr>.Instance.commonInt["caiLiao"];
                Singleton<GlobalDataMgr>.Instance.commonInt["caiLiao"] -= val;
                if (val > 0)
                {
                    string addText = "兽丹 -" + val;
                    Singleton<GlobalUiMgr>.Instance.showEvent(2, addText);
                }
                break;
        }
    }
    //结盟gangsJieMeng
    void gangsJieMeng(int year)
    {
        // Goodwill offers come only in years ending the 50-year cycle at 23.
        if (year % 50 != 23) return;
        foreach (KeyValuePair<int, Gangs> v in Singleton<GlobalDataMgr>.Instance.gangs)
        {
            if (v.Value.id <= 1) continue;
            // Only rolls 90 to 99 pass, 10 of 99, and the first gang to pass gets +3, which
            // changeWaiJiao may scale up.
            if (Random.Range(1, 100) < 90) continue;
            int num = 3;
            v.Value.changeWaiJiao(num);
            string addText = "<" + v.Value.name + "> 希望与本门进一步改善关系，友好度提升 " + num;
            Singleton<GlobalUiMgr>.Instance.showEvent(4, addText);
            break;
        }
    }
    /// <summary>
    /// 分散事件,值随机影响两个地方,改变属性，增加亲密值，新增关系，解除关系
    /// </summary>
    /// <param name="year"></param>
    /// <param name="month"></param>
    public void eventYearMonth(int year, int month)
    {
        // eventIndex is a cursor kept between calls, so each month handles the next slice of
        // roleIndex rather than every role.
        int i = Singleton<GlobalDataMgr>.Instance.eventIndex;
        int j = Singleton<GlobalDataMgr>.Instance.roleIndex.Count;
        // A cursor past the end, for example after the role count shrank, restarts at the first
        // role.
        if (i >= j) i = 0;
        int k = 0;
        int count = 10;
        // The batch is at most 10 and at most a third of the role count, so with 12 roles it is 4.
        if (count > j / 3) count = j / 3;
        foreach (KeyValuePair<int, Role> v in Singleton<GlobalDataMgr>.Instance.roleIndex)
        {
            if (k < i)
            {
                k++;
            }
            else
            {
                // Roles are processed from k = i through k = i + count, which is count + 1 roles.
                // For example, with 30 roles, count 10 and i 25, roles 25 to 29 run, the cursor
                // becomes 30 and the next month resets it to 0.
                if (k - count > i)
                {
                    break;
                }
                Role r = v.Value;
                roleEvent(r);
                if (r.SuoShu == 1)
                {
                    ourRoleEvent(r);
                }
                k++;
            }
        }
        // k ends at the position after the last role processed, or at the end of roleIndex when
        // the slice ran off the end.
        Singleton<GlobalDataMgr>.Instance.eventIndex = k;

        // Months 1 and 10 onward trigger no yearly event; the others fire at most one group each,
        // and most of those also check the year.
        switch (month)
        {
            case 1:
                break;
            case 2:
                zhaoMu(year);
                break;
            case 3:
                tuXi(year);
                break;
            case 4:
                if (year % 20 == 7)
                {
                    gangsFeiBang();
                }
                break;
            case 5:
                gangsTaoZei();
                gangsZeng(year);
                break;
            case 6:
                shengYu();
                break;
            case 7://掠夺
                gangsEvent(year);
                break;
            case 8:
                gangsJieMeng(year);
                break;
            case 9:
                worldBeng(year);
                break;
        }
    }
    void shengYu()
    {
        // A birth is considered on only 20 of 100 rolls.
        if (Random.Range(0, 100) < 80) return;
        Role r1 = null;
        Role r2 = null;
        Gangs gangs = Singleton<GlobalDataMgr>.Instance.gangs[1];
        foreach (int rid in gangs.pupils)
        {
            Role r = Singleton<GlobalDataMgr>.Instance.roleIndex[rid];
            if (r.SuoShu != 1) continue;
            if (r.spouse <= 0) continue;
            Role r3 = Singleton<GlobalDataMgr>.Instance.getRole(r.spouse);
            if (r3 == null || r3.SuoShu != 1) continue;
            // Only r's own child count is checked against the limit of three, and r must have a
            // nonzero gender; the spouse must also be in our sect.
            if (r.children.Count >= 3 || r.gender == 0) continue;
            // The first eligible couple passes on 90 of 99 rolls and is used.
            if (Random.Range(1, 100) < 10) continue;
            r1 = r;
            r2 = r3;
            break;
        }
        if (r1 != null)
        {
            Role fener = new Role();
            fener.initData();
            fener.age = 1;
            fener.grade = 0;
            // Sects whose comeFrom equals the literal "迦蓝" add a flat 10 to each inherited stat.
            int bns = 0;
            if (gangs.comeFrom == "迦蓝")
            {
                bns = 10;
            }
            double bnsD = 0.15;
            // Each stat adds 15% of both parents' values to the one initData rolled, truncated and
            // capped at 100. For example, parents at 60 and 80 add (int)(9 + 12) = 21.
            fener.qili += (int)(r1.qili * bnsD + r2.qili * bnsD) + bns;
            if (fener.qili > 100) fener.qili = 100;
            fener.tiZhi += (int)(r1.tiZhi * bnsD + r2.tiZhi * bnsD) + bns;
            if (fener.tiZhi > 100) fener.tiZhi = 100;
            fener.xingYun += (int)(r1.xingYun * bnsD + r2.xingYun * bnsD) + bns;
            if (fener.xingYun > 100) fener.xingYun = 100;
            fener.wuXing += (int)(r1.wuXing * bnsD + r2.wuXing * bnsD) + bns;
            if (fener.wuXing > 100) fener.wuXing = 100;
            // The id must be assigned before it is stored as a child of either parent.
            Singleton<GlobalDataMgr>.Instance.setRoleId(fener);
            fener.father = r1.id;
            fener.mother = r2.id;
            r1.children.Add(fener.id);
            r2.children.Add(fener.id);
            // The child joins gang -1, so its SuoShu becomes -1; liZhi skips it and roleEvent
            // never gives it equipment, since both test for SuoShu below 0.
            Singleton<GlobalDataMgr>.Instance.gangs[-1].join(fener);
            string addText = "【" + r1.name + "】与【" + r2.name + "】生下了孩子【" + fener.name + "】";
            Singleton<GlobalUiMgr>.Instance.showEvent(3, addText);
        }
    }


    /// <summary>
    /// 招募事件
    /// </summary>
    public void zhaoMu(int year)
    {
        // Recruitment runs only in years ending the five-year cycle at 3.
        if (year % 5 != 3) return;
        foreach (KeyValuePair<int, Gangs> v in Singleton<GlobalDataMgr>.Instance.gangs)
        {
            if (v.Value.isDead) continue;
            // Dead gangs and gangs with 35 or more members are skipped; our sect is exempt from
            // the cap but then also fails the Key above 1 test, so it gains nobody here.
            if (v.Value.pupils.Count >= 35 && v.Key != 1) continue;
            if (v.Key > 1)
            {
                Role r = new Role();
                r.initData();
                Singleton<GlobalDataMgr>.Instance.setRoleId(r);
                v.Value.join(r);
            }
        }
    }
    /// <summary>
    /// 建立朋友/敌人/获取法宝
    /// </summary>
    public void roleEvent(Role r)
    {
        // Out of 1000 rolls, 20 give a friendship attempt; only when that fails is a second
        // 20-in-1000 roll made for a feud, and then a 30-in-1000 roll for equipment.
        if (Random.Range(0, 1000) < 20)
        {
            Role friend = null;
            if (r.teXing.Contains("孤僻")) return;
            if (r.friends.Count >= 3) return;
            foreach (KeyValuePair<int, Role> v in Singleton<GlobalDataMgr>.Instance.roleIndex)
            {
                Role rr = v.Value;
                if (r == rr) continue;
                if (rr.friends.Count >= 3) continue;
                if (rr.teXing.Contains("孤僻")) continue;
                // Existing friends, enemies, master-pupil pairs in either direction, and a spouse
                // are excluded.
                if (r.friends.Contains(rr.id) || r.enemies.Contains(rr.id) || r.pupils.Contains(rr.id) || rr.pupils.Contains(r.id)
                    || r.spouse == rr.id) continue;
                if (r.SuoShu == rr.SuoShu) continue;
                // Range(0, 100) > 10 skips most candidates; values 0 to 10 pass, 11 of 100, and
                // the first match in roleIndex order is taken.
                if (Random.Range(0, 100) > 10) continue;
                friend = rr;
                break;
            }
            if (friend == null) return;
            // The link is added on both sides, so both sides' three-friend limits apply.
            r.friends.Add(friend.id);
            friend.friends.Add(r.id);
            // Links between two outsiders are made silently; only those touching our sect are
            // shown.
            if (r.SuoShu == 1 || friend.SuoShu == 1)
            {
                string addText = "【" + r.name + "】与【" + friend.name + "】相谈甚欢，成为好友";
                Singleton<GlobalUiMgr>.Instance.showEvent(3, addText);
            }
        } else if (Random.Range(0, 1000) < 20)
        {
            // Same selection as friendship, using the enemies lists and letting a different trait
            // block it.
            Role friend = null;
            if (r.enemies.Count >= 3) return;
            if (r.teXing.Contains("圆滑")) return;
            foreach (KeyValuePair<int, Role> v in Singleton<GlobalDataMgr>.Instance.roleIndex)
            {
                Role rr = v.Value;
                if (r == rr) continue;
                if (rr.enemies.Count >= 3) continue;
                if (rr.teXing.Contains("圆滑")) continue;
                if (r.friends.Contains(rr.id) || r.enemies.Contains(rr.id) || r.pupils.Contains(rr.id) || rr.pupils.Contains(r.id)
                    || r.spouse == rr.id) continue;
                if (r.SuoShu == rr.SuoShu) continue;
                if (Random.Range(0, 100) > 10) continue;
                friend = rr;
                break;
            }
            if (friend == null) return;
            r.enemies.Add(friend.id);
            friend.enemies.Add(r.id);
            if (r.SuoShu == 1 || friend.SuoShu == 1)
            {
                string addText = "【" + r.name + "】与【" + friend.name + "】在历练中为战利起争执，结下梁子";
                Singleton<GlobalUiMgr>.Instance.showEvent(0, addText);
            }
        }
        else if (r.SuoShu >= 0 && Random.Range(0, 1000) < 30)
        {
            // Our members who already hold equipment keep it; anyone else who passes gets theirs
            // replaced.
            if (r.equip != null && r.SuoShu == 1) return;
            // The tier is grade / 6 in integer division, so grades 0 to 5 use tier 0 and 6 to 11
            // use tier 1; fabaoInfo must hold a tier for every grade reached.
            string[] equipArr = Singleton<GlobalDataMgr>.Instance.fabaoInfo[r.grade / 6];
            int randIndx = Random.Range(0, equipArr.Length);
            r.equip = equipArr[randIndx];
            if (r.SuoShu == 1)
            {
                string addText = "【" + r.name + "】 探索遗迹发现法宝 " + r.equip;
                Singleton<GlobalUiMgr>.Instance.showEvent(3, addText);
            }
        }


    }
    /// <summary>
    /// 本门弟子专用
    /// </summary>
    public void ourRoleEvent(Role r)
    {
        // The backlash chance per 1000 is 18 plus the role's getCommontValue for that trait key,
        // and it applies only above 1000 lingqi.
        int c1 = 18;
        c1 += r.getCommontValue("非酋");
        if (r.lingqi > 1000 && Random.Range(0, 1000) < c1)
        {
            r.lingqi = 0;
            string addText = "【" + r.name + "】 在闭关时受心魔反噬，灵气透支掏空";
            Singleton<GlobalUiMgr>.Instance.showEvent(2, addText);
        }
        else
        {
            c1 = 20;
            c1 += r.getCommontValue("欧皇血统");
            // Each following branch is tried only when the earlier ones fail, so at most one of
            // these events happens to a role per month.
            if (Random.Range(0, 1000) < c1)
            {
                string addText = "【" + r.name + "】 在闭关时突然顿悟,突破率提升";
                Singleton<GlobalUiMgr>.Instance.showEvent(3, addText);
                r.addTupo(10);
            }
            else if(r.enemies.Count>0 && r.maxAge-r.age<10 && Random.Range(0, 1000) < 30)
            {
                // An ambush needs an enemy, under 10 years left before maxAge, and a 30-in-1000
                // roll.
                foreach (int i in r.enemies)
                {
                    Role r1 = Singleton<GlobalDataMgr>.Instance.getRole(i);
                    if (r1 == null) continue;
                    // An enemy more than one grade below the role is skipped; the first one that
                    // qualifies triggers a single ambush, and r.zhanBai on Role applies its
                    // result.
                    if (r1.grade - r.grade < -1) continue;
                    string addText = "【" + r.name + "】受到仇人【" + r1.name + "】偷袭，拼命杀出包围";
                    Singleton<GlobalUiMgr>.Instance.showEvent(0, addText);
                    r.zhanBai();
                    break;
                }
            }
            else if(Random.Range(0, 1000) < 20 && r.spouse > 0)
            {
                Role s1 = Singleton<GlobalDataMgr>.Instance.getRole(r.spouse);
                if (s1 == null) return;
                // Lingqi at least doubles and grows by at least 1000, so 400 becomes 1400 and 3000
                // becomes 6000.
                int addValue = r.lingqi;
                if (addValue < 1000) addValue = 1000;
                r.lingqi += addValue;
                string addText = "【" + r.name + "】在双修后灵气大增";
                Singleton<GlobalUiMgr>.Instance.showEvent(3, addText);
            }
            else if (r.teXing.Contains("二五仔") && r.work !=9 && Random.Range(0, 1000) < 100)
            {
                // Every other non-master member is tried, each with a 20-in-100 chance to lose 5
                // Relate, so one event can hit several members.
                foreach(int i1 in Singleton<GlobalDataMgr>.Instance.gangs[1].pupils)
                {
                    Role rr = Singleton<GlobalDataMgr>.Instance.roleIndex[i1];
                    if (r.id == rr.id || r.work == 9) continue;
                    if (rr.work == 9) continue;
                    if (Random.Range(0, 100) < 80) continue;
                    int rate = 5;
                    string addText = "【" + rr.name + "】受到蛊惑，忠诚度降低" + rate;
                    Singleton<GlobalUiMgr>.Instance.showEvent(0, addText);
                    rr.Relate -= 5;
                }
            }
            else if (r.Relate >= 80 && Random.Range(0, 1000) < 50)
            {
                // Friends, pupils and children each gain 5 Relate; ids with no role from getRole
                // are skipped.
                int addValue = 5;
                bool isShow = false;
                foreach (int i in r.friends)
                {
                    Role ta = Singleton<GlobalDataMgr>.Instance.getRole(i);
                    if(ta!=null)
                    {
                        ta.Relate += addValue;
                        isShow = true;
                    }
                }
                foreach (int i1 in r.pupils)
                {
                    Role ta = Singleton<GlobalDataMgr>.Instance.getRole(i1);
                    if (ta != null)
                    {
                        ta.Relate += addValue;
                        isShow = true;
                    }
                }
                foreach (int i2 in r.children)
                {
                    Role ta = Singleton<GlobalDataMgr>.Instance.getRole(i2);
                    if (ta != null)
                    {
                        ta.Relate += addValue;
                        isShow = true;
                    }
                }
                // Nothing is shown when none of those linked roles could be found.
                if(isShow)
                {
                    string addText = "【" + r.name + "】到处宣传本门福利，使其好友，徒弟，子女忠诚提升" + addValue;
                    Singleton<GlobalUiMgr>.Instance.showEvent(3, addText);
                }
            }
        }
    }
}
