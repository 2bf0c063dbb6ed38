// The example host: plays Unity's part for the game on a console. It adds the start to a GameObject,
// runs the stand-in engine's frames (the first at the first command other than seed and mode), and
// reads the player's clicks and its own settings as typed commands, one a line:
//   wait N | time 0|1 | mode N | seed N | rank 1|2 | row K more|operate
//   zhengYu | tuXi | lueDuo | hide | event K | close NAME
// After each it prints the new event-log lines, numbered, and the texts of the active panels.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

Console.OutputEncoding = System.Text.Encoding.UTF8;
GameObject game = new GameObject("game");
game.AddComponent<GameStart>();
GlobalUiMgr ui = GlobalUiMgr.Instance;
Dictionary<string, BaseUI> panels = null;
int shown = 0;

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] cmd = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (cmd.Length == 0 || cmd[0].StartsWith("#")) continue;
    Console.WriteLine("> " + line);
    try
    {
        Run(cmd);
    }
    catch (Exception e)
    {
        Console.WriteLine("! " + e.GetType().Name + ": " + e.Message);
    }
    Print();
}

void Run(string[] cmd)
{
    // The first frame starts the game (and lets its first month pass), so seed and mode can come before it.
    bool start = panels == null && cmd[0] != "seed" && cmd[0] != "mode";
    if (start)
    {
        EngineLoop.Frame();
        panels = new Dictionary<string, BaseUI>
        {
            { "menpai", ui.menpaiJs }, { "pupils", ui.pupilsJs }, { "rank", ui.rankJs }, { "info", ui.infoJs },
            { "tip", ui.tipJs }, { "battle", ui.battleJs }, { "tuxi", ui.TuxiJs }
        };
    }
    switch (cmd[0])
    {
        case "wait":
            for (int i = start ? 1 : 0; i < int.Parse(cmd[1]); i++) EngineLoop.Frame();
            return;
        case "time": ui.changeTimeStatus(int.Parse(cmd[1])); break;
        case "mode": PlayerPrefs.SetInt("gameMode", int.Parse(cmd[1])); break;
        case "seed": UnityEngine.Random.InitState(int.Parse(cmd[1])); break;
        case "rank": ui.rankJs.showRank(int.Parse(cmd[1])); break;
        case "row":
            BaseUI list = ui.pupilsJs.gameObject.activeSelf ? ui.pupilsJs : ui.rankJs;
            PupilItem item = Rows(list)[int.Parse(cmd[1]) - 1];
            if (cmd[2] == "more") item.more(); else item.operate();
            break;
        case "zhengYu": ui.menpaiJs.zhengYu(); break;
        case "tuXi": ui.menpaiJs.tuXi(); break;
        case "lueDuo": ui.menpaiJs.lueDuo(); break;
        case "hide": ui.menpaiJs.hide(); break;
        case "event": ui.openEvent(int.Parse(cmd[1]) - 1); break;
        case "close": panels[cmd[1]].hide(); break;
        default: Console.WriteLine("? unknown command"); return;
    }
    EngineLoop.PhysicsStep();
}

List<PupilItem> Rows(BaseUI list)
{
    List<PupilItem> rows = new List<PupilItem>();
    for (int i = 0; i < list.transform.childCount; i++)
    {
        PupilItem row = list.transform.GetChild(i).GetComponent<PupilItem>();
        if (row.gameObject.activeSelf) rows.Add(row);
    }
    return rows;
}

void Print()
{
    if (panels == null) return;
    int month = GlobalDataMgr.Instance.commonInt["month"];
    for (; shown < ui.eventLog.Count; shown++)
    {
        Console.WriteLine("  " + (shown + 1) + ". [" + ui.eventLog[shown].Key + "] " + ui.eventLog[shown].Value);
    }
    foreach (KeyValuePair<string, BaseUI> panel in panels.Where(p => p.Value.gameObject.activeSelf))
    {
        Console.WriteLine("  [" + panel.Key + "]");
        for (int i = 0; i < panel.Value.transform.childCount; i++)
        {
            Transform node = panel.Value.transform.GetChild(i);
            if (!node.gameObject.activeSelf) continue;
            List<string> texts = Texts(node);
            if (texts.Count == 0) continue;
            string prefix = node.GetComponent<PupilItem>() != null ? "row " + (i + 1) + ": " : "";
            Console.WriteLine("    " + prefix + string.Join(" | ", texts).Replace("\n", "\n    "));
        }
    }
    Console.WriteLine("  (month " + month + ", year " + (month / 12 + 1) + ", 灵石 " + GlobalDataMgr.Instance.commonInt["lingShi"]
        + (GlobalDataMgr.Instance.stopTime ? ", paused)" : ")"));
}

List<string> Texts(Transform node)
{
    List<string> texts = new List<string>();
    string text = node.GetComponent<Text>()?.text;
    if (!string.IsNullOrEmpty(text)) texts.Add(text);
    for (int i = 0; i < node.childCount; i++)
    {
        if (node.GetChild(i).gameObject.activeSelf) texts.AddRange(Texts(node.GetChild(i)));
    }
    return texts;
}
