/*
 * Lists every college the school has, each with the mini-game its config names, and starts that
 * game when its button is pressed. StarGame maps CollegeItem.game onto gameType and calls the
 * matching GameListManager start method, then closes this form.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster.Data;
using SchoolMaster.Conf;

public class GameListPanel : FormControl {
    /// <summary>
    /// Values must equal the game ids stored in CollegeItem.game, because StarGame compares them as
    /// ints.
    /// </summary>
    public enum gameType {
        找色差 = 1,
        猜数字 = 2,
        点击黑块 = 3,
        速算 = 4,
    }
    public Transform itemParent;
    public void InitUI() {
        Dictionary<int, CollegeItem> dataList = ConfManager.Instance.CollegeItems;
        int indexItem = 0;
        foreach (KeyValuePair<int, CollegeItem> item in dataList) {
            CollegeItem collegeItem = item.Value;
            // Only a missing college is skipped; unlike the estimate list, building state is not
            // checked.
            if (StageManager.Instance.School.CollegeMgr.GetData(collegeItem.id) == null) continue;
            Transform itemTransfrom = null;
            if (indexItem < itemParent.childCount) {
                itemTransfrom = itemParent.GetChild(indexItem);
            } else {
                itemTransfrom = Instantiate(itemParent.GetChild(0).gameObject).transform;
                itemTransfrom.SetParent(itemParent);
                itemTransfrom.localScale = new Vector3(1, 1, 1);
            }
            itemTransfrom.gameObject.SetActive(true);
            itemTransfrom.Find("nameT").GetComponent<Text>().text = collegeItem.name;
            // Every listed college's game id must have an entry in GameItems.
            GameItem game = ConfManager.Instance.GameItems[collegeItem.game];
            itemTransfrom.Find("gNameT").GetComponent<Text>().text = game.name;
            itemTransfrom.Find("descT").GetComponent<Text>().text = game.effect;
            // The button carries the whole CollegeItem, which StarGame casts back to read its game
            // id.
            itemTransfrom.Find("XQBtn").GetComponent<itemBtn>().InitBtn(new itemBtn.ClickEvents(StarGame), collegeItem);
            indexItem++;
        }
    }
    public void StarGame(itemBtn nBtn) {
        CollegeItem collegeItem = (CollegeItem)(nBtn.nData);
        switch (collegeItem.game) {
        case (int)gameType.找色差:
            GameListManager.nInstace.StarGame1();
            break;
        case (int)gameType.猜数字:
            GameListManager.nInstace.StarGame2();
            break;
        case (int)gameType.点击黑块:
            GameListManager.nInstace.StarGame3();
            break;
        case (int)gameType.速算:
            GameListManager.nInstace.StarGame4();
            break;
        default:
            break;
        }
        // The form closes even for an id that matches no gameType value, in which case no game
        // starts.
        Close();
    }
}
