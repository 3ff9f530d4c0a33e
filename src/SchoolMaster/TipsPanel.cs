/*
 * Shows one-button notices and two-button confirmations for other panels, which reach it through
 * the static nInstace set in Awake. A one-button request simply replaces whatever the notice
 * currently shows. A two-button request made while that dialog is active is queued as a TipClass
 * instead, and CallShowTips shows the oldest queued request.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
namespace SchoolMaster
{
    public class TipsPanel : MonoBehaviour
    {
        public static TipsPanel nInstace;
        /// <summary>
        /// 一个确认界面
        /// </summary>
        public GameObject onePanel;
        /// <summary>
        /// 2个确认界面
        /// </summary>
        public GameObject twoPanel;
        private void Awake()
        {
            nInstace = this;
        }
        public void ShowOnePanel(string nTitle,string nBody,itemBtn.ClickEvents backEvent=null,object nData=null)
        {
            onePanel.transform.Find("Title").GetComponent<Text>().text = nTitle;
            onePanel.transform.Find("Scroll/Viewport/Body").GetComponent<Text>().text = nBody;
            // The close button runs backEvent with nData; callers that pass neither bind it to
            // null.
            onePanel.transform.Find("CloseBtn").GetComponent<itemBtn>().InitBtn(backEvent, nData);
            UIAnima.ShowPanelAnima(onePanel.transform);
        }

        public void CloseOnePanel()
        {
            UIAnima.HidePanelAnima(onePanel.transform);
        }
        
        public void ShowTwoPanel(string nTitle, string nBody, itemBtn.ClickEvents backEvent = null, object nData = null)
        {
            // activeSelf stays true until HidePanelAnima's completion deactivates the panel, so
            // requests made during the closing animation are queued as well.
            if (twoPanel.activeSelf)
            {
                TipClass nTip = new TipClass();
                nTip.title = nTitle;
                nTip.body = nBody;
                nTip.backEvent = backEvent;
                nTip.nData = nData;
                nTips.Add(nTip);
                return;
            }
            twoPanel.transform.Find("Title").GetComponent<Text>().text = nTitle;
            twoPanel.transform.Find("Body").GetComponent<Text>().text = nBody;
            // Only the yes button is bound here, and its callback receives nData through itemBtn.
            twoPanel.transform.Find("YesBtn").GetComponent<itemBtn>().InitBtn(backEvent, nData);
            UIAnima.ShowPanelAnima(twoPanel.transform);
        }
        public void CloseTwoPanel()
        {
            UIAnima.HidePanelAnima(twoPanel.transform);
        }

        /// <summary>
        /// First-in, first-out queue of the two-button requests that were deferred.
        /// </summary>
        public List<TipClass> nTips = new List<TipClass>();
        public void CallShowTips()
        {
            if(nTips.Count>0)
            {
                TipClass nTip = nTips[0];
                // If the dialog is still active, ShowTwoPanel appends the entry again before
                // RemoveAt drops the front, so a queue of [A] stays [A] and nothing is lost.
                ShowTwoPanel(nTip.title, nTip.body,nTip.backEvent,nTip.nData);
                nTips.RemoveAt(0);
            }
        }
    }
}
