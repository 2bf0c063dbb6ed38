/*
 * Holds one sect's state (member ids, master id, a relation score toward our sect and cached
 * strength) and manages membership, office holding and succession. Members are ranked by strength
 * in getZhanShi, which succession and EventHappen use to pick fighters and heirs. Offices other
 * than master live in the global commonInt table under "work" plus the office number. When a
 * master leaves, xieRen picks an heir and hands over through xinRen, with tempRelate carrying the
 * old master's Relate across that handover.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Gangs
{
    public int id;
    public string name;
    public string comeFrom;//门派风格
    public int master;//掌门id
    public int tempRelate;
    public int waiJiao;//外交关系?-100 ---100
    public bool isDead;
    public bool backup200;
    public bool backup300;
    public Gangs()
    {
        isDead = false;
        backup200 = false;
        backup300 = false;
    }
    /// <summary>
    /// pupils is not created by the constructor, so it must be assigned before join, quit,
    /// getZhanShi or getZhanLi is used.
    /// </summary>
    public List<int> pupils;
    public int zhanLi;
    /// <summary>
    /// value=50 -50/50
    /// 更改外交关系
    /// </summary>
    public void changeWaiJiao(int value)
    {
        // Only gains are scaled: by 1.5 if our sect's comeFrom is "无忧谷" and by a further 0.3 if
        // our master has the 交际花 trait.
        if (value > 0)
        {
            double danDao = 1;
            if (Singleton<GlobalDataMgr>.Instance.gangs[1].comeFrom == "无忧谷")
            {
                danDao += 0.5;
            }
            if (Singleton<GlobalDataMgr>.Instance.roleIndex[Singleton<GlobalDataMgr>.Instance.gangs[1].master].teXing.Contains("交际花"))
            {
                danDao += 0.3;
            }
            // Truncation applies, so +3 with both bonuses is 3 × 1.8 = 5.4, giving 5.
            value = (int)(value * danDao);
        }
        // The result stays within -100 to 100 whatever value is passed.
        waiJiao += value;
        if (waiJiao > 100) waiJiao = 100;
        if (waiJiao < -100) waiJiao = -100;
    }
    /// <summary>
    /// 获取掌门
    /// </summary>
    /// <returns></returns>
    public Role getMasterRole()
    {
        if (Singleton<GlobalDataMgr>.Instance.roleIndex.ContainsKey(master))
        {
            return Singleton<GlobalDataMgr>.Instance.roleIndex[master];
        }
        else
        {
            // With the master id missing from roleIndex, the strongest member is promoted
            // regardless of battleStatus, and the result is null for an empty sect.
            List<Role> tempArr = getZhanShi(2, 0);
            Role role = tempArr.Count > 0 ? tempArr[0] : null;
            // A zero tempRelate means a new master of another sect keeps only half its own Relate
            // in xinRen.
            tempRelate = 0;
            if (role != null)
            {
                // xieRen first clears any office the heir already holds, then xinRen makes it
                // master.
                xieRen(role);
                xinRen(role);
            }
            return role;
        }

    }
    /// 刷新和返回本门战斗力
    public int getZhanLi(bool reload = true)
    {
        // reload false returns the value cached by the last full recount; ids getRole cannot
        // resolve add nothing.
        if (reload)
        {
            int r = 0;
            foreach (int id in pupils)
            {
                Role role = Singleton<GlobalDataMgr>.Instance.getRole(id);
                if (role != null)
                {
                    r += role.getZhanLi();
                }
            }
            zhanLi = r;
        }
        return zhanLi;
    }
    /// <summary>
    /// 加入门派
    /// </summary>
    /// <param name="role"></param>
    public void join(Role role)
    {
        // work is reset to 0, so a joining role holds no office in its new sect.
        role.SuoShu = id;
        role.work = 0;
        pupils.Add(role.id);
        if (id == 1)
        {
            string addText = "【" + role.name + "】 成功加入本门";
            Singleton<GlobalUiMgr>.Instance.showEvent(3, addText);
        }
    }
    /// <summary>
    /// 离开门派
    /// </summary>
    /// <param name="role"></param>
    public void quit(Role role)
    {
        role.SuoShu = 0;
        pupils.Remove(role.id);
        // If the leaver was master, xieRen passes the post to a successor; if it held another
        // office, that slot is cleared.
        xieRen(role);
    }
    /// <summary>
    /// 任命管理人员，work 为 9 时任命为掌门
    /// </summary>
    public void renMing(Role role, int work)
    {
        // Other offices are stored under commonInt "work" plus the number, so work 3 goes to key
        // work3; work 0 or below only sets role.work.
        if (work == 9)
        {
            master = role.id;
        }
        else if (work > 0) Singleton<GlobalDataMgr>.Instance.commonInt["work" + work] = role.id;
        role.work = work;
    }

    //获取战士
    public List<Role> getZhanShi(int range, float minStatus = 0)
    {
        var dict = new Dictionary<int, Role> { };
        foreach (int id in pupils)
        {
            Role role = Singleton<GlobalDataMgr>.Instance.roleIndex[id];
            dict.Add(id, role);
        }
        List<Role> result = new List<Role>();
        // Ranking is by Role.getZhanLi, highest first; ids in pupils must be unique, because
        // Dictionary.Add throws on a repeated key.
        var items = from pair in dict orderby pair.Value.getZhanLi() descending select pair;
        Dictionary<int, Role> d = items.ToDictionary(p => p.Key, o => o.Value);
        int i = 0;
        foreach (KeyValuePair<int, Role> v in d)
        {
            if (i >= range)
            {
                break;
            }
            // Roles below minStatus are passed over without using a slot, so range counts only
            // roles returned.
            if (v.Value.battleStatus < minStatus) continue;
            result.Add(v.Value);
            i++;
        }
        return result;
    }
    /// <summary>
    /// 卸任
    /// </summary>
    /// <param name="r"></param>
    public void xieRen(Role r)
    {
        if (r.work == 9)
        {
            // In our own sect the successor is the work8 holder if that slot is set. Otherwise it is
            // the strongest of the top three who is not the current master.
            int work8Id = Singleton<GlobalDataMgr>.Instance.commonInt["work8"];
            Role role = null;
            if (id == 1 && work8Id > 0)
            {
                role = Singleton<GlobalDataMgr>.Instance.roleIndex[work8Id];
            }
            else
            {
                List<Role> fuList = getZhanShi(3, 0);
                foreach (Role v in fuList)
                {
                    if (master != v.id)
                    {
                        role = v;
                        break;
                    }
                }
            }
            // Saved before the handover so that xinRen in another sect can blend it in: old Relate
            // 40 and heir Relate 20 give 50.
            tempRelate = r.Relate;
            if (role != null)
            {
                // Clearing the heir's current office first frees its work slot, for example work8,
                // before it becomes master.
                xieRen(role);
                xinRen(role);
                r.work = 0;
            }
            else
            {
                // With no successor, master 0 marks the sect as leaderless and r leaves the post.
                master = 0;
                r.work = 0;
            }
        }
        else if (r.work > 0)
        {
            Singleton<GlobalDataMgr>.Instance.commonInt["work" + r.work] = 0;
            r.work = 0;
            return;
        }
    }
    /// <summary>
    /// 新掌门上任
    /// </summary>
    /// <param name="r"></param>
    public void xinRen(Role r)
    {
        // A role outside this sect is not installed.
        if (r.SuoShu != id) return;
        r.work = 9;
        master = r.id;
        if (id == 1)//本门
        {
            r.Relate += 100;
        }
        else//其他门派
        {
            // Other sects' new masters get the saved tempRelate plus half their own Relate, while
            // ours gain a flat 100.
            r.Relate = tempRelate + r.Relate / 2;
        }
        string addText = "<" + name + "> 新任掌门 【" + r.name + "】上任";
        Singleton<GlobalUiMgr>.Instance.showEvent(4, addText);
    }
}
