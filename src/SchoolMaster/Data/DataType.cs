namespace SchoolMaster.Data
{
    /// <summary>
    /// 建筑状态(按 int 存档)
    /// </summary>
    public enum BuildState
    {
        Normal,
        Build,
        Upgrade,
        Expend,
    }

    /// <summary>
    /// 建筑类型(BuildItem 的 kind)
    /// </summary>
    public enum BuildType
    {
        College = 1,
    }

    /// <summary>
    /// 项目状态(按 int 存档)
    /// </summary>
    public enum ProjectState
    {
        Going,
        Pause,
        Over,
    }

    /// <summary>
    /// 项目暂停原因: Active 是玩家主动暂停
    /// </summary>
    public enum ProjectPause
    {
        Active,
        NoMoney,
        NoTeacher,
    }

    /// <summary>
    /// 专业状态(按 int 存档)
    /// </summary>
    public enum SubjectState
    {
        Notopen,
        Opening,
        Opened,
    }

    /// <summary>
    /// 专利状态(按 int 存档)
    /// </summary>
    public enum PatentStat
    {
        None = 0,
        Donate = 1,
        Empower = 2,
        Expiry = 3,
    }

    /// <summary>
    /// 项目奖励类型, 奖励键的百位
    /// </summary>
    public enum ProjectAward
    {
        文章 = 1,
        专利 = 2,
    }

    /// <summary>
    /// 食堂ID
    /// </summary>
    public enum CanteenIdent
    {
        自营食堂 = 1,
        招商食堂 = 2,
    }

    /// <summary>
    /// 合作类型(合作种类ID)
    /// </summary>
    public enum CooperaType
    {
        Highsch = 1,
        Univsch = 2,
        Company = 3,
    }

    /// <summary>
    /// 学生种类
    /// </summary>
    public enum StudentType
    {
        本科 = 1,
        研究生 = 2,
        博士 = 3,
    }

    /// <summary>
    /// 活动种类 (activity_item 的 kind)
    /// </summary>
    public enum ActivityType
    {
        普通 = 1,
        校庆 = 2,
    }

    /// <summary>
    /// 教学状态(与 Attr.Teach 比较)
    /// </summary>
    public static class TeachState
    {
        public const int 停课 = 0;
    }

    /// <summary>
    /// 特殊教学状态(与 Attr.Teach 比较)
    /// </summary>
    public static class ProSpecial
    {
        public const int 荒废 = 0;
    }
}
