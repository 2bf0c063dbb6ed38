/*
 * Each test starts a fresh game with New(), seed 1, and checks exact numbers. These numbers depend
 * on that seed and on the game data, so changing either means updating them.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Game;

/// <summary>Sect membership, posts and relations (Gangs), and the fight (Battle).</summary>
public class ModelTests
{
    [Fact]
    public void RelationGainsAreScaledLossesPlainAndClamped()
    {
        New();
        Gangs g = Data.gangs[5];
        g.changeWaiJiao(10);
        Assert.Equal(18, g.waiJiao); // 无忧谷 +0.5, 交际花 +0.3
        // The expected values trace as follows. Gains are scaled: 10 adds 15 once role 1's traits
        // are cleared (33 - 18), and 10 once comeFrom changes. Losses subtract plainly, 43 - 30 =
        // 13, and the result is held to -100..100.
        Data.roleIndex[1].teXing.Clear();
        g.changeWaiJiao(10);
        Assert.Equal(33, g.waiJiao);
        Data.gangs[1].comeFrom = "器宗";
        g.changeWaiJiao(10);
        Assert.Equal(43, g.waiJiao);
        g.changeWaiJiao(-30);
        Assert.Equal(13, g.waiJiao);
        g.changeWaiJiao(200);
        Assert.Equal(100, g.waiJiao);
        g.changeWaiJiao(-300);
        Assert.Equal(-100, g.waiJiao);
    }

    [Fact]
    public void JoinAndQuitKeepTheRoster()
    {
        New();
        // Uses the first pupil of sect 4, who must end up as a wanderer with SuoShu 0 before
        // joining us.
        Role r = Data.roleIndex[Data.gangs[4].pupils[0]];
        Data.gangs[4].quit(r);
        Assert.DoesNotContain(r.id, Data.gangs[4].pupils);
        Assert.Equal(0, r.SuoShu);
        Data.gangs[1].join(r);
        Assert.Equal(r.id, Data.gangs[1].pupils.Last());
        Assert.Equal((1, 0), (r.SuoShu, r.work));
        Assert.Equal("【" + r.name + "】 成功加入本门", Events.Last());
    }

    [Fact]
    public void SuccessorIsTheDeputyElseTheStrongestElseNone()
    {
        New();
        Gangs ours = Data.gangs[1];
        // The master leaves our sect. The deputy, role 2, is expected to take over, the work8
        // counter to clear, and Relate to reach 160.
        ours.quit(Data.roleIndex[1]);
        Assert.Equal((2, 9, 0), (ours.master, Data.roleIndex[2].work, Data.commonInt["work8"]));
        Assert.Equal(160, Data.roleIndex[2].Relate);
        Assert.Equal("<青霄宗> 新任掌门 【陆远】上任", Events.Last());

        Gangs g = Data.gangs[3];
        Role old = Data.roleIndex[g.master];
        old.Relate = 40;
        // The test expects the second fighter returned by getZhanShi(2) to succeed once sect 3's
        // master quits, raising its Relate from 30 to 55.
        Role next = g.getZhanShi(2)[1];
        next.Relate = 30;
        // Appointing role 3 as our work 8 sets our counter to 3, and sect 3's succession leaves it
        // unchanged.
        ours.renMing(Data.roleIndex[3], 8);
        g.quit(old);
        Assert.Equal((next.id, 9, 55), (g.master, next.work, next.Relate));
        Assert.Equal((8, 3), (Data.roleIndex[3].work, Data.commonInt["work8"]));

        // ToList copies the ids first, because quit changes pupils during the loop.
        foreach (int id in g.pupils.Where(id => id != g.master).ToList()) g.quit(Data.roleIndex[id]);
        g.quit(next);
        // A sect left with no pupils has master 0, and the first role to join becomes its master.
        Assert.Equal(0, g.master);
        Role recruit = Data.roleIndex[Data.gangs[4].pupils[0]];
        Data.gangs[4].quit(recruit);
        g.join(recruit);
        Assert.Same(recruit, g.getMasterRole());
        Assert.Equal((recruit.id, 9), (g.master, recruit.work));
    }

    [Fact]
    public void FightersComeByPowerWithinRangeAndStatus()
    {
        New();
        List<Role> all = Data.gangs[3].pupils.Select(id => Data.roleIndex[id]).OrderByDescending(r => r.getZhanLi()).ToList();
        // getZhanShi(n) returns the n strongest pupils in power order.
        Assert.Equal(all.Take(3), Data.gangs[3].getZhanShi(3));
        all[1].battleStatus = 0.5f;
        // A status of 0.5 is below the 0.6 floor, so that role is skipped and the next in order
        // fills the place.
        Assert.Equal(new[] { all[0], all[2], all[3] }, Data.gangs[3].getZhanShi(3, 0.6f));
        // Asking for more fighters than the sect has returns all 12 pupils.
        Assert.Equal(12, Data.gangs[3].getZhanShi(50).Count);
    }

    [Fact]
    public void StrongerRoleWinsAndTheCallbackComesBeforeFightReturns()
    {
        New();
        Role strong = Data.roleIndex[1];
        Role weak = Data.roleIndex[7];
        Dictionary<string, string> result = null;
        Ui.battleJs.fight(new Dictionary<string, int> { { "player", 7 }, { "enemy", 1 }, { "showDetail", 0 } }, data => result = data);
        Assert.NotNull(result);
        Assert.Equal(("0", "0", "萧长风"), (result["win"], result["pchp"], result["ename"]));
        // pmhp is 100 + tiZhi * 5 + grade * 50, with role 7's tiZhi 30 and grade 2, giving 350.
        Assert.Equal((100 + 30 * 5 + 2 * 50).ToString(), result["pmhp"]);
        Assert.InRange(int.Parse(result["echp"]), 1, int.Parse(result["emhp"]));
        Assert.NotEmpty(GlobalBattleMgr.Instance.fightLog[int.Parse(result["logId"])]);
        // showDetail 0 keeps the battle panel closed, and the fight leaves both roles'
        // battleStatus as it was.
        Assert.False(Ui.battleJs.gameObject.activeSelf);
        Assert.Equal((1f, 1f), (strong.battleStatus, weak.battleStatus));
    }
}
