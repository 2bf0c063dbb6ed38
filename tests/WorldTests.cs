/*
 * Starts games with New and moves time forward with Month and MonthUntil, then checks the sects,
 * pupils, stocks and event log that the yearly and monthly events change. Each test calls New
 * first because the data is shared, and the first test proves that a second New resets it.
 * MonthUntil returns an index into Ui.eventLog. The fight test opens those entries through
 * Ui.openEvent to check the battle and raid views they lead to.
 */
using System.Linq;
using Xunit;
using static Game;

/// <summary>The start and the months passing (EventHappen.eventYearMonth), fight links in the event log.</summary>
public class WorldTests
{
    [Fact]
    public void NewGameBuildsSectsWithMastersAndLetsTimeRun()
    {
        New();
        // Spoiling a relation and then calling New again proves the start is rebuilt, with sect 3
        // back at -80 and the month at 1.
        Data.gangs[3].waiJiao = 0;
        New();
        Assert.Equal(-80, Data.gangs[3].waiJiao);
        Assert.Equal(1, Data.commonInt["month"]);
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, Data.gangs[1].pupils);
        Assert.Equal(1, Data.gangs[1].master);
        // renMing records who holds posts 1..8
        Assert.Equal(2, Data.commonInt["work8"]);
        // work8 and work6 name pupils 2 and 4 as the holders of posts 8 and 6.
        Assert.Equal(4, Data.commonInt["work6"]);
        Assert.Equal(12, Data.gangs[3].pupils.Count);
        // Every other sect's master is the first entry of getZhanShi(1) and holds post 9, and each
        // of its members records that sect in SuoShu.
        foreach (Gangs g in Data.gangs.Values.Where(g => g.id > 1))
        {
            Assert.Equal(g.getZhanShi(1)[0].id, g.master);
            Assert.Equal(9, Data.roleIndex[g.master].work);
            Assert.All(g.pupils, id => Assert.Equal(g.id, Data.roleIndex[id].SuoShu));
        }
        Assert.NotNull(Ui.menpaiJs);
        Assert.False(Ui.menpaiJs.gameObject.activeSelf);
    }

    [Fact]
    public void OtherSectsRecruitInYearsEndingThree()
    {
        New();
        int[] before = Data.gangs.Values.Select(g => g.pupils.Count).ToArray();
        Month(3 * 12 + 1); // year 4, month 2
        // Year 4 does not end in three, so pupil counts are unchanged. Year 3 then adds one pupil
        // to each sect except ours.
        Assert.Equal(before, Data.gangs.Values.Select(g => g.pupils.Count).ToArray());
        Month(2 * 12 + 1); // year 3, month 2
        Assert.Equal(before.Select((n, i) => Data.gangs.Values.ElementAt(i).id > 1 ? n + 1 : n), Data.gangs.Values.Select(g => g.pupils.Count));
        int recruit = Data.gangs[2].pupils.Last();
        Assert.Equal(2, Data.roleIndex[recruit].SuoShu);
    }

    [Fact]
    public void WorldCrunchInYear188LowersOtherSects()
    {
        New();
        int[] before = Data.gangs.Values.Select(g => g.waiJiao).ToArray();
        Month(187 * 12 + 8); // year 188, month 9
        Assert.Contains("世界资源紧张，各派之间关系下降 -5", Events);
        // Only sects other than ours lose 5 relation; ours keeps its value.
        Assert.Equal(before.Select((w, i) => Data.gangs.Values.ElementAt(i).id > 1 ? w - 5 : w), Data.gangs.Values.Select(g => g.waiJiao));
    }

    [Fact]
    public void MarriedCoupleHasAChild()
    {
        New();
        MonthUntil(5, "生下了孩子");
        // The child is found through pupil 2's children list and must also be pupil 3's only
        // child. It starts at grade 0 with SuoShu -1 and is listed in sect -1.
        Role child = Data.roleIndex[Data.roleIndex[2].children[0]];
        Assert.Equal(new[] { child.id }, Data.roleIndex[3].children);
        Assert.Equal((2, 3, -1, 0), (child.father, child.mother, child.SuoShu, child.grade));
        Assert.Contains(child.id, Data.gangs[-1].pupils);
    }

    [Fact]
    public void FriendlySectSendsGiftsInYearsEndingSeven()
    {
        New();
        // Zeroing all relations and then setting sect 6 to 50 makes it the only sect above zero.
        foreach (Gangs g in Data.gangs.Values) g.waiJiao = 0;
        Data.gangs[6].waiJiao = 50;
        int stock = Data.commonInt["lingShi"] + Data.commonInt["caoYao"] + Data.commonInt["caiLiao"];
        int at = MonthUntil(6 * 12 + 4, "<丹鼎阁>送来了"); // year 7, month 5
        // The amount is rebuilt from the digits of the log line. The test only checks that the
        // three stocks together rise by that much.
        int num = int.Parse(new string(Ui.eventLog[at].Value.Where(char.IsDigit).ToArray()));
        Assert.InRange(num, 5000, 13999);
        Assert.Equal(stock + num, Data.commonInt["lingShi"] + Data.commonInt["caoYao"] + Data.commonInt["caiLiao"]);
    }

    [Fact]
    public void EnemyPlunderAndRaidLeaveFightLinksThatOpen()
    {
        New();
        foreach (Gangs g in Data.gangs.Values) g.waiJiao = 50;
        // Good relations everywhere except -90 with sect 3 make 血煞殿 the attacker.
        Data.gangs[3].waiJiao = -90;
        int plunder = MonthUntil(6, "fight-1-"); // year 1, month 7
        // The fight entry has key 99 and directly follows the plunder announcement. Its text ends
        // in the fightLog id, which is the third part when split on dashes.
        Assert.Equal(99, Ui.eventLog[plunder].Key);
        Assert.Equal("<血煞殿> 对我方领地进行掠夺", Ui.eventLog[plunder - 1].Value);
        Ui.openEvent(plunder);
        int logId = int.Parse(Ui.eventLog[plunder].Value.Split('-')[2]);
        Assert.True(Ui.battleJs.gameObject.activeSelf);
        Assert.Equal(string.Join("\n", GlobalBattleMgr.Instance.fightLog[logId]), Text(Ui.battleJs, "log"));

        int raid = MonthUntil(5 * 12 + 2, "fight-2-"); // year 6, month 3
        Assert.Contains("<血煞殿> 对本门发动突袭", Events);
        Ui.openEvent(raid);
        Assert.True(Ui.TuxiJs.gameObject.activeSelf);
        // The raid report must show one line for each entry in its tuxiHistoryLog.
        int n = GlobalBattleMgr.Instance.tuxiHistoryLog[int.Parse(Ui.eventLog[raid].Value.Split('-')[2])].Count;
        Assert.Equal(n, Text(Ui.TuxiJs, "list").Split('\n').Length);
    }
}
