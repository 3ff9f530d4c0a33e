using UnityEngine;

/// <summary>
/// Fixed identifiers and endpoint addresses read elsewhere through these constants.
/// </summary>
public class GameConfig : MonoBehaviour
{
    public const int GameID = 10004;

    /// <summary>
    /// TapTap平台
    /// </summary>
    public const int PlatID = 1;


    /// <summary>
    /// TapTap渠道
    /// </summary>
    public const int ChnlID = 10001;


    /// <summary>
    /// 信息查询接口地址
    /// </summary>
    public const string InfoUrl = "http://game.studio.example/yxzm2/info.txt";

    /// <summary>
    /// 登录查询接口地址
    /// </summary>
    public const string LoginUrl = "http://game.studio.example/login.php";


    /// <summary>
    /// 数据查询接口地址
    /// </summary>
    public const string DebugUrl = "http://game.studio.example/debug.php";
}
