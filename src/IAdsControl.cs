/// <summary>
/// 广告管理接口, 各广告平台加载失败或播放结束后由此请求下一次加载
/// </summary>
public interface IAdsControl
{
    void StartLoad(AdvertType type, string except_key);
}
