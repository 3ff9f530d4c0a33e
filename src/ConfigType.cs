/*
 * Holds the shared error codes returned by game actions, where callers treat 正确 as success, and a
 * building map id enum numbered from 1. A helper shows an error code as a tip.
 */
using SchoolMaster.Conf;
using SchoolMaster;
public class ConfigType
{
    public enum ErrorCode
    {
        正确,
        已最高等级,
        货币不够,
        不能升级,
        已经创建了,
        没有该配置,
        不能扩容,
        不能主动创建,
        不能开设,
        不能继续,
        已经开始了,
        等级不够,
        没有到时间,
        数量不够,
        没有该数据,
        达到上限,
        扩建数量不对
    }
    public enum BuildMapID
    {
        食堂 = 1,
        宿舍,
        图书馆,
        体育馆,
        行政楼,
        服务中心,
        社团中心,
        陈列馆,
        校长雕像,
        学院建筑1,
        学院建筑2,
        学院建筑3,
        学院建筑4,
        学院建筑5,
        学院建筑6,
        学院建筑7,
        学院建筑8,
        学院建筑9,
        学院建筑10
    }
    public static void ShowErorrCode(ErrorCode nErrorCode)
    {
        // The message is the enum member's own name from ToString, under a localized title.
        TipsPanel.nInstace.ShowOnePanel(
            LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), nErrorCode.ToString());
    }
}
