/*
 * Two score item types that add no fields; ItemObject's constructor reads the whole row.
 */
using System.Collections;

namespace SchoolMaster.Conf
{
    public class ScoreItem1 : ItemObject
    {
        public ScoreItem1(Hashtable table)
            : base(table) { }
    }

    public class ScoreItem2 : ItemObject
    {
        public ScoreItem2(Hashtable table)
            : base(table) { }
    }
}
