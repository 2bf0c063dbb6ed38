using System.Collections.Generic;

/// <summary>
/// The panels, the event log the player reads, and the time button.
/// Event types: 0 and 2 bad, 3 good, 4 world, 99 a fight link ("fight-1-N" a fight log, "fight-2-N" a raid on us).
/// </summary>
public class GlobalUiMgr : Singleton<GlobalUiMgr>
{
    public Menpai menpaiJs;
    public Pupils pupilsJs;
    public Rank rankJs;
    public Info infoJs;
    public Tip tipJs;
    public Battle battleJs;
    public Tuxi TuxiJs;
    public List<KeyValuePair<int, string>> eventLog = new List<KeyValuePair<int, string>>();

    public void showEvent(int type, string text)
    {
        eventLog.Add(new KeyValuePair<int, string>(type, text));
    }

    /// <summary>
    /// 0 暂停, 1 继续
    /// </summary>
    public void changeTimeStatus(int status)
    {
        GlobalDataMgr.Instance.stopTime = status == 0;
    }

    /// <summary>
    /// 打开战斗记录 (type 99 的事件)
    /// </summary>
    public void openEvent(int index)
    {
        if (eventLog[index].Key != 99) return;
        string[] link = eventLog[index].Value.Split('-');
        int n = int.Parse(link[2]);
        if (link[1] == "1")
        {
            battleJs.showLog(n);
        }
        else
        {
            TuxiJs.show(GlobalBattleMgr.Instance.tuxiHistoryLog[n]);
        }
    }
}
