/// <summary>
/// 界面: 开始界面, 继续旧存档, 开始新存档
/// </summary>
public enum GameView
{
    Start,
    Stage1,
    Stage2,
}
