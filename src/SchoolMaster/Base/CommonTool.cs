/// <summary>
/// 通用工具: 随机数与日期打包
/// </summary>
public static class CommonTool
{
    /// <summary>
    /// 随机整数, 不含上限
    /// </summary>
    public static int Random(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// 随机浮点数, 含上限
    /// </summary>
    public static float Random(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// 日期打包为 yyyymmdd
    /// </summary>
    public static int TimeToInt(int year, int month, int day)
    {
        return year * 10000 + month * 100 + day;
    }

    /// <summary>
    /// 由 yyyymmdd 解出年月日
    /// </summary>
    public static void IntToTime(int time, out int year, out int month, out int day)
    {
        year = time / 10000;
        month = time / 100 % 100;
        day = time % 100;
    }
}
