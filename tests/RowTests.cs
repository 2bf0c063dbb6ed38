/*
 * Drives the rankings view and the pupil list through showRank and show, then reads the PupilItem
 * rows back to check how many there are, that they run from highest to lowest power, and what text
 * each column shows. The column test keeps one row and calls showMgr with a dictionary whose equip
 * entry picks the column kind, so every assertion depends on which role that row holds at the
 * time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>The rankings and PupilItem rows: their order, every column kind, and the more button.</summary>
public class RowTests
{
    [Fact]
    public void RankingsOrderPupilsAndSectsByPower()
    {
        New();
        Ui.rankJs.showRank(1);
        List<PupilItem> rows = Rows(Ui.rankJs);
        // Mode 1 lists the pupils of every sect whose id is 1 or above, so the row count must
        // equal their summed pupil counts.
        Assert.Equal(Data.gangs.Values.Where(g => g.id >= 1).Sum(g => g.pupils.Count), rows.Count);
        // Comparing the power column with a descending sort of itself proves the highest power
        // comes first.
        Assert.Equal(rows.Select(r => r.role.getZhanLi()).OrderByDescending(z => z), rows.Select(r => r.role.getZhanLi()));
        Assert.Equal(("1", rows[0].role.name), (Text(rows[0], "rank"), Text(rows[0], "name/Text")));

        Ui.rankJs.showRank(2);
        rows = Rows(Ui.rankJs);
        // Mode 2 lists the nine sects instead, and these rows carry a gangs but no role.
        Assert.Equal(9, rows.Count);
        Assert.All(rows, r => Assert.Null(r.role));
        Assert.Equal(rows.Select(r => r.gangs.zhanLi).OrderByDescending(z => z), rows.Select(r => r.gangs.zhanLi));
        // In the sect ranking the equip column shows relation: our own sect reads 本门, and sect 3
        // shows its starting -80.
        Assert.Equal("本门", Text(rows.First(r => r.gangs.id == 1), "equip"));
        Assert.Equal("-80", Text(rows.First(r => r.gangs.id == 3), "equip"));
    }

    [Fact]
    public void MoreOpensAPupilsInfo()
    {
        New();
        Ui.rankJs.showRank(1);
        PupilItem row = Rows(Ui.rankJs).First(r => r.role.id == 1);
        row.more();
        Assert.True(Ui.infoJs.gameObject.activeSelf);
        Assert.Equal(("萧长风", "境界: 金丹后期", "职位: 掌门"), (Text(Ui.infoJs, "name"), Text(Ui.infoJs, "jingjie"), Text(Ui.infoJs, "work")));
    }

    [Fact]
    public void RowsShowEveryColumnKind()
    {
        New();
        Ui.pupilsJs.show(101, null);
        PupilItem row = Rows(Ui.pupilsJs)[0]; // 萧长风: 金火, 70 75 60 55, 交际花, three skills, 青锋剑
        string Column(string type)
        {
            // Only equip changes between calls, so Text reads back whichever column the type
            // names.
            row.showMgr(new Dictionary<string, string> { { "renMing", "" }, { "zizhi", "战力" }, { "equip", type }, { "work", "8" } });
            return Text(row, "equip");
        }
        Assert.Equal("掌门", Column("职位"));
        Assert.Equal(row.role.getZhanLi().ToString(), Column("战力"));
        Assert.Equal("11600", Column("所需灵石"));
        // The four aptitudes in the row comment sum to 70+75+60+55 = 260.
        Assert.Equal("260", Column("总资质"));
        Assert.Equal("37%", Column("效率加成"));
        Assert.Equal("100.0%", Column("状态"));
        Assert.Equal("青霄宗", Column("门派"));
        Assert.Equal("14", Column("功法强度"));
        Assert.Equal("4", Column("特性强度"));
        Assert.Equal("青锋剑", Column("装备"));
        // While a sword is worn, the equipment name takes entry 2 of levelColor. The row below
        // falls back to white once it holds role 7.
        Assert.Equal(Data.levelColor[2], row.transform.Find("equip").GetComponent<UnityEngine.UI.Text>().color);
        Assert.False(row.transform.Find("renMing").gameObject.activeSelf);

        // Swapping the role without reloading the list makes the next showMgr call render a
        // different pupil in the same row.
        row.role = Data.roleIndex[7];
        Assert.Equal("无", Column("装备"));
        Assert.Equal(Color.white, row.transform.Find("equip").GetComponent<UnityEngine.UI.Text>().color);
        // A non-empty renMing entry switches to the linggen column, and the master's two roots 金火
        // read as 双灵根.
        row.showMgr(new Dictionary<string, string> { { "renMing", "灵根" }, { "zizhi", "" }, { "equip", "" } });
        Assert.Equal("双灵根", Text(row, "linggen"));
    }
}
