/*
 * One row of a point-band table: point_dw and point_up bound the band, and study_ratio,
 * qualt_ratio and desc go with points that fall in it. The constructor reads each column from the
 * row by name.
 */
using System.Collections;

namespace SchoolMaster.Conf
{
    /// <summary>
    /// 与 StudentCalc2 同样的点数区间
    /// </summary>
    public class StudentCalc1
    {
        public int point_dw;
        public int point_up;
        public float study_ratio;
        public float qualt_ratio;
        public string desc;

        public StudentCalc1(Hashtable table)
        {
            DataParseTool.Parse(table, "point_dw", out point_dw);
            DataParseTool.Parse(table, "point_up", out point_up);
            DataParseTool.Parse(table, "study_ratio", out study_ratio);
            DataParseTool.Parse(table, "qualt_ratio", out qualt_ratio);
            DataParseTool.Parse(table, "desc", out desc);
        }
    }
}
