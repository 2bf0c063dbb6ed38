/*
 * Opens the Menpai panel by pressing more on a row of the sect ranking, then presses its buttons
 * and checks their effects on the shared Data tables, the tip box and the event log. Open must run
 * after New, because it rebuilds the ranking from the current sects on every call and returns
 * Ui.menpaiJs. Gift and raid are each checked once succeeding and once refused for lack of stones
 * or pupil status. Raids in game mode 1 gain reinforcements in later months, and plunder hands
 * over to the pupil list, where the chosen row starts the fight.
 */
using System.Linq;
using Xunit;
using static Game;

/// <summary>The sect panel (Menpai) opened from the sect ranking, and its buttons: gift, raid, plunder, close.</summary>
public class SectPanelTests
{
    /// <summary>
    /// Opens the panel for one sect id. The id must belong to a sect in the ranking, or First
    /// throws.
    /// </summary>
    static Menpai Open(int gangsId)
    {
        Ui.rankJs.showRank(2);
        Rows(Ui.rankJs).First(r => r.gangs.id == gangsId).more();
        return Ui.menpaiJs;
    }

    [Fact]
    public void PanelShowsTheSectAndHidesActionsForOurOwn()
    {
        New();
        Menpai panel = Open(3);
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(("关系: -80", "血煞殿", "人数: 12"), (Text(panel, "relate"), Text(panel, "name"), Text(panel, "count")));
        Assert.Equal("战力: " + Data.gangs[3].getZhanLi(), Text(panel, "zhanli"));
        Assert.Equal("需灵石" + panel.getWaiJiaoNeed(), Text(panel, "caozuo/need"));
        // The need text is built from getWaiJiaoNeed, which gives 45000 for sect 3 at the start.
        Assert.Equal(45000, panel.getWaiJiaoNeed());
        // Each of the seven jingjie labels ends in a count after a full-width colon, and their sum
        // must match the 12 shown in count.
        Assert.Equal(12, Enumerable.Range(0, 7).Sum(i => int.Parse(Text(panel, "jingjie (" + i + ")").Split('：')[1])));
        Assert.True(panel.transform.Find("caozuo").gameObject.activeSelf);

        // Changing relation directly and then stepping the engine loop shows that the panel
        // refreshes its relation text without being reopened.
        Data.gangs[3].waiJiao = -50;
        UnityEngine.EngineLoop.PhysicsStep();
        Assert.Equal("关系: -50", Text(panel, "relate"));

        // Reopening on our own sect reuses the same panel object, so the earlier reference sees
        // the caozuo actions hidden.
        Open(1);
        Assert.False(panel.transform.Find("caozuo").gameObject.activeSelf);
        panel.hide();
        Assert.False(panel.gameObject.activeSelf);
        // Hiding the panel leaves the nine sect rows of the ranking in place.
        Assert.Equal(9, Rows(Ui.rankJs).Count(r => r.gangs != null));
    }

    [Fact]
    public void GiftSpendsStonesOrIsRefusedWhenShort()
    {
        New();
        Menpai panel = Open(4);
        int stones = Data.commonInt["lingShi"];
        panel.zhengYu();
        // A gift to sect 4 costs 15000 stones.
        Assert.Equal(stones - 15000, Data.commonInt["lingShi"]);
        // +10, scaled by our style 无忧谷 (+0.5) and our master's 交际花 (+0.3)
        Assert.Equal(38, Data.gangs[4].waiJiao);
        Assert.Contains("<器宗> 与我派关系小幅提升", Events);

        Data.commonInt["lingShi"] = 100;
        // With only 100 stones, the gift changes neither stones nor relation and only shows a tip.
        panel.zhengYu();
        Assert.Equal(100, Data.commonInt["lingShi"]);
        Assert.Equal(38, Data.gangs[4].waiJiao);
        Assert.Equal("你并没有那么多灵石", Text(Ui.tipJs, "text"));
    }

    [Fact]
    public void RaidLowersRelationAndReportsOrIsRefused()
    {
        New();
        Menpai panel = Open(4);
        panel.tuXi();
        // A raid drops sect 4's relation to -60 and opens the raid report, which lists our
        // master's bouts.
        Assert.Equal(-60, Data.gangs[4].waiJiao);
        Assert.True(Ui.TuxiJs.gameObject.activeSelf);
        Assert.Contains("【萧长风】 vs", Text(Ui.TuxiJs, "list"));

        // Putting every one of our pupils at half status makes the next raid refuse, so the
        // relation stays at -60.
        foreach (int id in Data.gangs[1].pupils) Data.roleIndex[id].battleStatus = 0.5f;
        panel.tuXi();
        Assert.Equal(-60, Data.gangs[4].waiJiao);
        Assert.Equal("弟子们都不在状态，不愿出战", Text(Ui.tipJs, "text"));
    }

    [Fact]
    public void RaidBringsReinforcementsInModeOneAndWeakSectsCollapse()
    {
        New();
        UnityEngine.PlayerPrefs.SetInt("gameMode", 1);
        // This is the setup for the reinforcement checks: game mode 1, with all our pupils raised
        // to grade 21.
        foreach (int id in Data.gangs[1].pupils) Data.roleIndex[id].grade = 21;
        Menpai panel = Open(3);
        Data.commonInt["month"] = 2400;
        panel.tuXi();
        // At month 2400 the sect keeps its 12 members. Each raid from month 2401 adds three of
        // grade 21, giving 15 and then 18 at month 3601, where the last one added is 血魔老祖.
        Assert.Equal(12, Data.gangs[3].pupils.Count);
        Data.commonInt["month"] = 2401;
        panel.tuXi();
        Assert.Equal(15, Data.gangs[3].pupils.Count);
        Assert.Contains("【血煞殿】从上界请下3名强力修士应对门派危机", Events);
        Assert.Equal(21, Data.roleIndex[Data.gangs[3].pupils.Last()].grade);

        Data.commonInt["month"] = 3601;
        panel.tuXi();
        Role boss = Data.roleIndex[Data.gangs[3].pupils.Last()];
        Assert.Equal(18, Data.gangs[3].pupils.Count);
        Assert.Equal(("血魔老祖", 21, 3), (boss.name, boss.grade, boss.SuoShu));
        Assert.False(Data.gangs[3].isDead);

        UnityEngine.PlayerPrefs.SetInt("gameMode", 0);
        // Back in mode 0, every member of sect 9 except the first quits, so one raid leaves the
        // sect dead, with a tip that no new pupils will join.
        foreach (int id in Data.gangs[9].pupils.Skip(1).ToList()) Data.gangs[9].quit(Data.roleIndex[id]);
        Open(9).tuXi();
        Assert.True(Data.gangs[9].isDead);
        Assert.Equal("【迦蓝】人才凋敝，宗门破落，不再有新弟子加入", Text(Ui.tipJs, "text"));
    }

    [Fact]
    public void PlunderPicksAFitPupilAndShowsTheFight()
    {
        New();
        Menpai panel = Open(3);
        panel.lueDuo();
        Assert.True(Ui.pupilsJs.gameObject.activeSelf);
        // Plunder opens the pupil list with our sect's members in their stored order, and each
        // row's button is relabelled 选择.
        Assert.Equal(Data.gangs[1].pupils, Rows(Ui.pupilsJs).Select(r => r.role.id));
        Assert.Equal("选择", Text(Rows(Ui.pupilsJs)[0], "renMing/Text"));

        Data.roleIndex[2].battleStatus = 0.5f;
        Rows(Ui.pupilsJs)[1].operate();
        // Row 1 holds pupil 2, whose status is below 60%, so the fight is refused: relation stays
        // -80 and the list stays open.
        Assert.Equal("【陆远】状态低于60%，不愿出战", Text(Ui.tipJs, "text"));
        Assert.Equal(-80, Data.gangs[3].waiJiao);
        Assert.True(Ui.pupilsJs.gameObject.activeSelf);

        Rows(Ui.pupilsJs)[0].operate();
        // Choosing the master goes ahead: it costs 5 relation (-80 to -85), closes the list and
        // opens the battle log.
        Assert.Equal(-85, Data.gangs[3].waiJiao);
        Assert.False(Ui.pupilsJs.gameObject.activeSelf);
        Assert.True(Ui.battleJs.gameObject.activeSelf);
        Assert.StartsWith("【萧长风】 对", Text(Ui.battleJs, "log"));
    }
}
