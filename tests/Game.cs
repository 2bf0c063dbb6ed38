using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game's state lives in singletons: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the engine does: a new game is the start's first frame (one month passes).
/// </summary>
static class Game
{
    static GameObject host;

    public static GlobalDataMgr Data => GlobalDataMgr.Instance;
    public static GlobalUiMgr Ui => GlobalUiMgr.Instance;

    public static void New(int seed = 1)
    {
        host?.SetActive(false);
        Random.InitState(seed);
        PlayerPrefs.SetInt("gameMode", 0);
        host = new GameObject("game");
        host.AddComponent<GameStart>();
        EngineLoop.Frame();
    }

    /// <summary>One frame at month m: year m / 12 + 1, month m % 12 + 1.</summary>
    public static void Month(int m)
    {
        Data.commonInt["month"] = m;
        EngineLoop.Frame();
    }

    /// <summary>Runs month m until an event holding text comes, and gives its index.</summary>
    public static int MonthUntil(int m, string text)
    {
        for (int i = 0; i < 300; i++)
        {
            int from = Ui.eventLog.Count;
            Month(m);
            int found = Ui.eventLog.FindIndex(from, e => e.Value.Contains(text));
            if (found >= 0) return found;
        }
        throw new Xunit.Sdk.XunitException("no event with " + text);
    }

    public static List<string> Events => Ui.eventLog.Select(e => e.Value).ToList();

    public static string Text(Component panel, string node) => panel.transform.Find(node).GetComponent<Text>().text;

    public static List<PupilItem> Rows(BaseUI list)
    {
        List<PupilItem> rows = new List<PupilItem>();
        for (int i = 0; i < list.transform.childCount; i++)
        {
            if (list.transform.GetChild(i).gameObject.activeSelf) rows.Add(list.transform.GetChild(i).GetComponent<PupilItem>());
        }
        return rows;
    }
}
