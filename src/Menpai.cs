/*
 * Drives a panel that shows another sect and lets the player act on it. show stores the sect, and
 * FixedUpdate rebuilds every label from it, so the text stays current while the panel is open.
 * zhengYu spends spirit stones to raise relations, while tuXi and lueDuo lower relations and run
 * battles whose win callbacks call gainZiYuan for loot. After a raid, backup may reinforce the
 * defending sect and miemen may mark it dead. The shared gangs field must be set by show before
 * any action runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using Newtonsoft.Json.Linq;
using System.Linq;
using Unity.Mathematics;

public class Menpai : BaseUI
{

    /// <summary>
    /// Sect currently on display, assigned only by show; updateView does nothing while it is null.
    /// </summary>
    Gangs gangs;

    private void Start()
    {
    }

    /// <summary>
    /// Refreshes the labels on every physics tick, so outside changes to the sect show up without
    /// another call to show.
    /// </summary>
    private void FixedUpdate()
    {
        updateView();
    }

    /// <summary>
    /// Declared with new, so it runs only when called through a Menpai reference; a call through a
    /// BaseUI reference runs BaseUI.show.
    /// </summary>
    public new void show(Gangs g)
    {
        gameObject.SetActive(true);
        gangs = g;
        updateView();
    }

    /// <summary>
    /// Needs child nodes named relate, name, count, zhanli, caozuo (with a need child) and one
    /// jingjie label per realm, or Find returns null and the update throws.
    /// </summary>
    private void updateView()
    {
        if (gangs == null) return;
        transform.Find("relate").GetComponent<Text>().text = "关系: " + gangs.waiJiao;
        transform.Find("name").GetComponent<Text>().text = gangs.name;
        transform.Find("count").GetComponent<Text>().text = "人数: " + gangs.pupils.Count;
        transform.Find("zhanli").GetComponent<Text>().text = "战力: " + gangs.getZhanLi(true).ToString();

        Transform czNode = transform.Find("caozuo");
        // Sect id 1 is treated as the player's own sect (tuXi fights for gangs[1]), so its
        // diplomacy buttons are hidden.
        if (gangs.id == 1)
        {
            czNode.gameObject.SetActive(false);
        }
        else
        {
            czNode.gameObject.SetActive(true);
        }
        czNode.Find("need").GetComponent<Text>().text = "需灵石"+ getWaiJiaoNeed();

        Dictionary<string, int> countJine = new Dictionary<string, int>();

        foreach (int id in gangs.pupils)
        {
            Role temp = GlobalDataMgr.Instance.getRole(id);
            // Pupil ids with no loaded role are skipped, so the realm counts can sum to less than
            // the head count shown above.
            if (temp == null)
                continue;

            // Groups each three grades into one realm index: grades 1 to 3 give 0, grade 4 gives
            // 1, and grade 21 gives 6, the last entry of jingjieArr.
            int jingjie = (temp.grade - 1) / 3;
            if (countJine.ContainsKey("jingjie" + jingjie))
            {
                countJine["jingjie" + jingjie] += 1;
            }
            else
            {
                countJine["jingjie" + jingjie] = 1;
            }
        }

        string[] jingjieArr = new string[] { "炼气期", "筑基期", "金丹期", "元婴期", "出窍期", "洞虚期", "大乘期" };

        // There must be a "jingjie (i)" child node for each entry of jingjieArr, or Find returns null.
        for (var i = 0; i < jingjieArr.Length; i++)
        {
            string rjStr = GlobalDataMgr.Instance.renderString(jingjieArr[i], i);
            if (countJine.ContainsKey("jingjie" + i))
            {
                transform.Find("jingjie (" + i + ")").GetComponent<Text>().text = rjStr + "：" + countJine["jingjie" + i];
            }
            else
            {
                transform.Find("jingjie (" + i + ")").GetComponent<Text>().text = rjStr + "：0";
            }
        }
    }

    /// <summary>
    /// Cost grows with the size of the relation value in either direction and steps up every 50
    /// game years. For example, at month 1200 the year is 101; with waiJiao -20 the cost is 5000 +
    /// 10000 + (101/50 = 2) * 5000 = 25000.
    /// </summary>
    public int getWaiJiaoNeed()
    {
        int month = GlobalDataMgr.Instance.commonInt["month"];
        int year = month / 12 + 1;
        return 5000 + math.abs(gangs.waiJiao) * 500 + year / 50 * 5000;
    }

    public void zhengYu()
    {
        // RedMoney is expected to deduct the cost and return false when funds fall short, and the
        // relation changes only on success.
        if (GlobalDataMgr.Instance.RedMoney(getWaiJiaoNeed()))
        {
            gangs.changeWaiJiao(10);
            string addText = "<" + gangs.name + "> 与我派关系小幅提升";
            GlobalUiMgr.Instance.showEvent(3, addText);
        }
        else
        {
            GlobalUiMgr.Instance.tipJs.showAlert("你并没有那么多灵石");
        }
    }

    /// <summary>
    /// Raids the displayed sect with up to five of the player's fighters. Any exception is only
    /// logged, so a failure partway through can leave relations already lowered.
    /// </summary>
    public void tuXi()
    {
        try
        {
            if (GlobalDataMgr.Instance.stopTime)
                GlobalUiMgr.Instance.changeTimeStatus(1);

            Gangs pGangs = GlobalDataMgr.Instance.gangs[1];
            List<Role> myRoles = pGangs.getZhanShi(5, 0.6f);



            if (myRoles.Count == 0)
            {
                GlobalUiMgr.Instance.tipJs.showAlert("弟子们都不在状态，不愿出战");
                return;
            }
            string addText = "<" + gangs.name + "> 与本门友好度大幅降低";
            GlobalUiMgr.Instance.showEvent(2, addText);
            // The relation penalty is applied before any fight, so it sticks even when the enemy
            // avoids battle.
            gangs.changeWaiJiao(-80);
            int myIndex = 0;
            int enemyIndex = 0;

            List<Dictionary<string, string>> FightResults = new List<Dictionary<string, string>>();
            // Both sides send their fighters one after another. The player's index moves on after
            // a loss, or after a win that leaves the fighter below half health. The enemy index
            // moves on after a defeat, after a loss that leaves the enemy below half health, or
            // when the enemy's status is below 0.4. The indexes change only inside the fight
            // callback, so fight must run the callback before it returns or the loop never ends.
            while (enemyIndex < gangs.pupils.Count)
            {
                if (myIndex >= myRoles.Count)
                {
                    break;
                }
                Role zhanshi = GlobalDataMgr.Instance.roleIndex[gangs.pupils[enemyIndex]];
                if (zhanshi.battleStatus < 0.4)
                {
                    enemyIndex++;
                    continue;
                }

                Dictionary<string, int> passData = new Dictionary<string, int>();
                passData["player"] = myRoles[myIndex].id;
                passData["enemy"] = zhanshi.id;
                passData["showDetail"] = 0;
                passData["type"] = 2;
                GlobalUiMgr.Instance.battleJs.fight(passData, (Dictionary<string, string> data) =>
                {
                    if (data["win"] == "1")
                    {
                        gainZiYuan(zhanshi);
                        float pchp = float.Parse(data["pchp"]);
                        float pmhp = float.Parse(data["pmhp"]);
                        if (pchp / pmhp < 0.5)
                        {
                            myIndex++;
                        }
                        enemyIndex++;
                    }
                    else
                    {
                        float echp = float.Parse(data["echp"]);
                        float emhp = float.Parse(data["emhp"]);
                        if (echp / emhp < 0.5)
                        {
                            enemyIndex++;
                        }
                        myIndex++;
                    }
                    FightResults.Add(data);
                });
            }
            // enemyIndex counts enemies beaten or skipped, and backup uses it to judge how badly
            // the sect was hit.
            backup(pGangs, gangs, enemyIndex);
            miemen(gangs);
            if (FightResults.Count == 0)
            {
                GlobalUiMgr.Instance.tipJs.showAlert("对方选择避战，未发生战斗");
                return;
            }
            GlobalUiMgr.Instance.TuxiJs.show(FightResults);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// After month 3600, marks a sect dead once its power falls below a third of the average zhanLi
    /// of living sects. For example, three living sects totalling 3000 give a limit of 1000 * 0.33
    /// = 330.
    /// </summary>
    void miemen(Gangs eGangs)
    {
        if (GlobalDataMgr.Instance.commonInt["month"] > 360 * 10)
        {
            int pupil_counts = 0;
            int totalZhanLi = 0;
            foreach (var item in GlobalDataMgr.Instance.gangs)
            {
                if (!item.Value.isDead)
                {
                    totalZhanLi += item.Value.zhanLi;
                    pupil_counts++;
                }
            }
            totalZhanLi = (int)((double)totalZhanLi / pupil_counts * 0.33);
            if (!eGangs.isDead && eGangs.getZhanLi(true) < totalZhanLi)
            {
                eGangs.isDead = true;
                GlobalUiMgr.Instance.tipJs.showAlert("【" + eGangs.name + "】人才凋敝，宗门破落，不再有新弟子加入");
            }
        }
    }

    /// <summary>
    /// Reinforces a heavily raided sect only when gameMode is 1. A raid counts when hurtCounts is
    /// more than 70% of the defender's pupils, so 10 pupils need at least 8. The first tier adds
    /// three roles at the raider's highest grade after month 2400. The second tier needs a later
    /// raid after month 3600 and adds two roles plus a preloaded boss. The else-if lets at most one
    /// tier fire per call.
    /// </summary>
    void backup(Gangs pGangs, Gangs eGangs, int hurtCounts)
    {
        if (PlayerPrefs.GetInt("gameMode") != 1) return;
        if (!gangs.backup200)
        {
            if (GlobalDataMgr.Instance.commonInt["month"] > 2400 && hurtCounts > eGangs.pupils.Count * 0.7)
            {
                int maxGrade = 0;
                Role r = new Role();
                foreach (int id in pGangs.pupils)
                {
                    r = GlobalDataMgr.Instance.roleIndex[id];
                    if (r.grade > maxGrade)
                        maxGrade = r.grade;
                }
                for (int i = 0; i < 3; i++)
                {
                    Role backupRole = new Role();
                    backupRole.initData();
                    backupRole.grade = maxGrade;
                    backupRole.setMaxAge();
                    backupRole.learnSkills();
                    GlobalDataMgr.Instance.setRoleId(backupRole);
                    eGangs.join(backupRole);
                }
                string addText = "【" + eGangs.name + "】从上界请下3名强力修士应对门派危机";
                GlobalUiMgr.Instance.showEvent(2, addText);
                gangs.backup200 = true;
            }
        } else if (!gangs.backup300)
        {
            if (GlobalDataMgr.Instance.commonInt["month"] > 360 * 10 && hurtCounts > eGangs.pupils.Count * 0.7)
            {
                int maxGrade = 0;
                Role r = new Role();
                foreach (int id in pGangs.pupils)
                {
                    r = GlobalDataMgr.Instance.roleIndex[id];
                    if (r.grade > maxGrade)
                        maxGrade = r.grade;
                }
                for (int i = 0; i < 2; i++)
                {
                    Role backupRole = new Role();
                    backupRole.initData();
                    backupRole.grade = maxGrade;
                    backupRole.setMaxAge();
                    backupRole.learnSkills();
                    GlobalDataMgr.Instance.setRoleId(backupRole);
                    eGangs.join(backupRole);
                }
                //获取boss
                Dictionary<string, int> mapBossGangName = new Dictionary<string, int>() {
                    {"幻岛",108},
                    {"无忧谷",102},
                    {"血煞殿",103},
                    {"幽冥府",107},
                    {"丹鼎阁",106},
                    {"器宗",104},
                    {"迦蓝",109},
                    {"五行门",105}
                };

                // The boss is picked by the sect's name from the table above; a name missing from
                // the table throws KeyNotFoundException, which tuXi's catch only logs.
                Role returnBoss = GlobalStoreMgr.Instance.preloadBoss[mapBossGangName[eGangs.name]];
                //上界神兵归来等级应高于本门
                int limit = maxGrade + 1;
                // The boss grade is one above the raider's best pupil and capped at 21, the top
                // grade covered by the realm labels.
                if (limit > 21)
                {
                    limit = 21;
                }
                returnBoss.grade = limit;
                returnBoss.setMaxAge();
                GlobalDataMgr.Instance.setRoleId(returnBoss);
                eGangs.join(returnBoss);
                string addText = "【天降神兵】\n 上界派下" + returnBoss.name + "带领的小队支援【" + eGangs.name + "】";
                GlobalUiMgr.Instance.showEvent(2, addText);
                gangs.backup300 = true;
            }
        }
    }

    /// <summary>
    /// Robs the first fighter returned by getZhanShi(1, 0.6f), then lets the player choose a pupil
    /// in the picker opened with mode 101. The chosen pupil must have at least 60% status.
    /// </summary>
    public void lueDuo()
    {
        if (GlobalDataMgr.Instance.stopTime)
            GlobalUiMgr.Instance.changeTimeStatus(1);
        List<Role> targets = gangs.getZhanShi(1, 0.6f);
        if (targets.Count < 1)
        {
            string addText = "对方太穷了，什么也拿不到";
            GlobalUiMgr.Instance.tipJs.showAlert(addText);
            return;
        }
        Role t = targets[0];

        GlobalUiMgr.Instance.pupilsJs.show(101, (Role role) =>
        {
            if (role.battleStatus < 0.6)
            {
                string addText = "【" + role.name + "】状态低于60%，不愿出战";
                GlobalUiMgr.Instance.tipJs.showAlert(addText);
            }
            else
            {
                // The relation drops by 5 before the fight, so it drops whether the raid is won or
                // lost.
                int addVal = -5;
                gangs.changeWaiJiao(addVal);
                string addText = "与<" + gangs.name + "> 关系降低 " + addVal;
                GlobalUiMgr.Instance.showEvent(0, addText);

                Dictionary<string, int> passData = new Dictionary<string, int>();
                passData["player"] = role.id;
                passData["enemy"] = t.id;
                // Unlike the raid loop, showDetail 1 asks the battle view to show this single
                // fight.
                passData["showDetail"] = 1;
                passData["type"] = 2;
                GlobalUiMgr.Instance.battleJs.fight(passData, (Dictionary<string, string> data) =>
                {
                    if (data["win"] == "1")
                    {
                        gainZiYuan(t);
                    }
                    else
                    {
                        addText = "【" + role.name + "】战败";
                        GlobalUiMgr.Instance.showEvent(0, addText);
                    }
                });
                GlobalUiMgr.Instance.pupilsJs.hide();
            }
        });
    }

    //掠夺资源获取
    public int getLueDuoValue(Role t)
    {
        // Evaluated left to right as ((grade/3)*grade)/3*1000 in integer arithmetic. For grade 7:
        // 7/3 = 2, 2*7 = 14, 14/3 = 4, giving 4000, plus (7%3)*200 = 200, plus 200, so 4400.
        int val = t.grade / 3 * t.grade / 3 * 1000 + (t.grade % 3) * 200 + 200;
        return val;
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so rand is 3 to 7. Each reward type
    /// is equally likely, and only the stone, herb and core cases use getLueDuoValue.
    /// </summary>
    void gainZiYuan(Role t)
    {
        int rand = Random.Range(3, 8);

        int val = getLueDuoValue(t);

        string addText;

        switch (rand)
        {
            case 3:
                addText = "掠夺到灵石 +" + val;
                GlobalDataMgr.Instance.commonInt["lingShi"] += val;
                GlobalUiMgr.Instance.showEvent(3, addText);
                break;
            case 4:
                addText = "掠夺到草药 +" + val;
                GlobalDataMgr.Instance.commonInt["caoYao"] += val;
                GlobalUiMgr.Instance.showEvent(3, addText);
                break;
            case 5:
                addText = "掠夺到兽丹 +" + val;
                GlobalDataMgr.Instance.commonInt["caiLiao"] += val;
                GlobalUiMgr.Instance.showEvent(3, addText);
                break;
            case 6:
                // Quality tier is grade/5 capped at 4, so grade 12 gives tier 2, and grade 20 or
                // above uses the last pill list.
                int pinjie6 = t.grade / 5;
                if (pinjie6 > 4) pinjie6 = 4;
                string[] pinjieList6 = GlobalDataMgr.Instance.danyaoPinJie[pinjie6];
                int randIndx6 = UnityEngine.Random.Range(0, pinjieList6.Length);
                string danyao6 = pinjieList6[randIndx6];
                string pinjieText6 = GlobalDataMgr.Instance.renderString(danyao6, pinjie6 + 1);
                GlobalStoreMgr.Instance.AddItem(danyao6, 1, 1);
                addText = "掠夺到丹药 " + pinjieText6;
                GlobalUiMgr.Instance.showEvent(3, addText);
                break;
            case 7:
                int pinjie = t.grade / 5;
                if (pinjie > 4) pinjie = 4;
                string[] pinjieList = GlobalDataMgr.Instance.fabaoInfo[pinjie];
                int randIndx = UnityEngine.Random.Range(0, pinjieList.Length);
                string fabao = pinjieList[randIndx];
                string pinjieText = GlobalDataMgr.Instance.renderString(fabao, pinjie + 1);
                GlobalStoreMgr.Instance.AddItem(fabao, 2, 1);
                addText = "掠夺到法宝 " + pinjieText;
                GlobalUiMgr.Instance.showEvent(3, addText);
                break;
            default:
                addText = "掠夺到灵石 +" + val;
                GlobalDataMgr.Instance.commonInt["lingShi"] += val;
                GlobalUiMgr.Instance.showEvent(0, addText);
                break;
        }
    }

    /// <summary>
    /// Reopens the rank view in sect mode (2) before hiding, so closing this panel goes back to the
    /// sect list.
    /// </summary>
    public void hide()
    {
        GlobalUiMgr.Instance.rankJs.showRank(2);
        this.gameObject.SetActive(false);
    }
}
