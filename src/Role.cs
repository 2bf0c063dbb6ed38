/*
 * A cultivator's stats, relations and derived values. initData, learnSkills, getZhanLi, getWork,
 * getXiaoLv and getCommontValue read GlobalDataMgr.data or GlobalStoreMgr's preload tables, so
 * both inits must run first. A skill, trait or equip name that is missing from those tables makes
 * the lookup throw.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// A cultivator. SuoShu is the sect id (0 a wanderer, -1 a newborn), work the post (9 掌门),
/// Relate the loyalty to our sect, battleStatus the fitness to fight (1 = full).
/// </summary>
public class Role
{
    public int id;
    public string name;
    public int gender;
    public int age;
    public int maxAge;
    public int grade;
    public int lingqi;
    public int qili;
    public int wuXing;
    public int tiZhi;
    public int xingYun;
    public List<string> lingGen = new List<string>();
    public List<string> teXing = new List<string>();
    public List<string> skills = new List<string>();
    public string equip;
    public float battleStatus = 1f;
    public int SuoShu;
    public int work;
    public int Relate;
    public int spouse;
    public int father;
    public int mother;
    public List<int> children = new List<int>();
    public List<int> friends = new List<int>();
    public List<int> enemies = new List<int>();
    public List<int> pupils = new List<int>();
    public int tupo;

    static readonly string[] jingjieArr = { "炼气", "筑基", "金丹", "元婴", "出窍", "洞虚", "大乘" };
    static readonly string[] stageArr = { "初期", "中期", "后期" };

    /// <summary>
    /// 随机生成新人物
    /// </summary>
    public void initData()
    {
        JObject data = GlobalDataMgr.Instance.data;
        JArray surnames = (JArray)data["surnames"];
        JArray names = (JArray)data["names"];
        // Range leaves out its max, so any index of each list can be drawn.
        name = (string)surnames[Random.Range(0, surnames.Count)] + (string)names[Random.Range(0, names.Count)];
        gender = Random.Range(0, 2);
        // Age falls in 14..29, and each of the four stats below in 10..80.
        age = Random.Range(14, 30);
        grade = 1;
        qili = Random.Range(10, 81);
        wuXing = Random.Range(10, 81);
        tiZhi = Random.Range(10, 81);
        xingYun = Random.Range(10, 81);
        // The list is shuffled by random keys, then 1 to 5 elements are kept, or fewer when the
        // list is shorter.
        lingGen = data["lingGen"].ToObject<List<string>>().OrderBy(g => Random.Range(0, 100)).Take(Random.Range(1, 6)).ToList();
        // Gives 0 to 2 traits, drawn from the preloaded feature names.
        teXing = GlobalStoreMgr.Instance.preloadFeature.Keys.OrderBy(t => Random.Range(0, 100)).Take(Random.Range(0, 3)).ToList();
        battleStatus = 1f;
        // Must come after grade is set: grade 1 gives maxAge 100.
        setMaxAge();
    }

    public void setMaxAge()
    {
        maxAge = 80 + grade * 20;
    }

    /// <summary>
    /// 学习与境界相称的功法
    /// </summary>
    public void learnSkills()
    {
        foreach (Item skill in GlobalStoreMgr.Instance.preloadSkill.Values)
        {
            // The rarity cap rises every 4 grades: grades 1..3 allow rarity 1, and grades 4..7
            // allow rarity 2. Each eligible skill is learned on a 50% roll.
            if (skill.ItemRarity <= grade / 4 + 1 && Random.Range(0, 100) < 50)
            {
                skills.Add(skill.name);
            }
        }
    }

    /// <summary>
    /// 境界，g 为 -1 时取自身
    /// </summary>
    public string getJingJie(int g)
    {
        if (g == -1) g = grade;
        if (g <= 0) return "凡人";
        // Three stages per realm: grade 5 gives index (4 / 3) = 1 and stage 4 % 3 = 1, so 筑基中期.
        // Only grades up to 21 fall inside the realm table.
        return jingjieArr[(g - 1) / 3] + stageArr[(g - 1) % 3];
    }

    public int getZhanLi()
    {
        // For example, grade 2 with stats summing to 200, one rarity-2 skill and a rarity-3 equip
        // gives 200 + 200 + 100 + 300 = 800.
        int val = grade * 100 + qili + wuXing + tiZhi + xingYun;
        foreach (string skill in skills)
        {
            val += GlobalStoreMgr.Instance.preloadSkill[skill].ItemRarity * 50;
        }
        if (equip != null)
        {
            val += GlobalStoreMgr.Instance.preloadDic[equip].ItemRarity * 100;
        }
        return val;
    }

    public string getWork()
    {
        // work indexes the data's "works" array.
        return (string)GlobalDataMgr.Instance.data["works"][work]["name"];
    }

    /// <summary>
    /// 在该职位上的效率加成(%)，取决于职位所用的资质
    /// </summary>
    public int getXiaoLv(int work)
    {
        // The bonus is half the stat named by the post's attr, with integer division: wuXing 75
        // gives 37. Any other attr gives 0.
        switch ((string)GlobalDataMgr.Instance.data["works"][work]["attr"])
        {
            case "qili":
                return qili / 2;
            case "wuXing":
                return wuXing / 2;
            case "tiZhi":
                return tiZhi / 2;
            case "xingYun":
                return xingYun / 2;
            default:
                return 0;
        }
    }

    /// <summary>
    /// 拥有该特性时返回其数值，否则 0
    /// </summary>
    public int getCommontValue(string t)
    {
        // A trait that is defined but not held counts as 0.
        return teXing.Contains(t) ? GlobalStoreMgr.Instance.preloadFeature[t].value : 0;
    }

    public void addTupo(int value)
    {
        tupo += value;
    }

    /// <summary>
    /// 战败，状态下降
    /// </summary>
    public void zhanBai()
    {
        // Each loss halves the status, 1 to 0.5 to 0.25; Battle starts hp at maxHp times this.
        battleStatus *= 0.5f;
    }
}
