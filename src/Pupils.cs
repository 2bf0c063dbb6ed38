using System;
using System.Collections.Generic;

/// <summary>
/// Our sect's pupils as PupilItem rows; playSelect is called with the role a row's 选择 picks.
/// </summary>
public class Pupils : BaseUI
{
    public Action<Role> playSelect;

    // 每种列表的列: type 101 掠夺出战
    static readonly Dictionary<int, Dictionary<string, string>> columns = new Dictionary<int, Dictionary<string, string>>
    {
        { 101, new Dictionary<string, string> { { "renMing", "操作" }, { "zizhi", "战力" }, { "equip", "状态" } } }
    };

    public void show(int type, Action<Role> select)
    {
        playSelect = select;
        show();
        int i = 0;
        foreach (int id in GlobalDataMgr.Instance.gangs[1].pupils)
        {
            PupilItem item = row(i++);
            item.role = GlobalDataMgr.Instance.getRole(id);
            item.gangs = null;
            item.pupils = this;
            item.showMgr(columns[type]);
        }
        hideRows(i);
    }

    /// <summary>
    /// 招收所需灵石
    /// </summary>
    public int getInviteValue(Role r)
    {
        return r.grade * 1000 + (r.qili + r.wuXing + r.tiZhi + r.xingYun) * 10;
    }
}
