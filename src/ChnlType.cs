/// <summary>
/// 渠道类型
/// </summary>
public enum ChnlType
{
    TapTap,
}
