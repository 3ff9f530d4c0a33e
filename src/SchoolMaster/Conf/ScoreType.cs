/*
 * Names the ids of the school and college score item tables. Both count up from 1 in declaration
 * order, so IMPACT is 1 and COLLEGE is 11, while Major is 1 and BASIC is 8.
 */
namespace SchoolMaster.Conf
{
    /// <summary>
    /// 学校评分项(score_item1 的 id)
    /// </summary>
    public enum ScoreType1
    {
        IMPACT = 1,
        REPUTE,
        CCANTINE,
        DORM,
        LOGISTICS,
        LIBRARY,
        GYMNASIUM,
        SERVES,
        ASSOCIATION,
        COOPERATION,
        COLLEGE,
    }

    /// <summary>
    /// 学院评分项(score_item2 的 id)
    /// </summary>
    public enum ScoreType2
    {
        Major = 1,
        SCORE,
        PATEN,
        AWARDS,
        PROJECT,
        FACULTY,
        OPTIONAL,
        BASIC,
    }
}
