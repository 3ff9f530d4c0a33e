using System.Collections;

namespace SchoolMaster.Conf
{
    public class ThingItem
    {
        public int id;

        public ThingItem(Hashtable table)
        {
            DataParseTool.Parse(table, "id", out id);
        }
    }

    /// <summary>
    /// 事件条件: type2 为 Value0Type, type3 为其下的细项
    /// </summary>
    public class ThingCond
    {
        public int id;
        public int type2;
        public int type3;

        public ThingCond(Hashtable table)
        {
            DataParseTool.Parse(table, "id", out id);
            DataParseTool.Parse(table, "type2", out type2);
            DataParseTool.Parse(table, "type3", out type3);
        }
    }

    /// <summary>
    /// 事件选项结果: id 为事件, opt 为选项, bid 为结果
    /// </summary>
    public class ThingBack
    {
        public int id;
        public int opt;
        public int bid;

        public ThingBack(Hashtable table)
        {
            DataParseTool.Parse(table, "id", out id);
            DataParseTool.Parse(table, "opt", out opt);
            DataParseTool.Parse(table, "bid", out bid);
        }
    }

    public class ThingEffc
    {
        public int bid;

        public ThingEffc(Hashtable table)
        {
            DataParseTool.Parse(table, "bid", out bid);
        }
    }
}
