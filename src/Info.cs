/*
 * Fills the info panel's named Text nodes with a role's profile, after the base show makes the
 * panel active.
 */
using UnityEngine.UI;

/// <summary>
/// A role's info panel.
/// </summary>
public class Info : BaseUI
{
    public void show(Role r)
    {
        show();
        setText("name", r.name);
        setText("jingjie", "境界: " + r.getJingJie(-1));
        setText("age", "年龄: " + r.age + "/" + r.maxAge);
        // This throws when the role's SuoShu has no entry in gangs.
        setText("menpai", "门派: " + GlobalDataMgr.Instance.gangs[r.SuoShu].name);
        setText("work", "职位: " + r.getWork());
        setText("zhanli", "战力: " + r.getZhanLi());
        setText("zizhi", "气力 " + r.qili + " 悟性 " + r.wuXing + " 体质 " + r.tiZhi + " 幸运 " + r.xingYun + " 灵根 " + string.Join("", r.lingGen));
        setText("texing", "特性: " + string.Join(" ", r.teXing));
        setText("skills", "功法: " + string.Join(" ", r.skills));
        setText("equip", "法宝: " + (r.equip ?? "无"));
    }

    void setText(string node, string text)
    {
        // Find gives null for a missing node, so every name used here must exist in the panel's
        // view.
        transform.Find(node).GetComponent<Text>().text = text;
    }
}
