using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

/// <summary>
/// What the data defines by name (treasures and pills, skills, traits, bosses), and the sect's store.
/// </summary>
public class GlobalStoreMgr : Singleton<GlobalStoreMgr>
{
    public Dictionary<string, Item> preloadDic;
    public Dictionary<string, Item> preloadSkill;
    public Dictionary<string, Item> preloadFeature;
    public Dictionary<int, Role> preloadBoss;
    // 仓库: type 1 丹药, 2 法宝; name -> count
    public Dictionary<int, Dictionary<string, int>> store;

    public void init(JObject data)
    {
        preloadDic = new Dictionary<string, Item>();
        foreach (string kind in new[] { "danyao", "fabao" })
        {
            // Tier t (0..4) draws in colour t + 1, as renderString does for loot.
            foreach (KeyValuePair<string, JToken> tier in (JObject)data[kind])
            {
                foreach (string name in tier.Value.ToObject<string[]>())
                {
                    preloadDic[name] = new Item { name = name, ItemRarity = int.Parse(tier.Key) + 1 };
                }
            }
        }
        preloadSkill = data["skills"].ToObject<List<Item>>().ToDictionary(i => i.name);
        preloadFeature = data["features"].ToObject<List<Item>>().ToDictionary(i => i.name);
        preloadBoss = data["bosses"].ToObject<List<Role>>().ToDictionary(r => r.id);
        store = new Dictionary<int, Dictionary<string, int>> { { 1, new Dictionary<string, int>() }, { 2, new Dictionary<string, int>() } };
    }

    public void AddItem(string name, int type, int count)
    {
        store[type][name] = store[type].GetValueOrDefault(name) + count;
    }
}
