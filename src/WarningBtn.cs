/*
 * Blinking warning icon: hidden in Awake, shown by InitBtn with a repeating pulse on animaObj, and
 * hidden again by EndAnima. StarAnima shrinks animaObj to half size and back, one second per
 * cycle, then calls itself while isStar is set. All its tweens share animaID, so one Kill stops
 * the loop. Clicking shows a one-button dialog with the expected fee.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SchoolMaster;

/// <summary>
/// 提示组件
/// </summary>
public class WarningBtn : MonoBehaviour
{
    private string animaID = "WarningBtn";

    public Transform animaObj;

    private bool isStar;

    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void InitBtn()
    {
        // An already visible button means the pulse is running, so a second call does nothing.
        if(!gameObject.activeSelf)
        {
            isStar = true;
            gameObject.SetActive(true);
            StarAnima();
        }
    }

    public void ClickBtn()
    {
        long money = StageManager.Instance.School.ExpectFee();
        string title = DescribeTool.GetShowDesc("MoneyWarnTitle");
        string desc = string.Format(DescribeTool.GetShowDesc("MoneyWarnDesc"), DescribeTool.ValueAddUnit(money));

        TipsPanel.nInstace.ShowOnePanel(title, desc, null, null);
    }

    public void StarAnima()
    {
        if (!isStar)
            return;
        // Killing by id first keeps only one pulse loop alive.
        DOTween.Kill(animaID);
        Tween tween=animaObj.DOScale(new Vector3(0.5f, 0.5f, 1), 0.5f).SetId(animaID);
        tween.onComplete = delegate ()
        {
            Tween tween2=animaObj.DOScale(new Vector3(1f, 1f, 1), 0.5f).SetId(animaID);
            tween2.onComplete= delegate ()
            {
                StarAnima();
            };
        };
    }

    public void EndAnima()
    {
        DOTween.Kill(animaID);
        isStar = false;
        gameObject.SetActive(false);
    }

}
