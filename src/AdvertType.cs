/// <summary>
/// 广告类型
/// </summary>
public enum AdvertType
{
    None,
    Insert,
    Reward,
}

/// <summary>
/// 广告结束回调: 广告名和看完的类型 (None 表示没有看完)
/// </summary>
public delegate void AdCallback(string name, AdvertType type);
