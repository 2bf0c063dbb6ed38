/*
 * Fills one row of a role or sect list. showMgr takes display settings and fills the row from
 * role, with the settings choosing the action button and which stat appears in the two value
 * columns. showRank reuses the same child labels for ranking rows of roles or sects. operate and
 * more forward clicks to the picker callback or to the detail panels.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PupilItem : MonoBehaviour
{
    public Role role;
    int showType;
    /// <summary>
    /// Owning list; its playSelect callback receives the role when the row's action button is
    /// clicked.
    /// </summary>
    public Pupils pupils;
    public int rank;
    /// <summary>
    /// Column settings; baseShow reads the renMing, zizhi and equip keys, and the 效率加成 column also
    /// needs an integer under work.
    /// </summary>
    Dictionary<string, string> setData;
    public Gangs gangs;

    public void showMgr(Dictionary<string, string> data)
    {
        if (data == null)
        {
            setData = new Dictionary<string, string>();
        }
        else
        {
            setData = data;
        }
        baseShow();
    }

    /// <summary>
    /// Expects role to be assigned before this runs; it reads name, realm and age from it directly.
    /// </summary>
    void baseShow()
    {
        gameObject.SetActive(true);
        transform.Find("name").Find("Text").GetComponent<Text>().text = role.name;
        transform.Find("grade").GetComponent<Text>().text = role.getJingJie(-1);
        transform.Find("age").GetComponent<Text>().text = role.age + "/" + role.maxAge;

        switch (setData["renMing"])
        {
            case "操作":
                transform.Find("renMing").gameObject.SetActive(true);
                transform.Find("renMing").Find("Text").GetComponent<Text>().text = "选择";
                break;
            case "灵根":
                transform.Find("renMing").gameObject.SetActive(false);
                string[] linggen = { "单灵根", "双灵根", "三灵根", "四灵根", "五灵根" };
                // A role with one spirit root maps to index 0; counts outside 1 to 5 fall outside
                // the array.
                transform.Find("linggen").GetComponent<Text>().text = linggen[role.lingGen.Count - 1];
                break;
            default:
                transform.Find("renMing").gameObject.SetActive(false);
                break;
        }

        Text zizhiTxt = transform.Find("zizhi").GetComponent<Text>();
        setText(zizhiTxt, role, setData["zizhi"]);

        Text equipTxt = transform.Find("equip").GetComponent<Text>();
        setText(equipTxt, role, setData["equip"]);
    }

    /// <summary>
    /// Resets the colour first because rows are reused, so a rarity colour from the equipment
    /// column would otherwise linger on another stat. An unknown type leaves the old text in place.
    /// </summary>
    void setText(Text equipTxt, Role r, string type)
    {
        equipTxt.color = Color.white;
        switch (type)
        {
            case "职位":
                equipTxt.text = role.getWork();
                break;
            case "战力":
                equipTxt.text = role.getZhanLi().ToString();
                break;
            case "所需灵石":
                equipTxt.text = pupils.getInviteValue(role).ToString();
                break;
            case "总资质":
                equipTxt.text = (role.qili + role.wuXing + role.tiZhi + role.xingYun).ToString();
                break;
            case "装备":
                if (r.equip != null)
                {
                    equipTxt.text = r.equip;
                    Item skillItem = GlobalStoreMgr.Instance.preloadDic[r.equip];
                    equipTxt.color = GlobalDataMgr.Instance.levelColor[skillItem.ItemRarity];
                }
                else
                {
                    equipTxt.text = "无";
                }
                break;
            case "效率加成":
                equipTxt.text = role.getXiaoLv(int.Parse(setData["work"])) + "%";
                break;
            case "状态":
                equipTxt.text = (role.battleStatus * 100f).ToString("0.0") + "%";
                break;
            case "门派":
                equipTxt.text = GlobalDataMgr.Instance.gangs[role.SuoShu].name;
                break;
            case "功法强度":
                // Squares each skill's rarity so rare skills dominate: rarities 2 and 3 give 4 + 9
                // = 13.
                int val1 = 0;
                foreach (string st in r.skills)
                {
                    int x = GlobalStoreMgr.Instance.preloadSkill[st].ItemRarity;
                    val1 += x * x;
                }
                equipTxt.text = val1.ToString();
                break;
            case "特性强度":
                int val2 = 0;
                foreach (string st in r.teXing)
                {
                    int x = GlobalStoreMgr.Instance.preloadFeature[st].ItemRarity;
                    val2 += x * x;
                }
                equipTxt.text = val2.ToString();
                break;
        }
    }

    public void operate()
    {
        // Does nothing unless the owning list set a selection callback, so plain lists ignore the
        // button.
        if (pupils != null && pupils.playSelect != null)
        {
            pupils.playSelect(role);
        }
    }

    /// <summary>
    /// A row with a role opens the role's info panel; the sect panel opens only when role is null
    /// and gangs is set.
    /// </summary>
    public void more()
    {
        //弟子
        if (role != null)
        {
            GlobalUiMgr.Instance.infoJs.show(role);
        } else if(gangs != null)
        {
            //门派
            GlobalUiMgr.Instance.menpaiJs.show(gangs);
        }
    }

    public void showRank(int type)
    {
        transform.Find("rank").gameObject.SetActive(true);
        transform.Find("rank").GetComponent<Text>().text = rank.ToString();
        // Type 1 lists roles. Any other type lists sects in the same columns: pupil count, power,
        // and relation, or 本门 for the player's own sect (id 1).
        if (type == 1)
        {
            transform.Find("name").Find("Text").GetComponent<Text>().text = role.name;
            transform.Find("action").GetComponent<Text>().text = GlobalDataMgr.Instance.gangs[role.SuoShu].name;
            transform.Find("grade").GetComponent<Text>().text = role.getJingJie(-1);
            transform.Find("equip").GetComponent<Text>().text = role.getZhanLi().ToString();
            transform.Find("renMing").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("name").Find("Text").GetComponent<Text>().text = gangs.name;
            transform.Find("action").GetComponent<Text>().text = gangs.pupils.Count + "";
            transform.Find("grade").GetComponent<Text>().text = gangs.getZhanLi(false) + "";
            if (gangs.id == 1)
            {
                transform.Find("equip").GetComponent<Text>().text = "本门";
            }
            else
            {
                transform.Find("equip").GetComponent<Text>().text = gangs.waiJiao + "";
            }
            transform.Find("renMing").gameObject.SetActive(false);
        }
    }
}
