/*
 * Named integer codes for the rule and config tables: effect keys, arithmetic operations, upgrade
 * condition kinds, the school's value categories and their sub-items, per-facility value ids, a
 * facility build id and a language choice. A member with no explicit value takes the previous
 * value plus one, so a member inserted mid-list renumbers every later one. Some members are
 * aliases that reuse another member's value rather than adding a new code.
 */
namespace SchoolMaster.Conf
{
    /// <summary>
    /// 效果类型: 配置列 effect_keyN 的取值
    /// </summary>
    public enum EffectType
    {
        /// <summary>
        /// School-wide effects use 1 to 4. Student, teacher and rate effects follow in blocks
        /// (11–15, 21–25, 31–32, 41–42, 51–55), so numbers in the gaps between blocks match no
        /// member.
        /// </summary>
        SchoolImpact = 1,
        SchoolRepute = 2,
        SchoolCfeel = 3,
        SchoolWfeel = 4,
        StudentFeel = 11,
        StudentStudy = 12,
        StudentQualt = 13,
        StudentPress = 14,
        StudentPower = 15,
        StudentFeelR = 21,
        StudentStudyR = 22,
        StudentQualtR = 23,
        StudentPressR = 24,
        StudentPowerR = 25,
        TeacherFeel = 31,
        TeacherStudy = 32,
        TeacherFeelR = 41,
        TeacherStudyR = 42,
        GraduatedRate = 51,
        AdmissionRate = 52,
        AbroadRate = 53,
        SecondStuRate = 54,
        ThirdStuRate = 55,
        // 学院一侧的名称, 与上面的学生效果是同一效果
        StudentViews = StudentFeel,
        StudentLearn = StudentStudy,
        StudentQuality = StudentQualt,
        StudentPressure = StudentPress,
        StudentMotive = StudentPower,
    }

    /// <summary>
    /// 运算方式
    /// </summary>
    public enum OperateType
    {
        /// <summary>
        /// Implicit numbering gives 减 = 2, 乘 = 3, 除 = 4, 等于 = 5 and 升级 = 6.
        /// </summary>
        加 = 1,
        减,
        乘,
        除,
        等于,
        升级,
    }

    /// <summary>
    /// 升级条件类型: school_cond / college_cond 的 lmt_type
    /// </summary>
    public enum CondType
    {
        /// <summary>
        /// Numbered 1 to 35 in declaration order; for example 累计毕业 is 8 and 高级教师数量 is 35.
        /// </summary>
        学院等级 = 1,
        学院教师,
        学院文章,
        学院专利,
        学院奖项,
        学院设施,
        学院选修,
        累计毕业,
        累计升学,
        累计留学,
        食堂等级,
        宿舍等级,
        图书馆等级,
        体育馆等级,
        后勤等级,
        服务等级,
        社团等级,
        合作数据,
        学院科研,
        学院专业,
        平均就业率,
        平均升学率,
        平均平均工资,
        连续就业率,
        连续升学率,
        连续平均工资,
        科研项目总数,
        科研项目等级,
        科研项目完成数,
        专利总数,
        专利总收益,
        学术论文总数,
        教高比,
        高级教师总比,
        高级教师数量,
    }

    /// <summary>
    /// 学校数值大类
    /// </summary>
    public enum Value0Type
    {
        /// <summary>
        /// The only enum here whose numbering starts at 0.
        /// </summary>
        时间 = 0,
        属性 = 1,
        招生 = 2,
        政策 = 3,
    }

    public enum Value0_0Type
    {
        年 = 1,
        月,
        日,
    }

    public enum Value0_1Type
    {
        货币 = 1,
        等级,
        声望,
        名声,
        教学,
        国内政府看法,
        西方政府看法,
    }

    /// <summary>
    /// 学院数值; 学生与教师各项与 EffectType 取值相同
    /// </summary>
    public enum Value1_IDType
    {
        等级 = 1,
        声望 = 2,
        名声 = 3,
        /// <summary>
        /// These cast the EffectType values, so one integer (such as 11 for 学生看法) names both a
        /// college value and an effect key.
        /// </summary>
        学生看法 = (int)EffectType.StudentFeel,
        学生学习 = (int)EffectType.StudentStudy,
        学生素质 = (int)EffectType.StudentQualt,
        学生压力 = (int)EffectType.StudentPress,
        学生动力 = (int)EffectType.StudentPower,
        教师看法 = (int)EffectType.TeacherFeel,
        教师学习 = (int)EffectType.TeacherStudy,
        /// <summary>
        /// The members after this continue from 61, which makes 人才离开 66.
        /// </summary>
        学生数量 = 61,
        教师数量,
        投入,
        收益,
        人才引进,
        人才离开,
    }

    /// <summary>
    /// 食堂数值
    /// </summary>
    public enum Value2_IDType
    {
        等级 = 1,
        人气,
        餐标,
        商家数量,
    }

    /// <summary>
    /// 图书馆数值
    /// </summary>
    public enum Value4_IDType
    {
        等级 = 1,
        人气,
        藏书,
    }

    /// <summary>
    /// 后勤数值
    /// </summary>
    public enum Value8_IDType
    {
        等级 = 1,
    }

    /// <summary>
    /// 合作数值
    /// </summary>
    public enum Value9_IDType
    {
        数量 = 1,
        点数,
    }

    /// <summary>
    /// 设施的建造编号(build_item 的 id)
    /// </summary>
    public enum RuleIDType
    {
        图书馆 = 203,
    }

    public enum LanguageKind
    {
        /// <summary>
        /// No explicit values, so SChinese is 0 and TChinese is 1.
        /// </summary>
        SChinese,
        TChinese,
    }
}
