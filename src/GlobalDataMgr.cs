/*
 * Keeps the world loaded from one JSON object: init replaces every table and counter and resets
 * eventIndex and stopTime, so it must run before getRole, setRoleId, RedMoney or renderString,
 * which read what it set. Roles are found by id in roleIndex, and commonInt holds the named
 * counters, such as lingShi, that RedMoney spends.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The world: sects, roles, our sect's counters (commonInt) and the game data read on a new game.
/// </summary>
public class GlobalDataMgr : Singleton<GlobalDataMgr>
{
    public JObject data;
    public Dictionary<int, Gangs> gangs;
    public Dictionary<int, Role> roleIndex;
    public Dictionary<string, int> commonInt;
    public int eventIndex;
    public bool stopTime;
    public Color[] levelColor;
    public Dictionary<int, string[]> fabaoInfo;
    public Dictionary<int, string[]> danyaoPinJie;

    public void init(JObject d)
    {
        data = d;
        gangs = new Dictionary<int, Gangs>();
        roleIndex = new Dictionary<int, Role>();
        // ToObject builds a new dictionary, so later changes to the counters do not write back
        // into data.
        commonInt = d["commonInt"].ToObject<Dictionary<string, int>>();
        eventIndex = 0;
        stopTime = false;
        // Each entry must hold at least three numbers, read as r, g and b; alpha stays at the
        // constructor's 1.
        levelColor = d["levelColor"].Select(c => new Color((float)c[0], (float)c[1], (float)c[2])).ToArray();
        fabaoInfo = d["fabao"].ToObject<Dictionary<int, string[]>>();
        danyaoPinJie = d["danyao"].ToObject<Dictionary<int, string[]>>();
    }

    public Role getRole(int id)
    {
        // An unknown id gives null rather than throwing, so callers must check.
        return roleIndex.TryGetValue(id, out Role role) ? role : null;
    }

    /// <summary>
    /// 分配新id并登记
    /// </summary>
    public void setRoleId(Role r)
    {
        // The new id is one past the largest key: with keys {1, 2, 5} it is 6, and an empty index
        // starts at 1.
        r.id = roleIndex.Count == 0 ? 1 : roleIndex.Keys.Max() + 1;
        roleIndex[r.id] = r;
    }

    /// <summary>
    /// 扣除灵石，不足时不扣并返回 false
    /// </summary>
    public bool RedMoney(int n)
    {
        // Nothing is taken on a shortfall; n = 0 always succeeds and leaves the count unchanged.
        if (commonInt["lingShi"] < n) return false;
        commonInt["lingShi"] -= n;
        return true;
    }

    public string renderString(string text, int level)
    {
        Color c = levelColor[level];
        // Each channel goes from 0..1 to 0..255, is truncated and written as two upper-case hex
        // digits: (1, 0.5, 0) gives "FF7F00". level must be an index into levelColor.
        string hex = ((int)(c.r * 255)).ToString("X2") + ((int)(c.g * 255)).ToString("X2") + ((int)(c.b * 255)).ToString("X2");
        return "<color=#" + hex + ">" + text + "</color>";
    }
}
