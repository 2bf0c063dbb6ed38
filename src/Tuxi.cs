/*
 * Lists a raid's saved fight results in the panel's list node, one line per result. It reads the
 * keys that Battle.fight's callback gives.
 */
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 突袭战报: a line per fight, our pupil first.
/// </summary>
public class Tuxi : BaseUI
{
    public void show(List<Dictionary<string, string>> results)
    {
        show();
        List<string> lines = new List<string>();
        foreach (Dictionary<string, string> data in results)
        {
            // Any win value other than "1" is shown as a loss.
            lines.Add("【" + data["pname"] + "】 vs 【" + data["ename"] + "】 " + (data["win"] == "1" ? "胜" : "败")
                + " 气血 " + data["pchp"] + "/" + data["pmhp"] + " : " + data["echp"] + "/" + data["emhp"]);
        }
        transform.Find("list").GetComponent<Text>().text = string.Join("\n", lines);
    }
}
