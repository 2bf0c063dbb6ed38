using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A panel. Its view, the named child nodes that each hold a Text, comes from Resources/views.json.
/// </summary>
public class BaseUI : MonoBehaviour
{
    static JObject views;

    public void show()
    {
        gameObject.SetActive(true);
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 按视图名创建节点 ("a/b" 为 a 的子节点)
    /// </summary>
    public static GameObject build(string view, Transform parent)
    {
        views ??= JObject.Parse(Resources.Load<TextAsset>("views").text);
        GameObject go = new GameObject(view);
        go.transform.SetParent(parent);
        foreach (string node in views[view].ToObject<string[]>())
        {
            int cut = node.LastIndexOf('/');
            GameObject child = new GameObject(node.Substring(cut + 1));
            child.transform.SetParent(cut < 0 ? go.transform : go.transform.Find(node.Substring(0, cut)));
            child.AddComponent<Text>();
        }
        return go;
    }

    /// <summary>
    /// 列表的第 i 行，不够时新建
    /// </summary>
    protected PupilItem row(int i)
    {
        PupilItem item = i < transform.childCount ? transform.GetChild(i).GetComponent<PupilItem>() : build("PupilItem", transform).AddComponent<PupilItem>();
        item.gameObject.SetActive(true);
        return item;
    }

    protected void hideRows(int from)
    {
        for (int i = from; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
