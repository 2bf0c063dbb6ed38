/*
 * Shows the tip panel with one message in its text node.
 */
using UnityEngine.UI;

/// <summary>
/// 提示框
/// </summary>
public class Tip : BaseUI
{
    public void showAlert(string text)
    {
        show();
        transform.Find("text").GetComponent<Text>().text = text;
    }
}
