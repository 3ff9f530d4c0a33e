/*
 * Turns one student calculation row, given as a Hashtable, into an object with two int bounds, two
 * float ratios and a description.
 */
using System.Collections;

namespace SchoolMaster.Conf
{
    public class StudentCalc2
    {
        public int point_dw;
        public int point_up;
        public float study_ratio;
        public float qualt_ratio;
        public string desc;

        /// <summary>
        /// The out types choose the overloads: int for the point keys, float for the ratios, string
        /// for desc.
        /// </summary>
        public StudentCalc2(Hashtable table)
        {
            DataParseTool.Parse(table, "point_dw", out point_dw);
            DataParseTool.Parse(table, "point_up", out point_up);
            DataParseTool.Parse(table, "study_ratio", out study_ratio);
            DataParseTool.Parse(table, "qualt_ratio", out qualt_ratio);
            DataParseTool.Parse(table, "desc", out desc);
        }
    }
}
