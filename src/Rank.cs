/*
 * Fills the rank panel with rows reused through row(i), sorted strongest first, then hides any
 * rows left over from a longer earlier list.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 排行: type 1 弟子 by power, type 2 门派 by getZhanLi(true); sects 1 and up.
/// </summary>
public class Rank : BaseUI
{
    public void showRank(int type)
    {
        show();
        // Sects with an id below 1 are left out.
        List<Gangs> gangsList = GlobalDataMgr.Instance.gangs.Values.Where(g => g.id >= 1).ToList();
        int i = 0;
        if (type == 1)
        {
            // LINQ ordering is stable, so roles with equal power keep their roster order.
            List<Role> roles = gangsList.SelectMany(g => g.pupils).Select(id => GlobalDataMgr.Instance.getRole(id)).OrderByDescending(r => r.getZhanLi()).ToList();
            foreach (Role r in roles)
            {
                PupilItem item = row(i++);
                item.role = r;
                item.gangs = null;
                // i has already been incremented, so ranks start at 1.
                item.rank = i;
                item.showRank(type);
            }
        }
        else
        {
            foreach (Gangs g in gangsList.OrderByDescending(g => g.getZhanLi(true)).ToList())
            {
                PupilItem item = row(i++);
                item.role = null;
                item.gangs = g;
                item.rank = i;
                item.showRank(type);
            }
        }
        hideRows(i);
    }
}
