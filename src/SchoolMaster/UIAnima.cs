/*
 * Pops panels in and out by scaling them with DOTween. Showing starts at 0.3 scale, activates the
 * panel and grows it to 1 over AnimaTime. Hiding shrinks it back to 0.3, then deactivates it and
 * runs the stored callback.
 */
using DG.Tweening;
using SchoolMaster.Device;
using UnityEngine;
namespace SchoolMaster
{
    public static class UIAnima
    {
        /// <summary>
        /// 回调
        /// </summary>
        public delegate void CallFunc();
        /// <summary>
        /// One static slot shared by all panels: each show overwrites it, with null when no
        /// callback is passed, and the next hide to finish on any panel runs it.
        /// </summary>
        public static CallFunc dicCallFunc;
        /// <summary>
        /// 窗体弹出动画
        /// </summary>
        public static float AnimaTime = 0.5f;
        public static Vector3 maxVector = new Vector3(1f, 1f, 1f);
        public static Vector3 minVector = new Vector3(0.3f, 0.3f, 0.3f);
        public static void ShowPanelAnima(Transform nPanel, CallFunc callFunc = null)
        {
            dicCallFunc = callFunc;
            // A hide still running on the panel is stopped, so it does not close the panel again.
            DOTween.Kill(nPanel);
            nPanel.localScale = minVector;
            nPanel.gameObject.SetActive(true);
            nPanel.DOScale(maxVector, AnimaTime);
        }

        public static void HidePanelAnima(Transform nPanel)
        {
            // Tagging the tween with the panel as its id lets the Kill call in ShowPanelAnima find
            // it.
            nPanel.DOScale(minVector, AnimaTime).SetId(nPanel).onComplete = () =>
            {
                nPanel.gameObject.SetActive(false);
                if (dicCallFunc != null)
                {
                    dicCallFunc();
                }
            };
        }
    }
}
