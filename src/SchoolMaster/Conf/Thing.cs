using System.Collections;

namespace SchoolMaster.Conf
{
    public class ThingItem
    {
        public int id;
        public string name;
        public string desc;

        public ThingItem(Hashtable table)
        {
            DataParseTool.Parse(table, "id", out id);
            DataParseTool.Parse(table, "name", out name);
            DataParseTool.Parse(table, "desc", out desc);
        }
    }

    /// <summary>
    /// 事件条件: type2 为 Value0Type, type3 为其下的细项; 其值在 [min,max] 内时满足
    /// </summary>
    public class ThingCond
    {
        public int id;
        public int type2;
        public int type3;
        public long min;
        public long max;

        public ThingCond(Hashtable table)
        {
            DataParseTool.Parse(table, "id", out id);
            DataParseTool.Parse(table, "type2", out type2);
            DataParseTool.Parse(table, "type3", out type3);
            DataParseTool.Parse(table, "min", out min);
            DataParseTool.Parse(table, "max", out max);
        }
    }

    /// <summary>
    /// 事件选项结果: id 为事件, opt 为选项 (按钮 name), bid 为结果 (按 weight 抽取, 显示 desc)
    /// </summary>
    public class ThingBack
    {
        public int id;
        public int opt;
        public int bid;
        public string name;
        public string desc;
        public int weight;

        public ThingBack(Hashtable table)
        {
            DataParseTool.Parse(table, "id", out id);
            DataParseTool.Parse(table, "opt", out opt);
            DataParseTool.Parse(table, "bid", out bid);
            DataParseTool.Parse(table, "name", out name);
            DataParseTool.Parse(table, "desc", out desc);
            DataParseTool.Parse(table, "weight", out weight);
        }
    }

    /// <summary>
    /// 结果效果: type1 为 0 时对学校 (type2 为 Value0Type, type3 为其下的细项), 为 1 时对各学院
    /// (type2 为 Value1_IDType); operate 为 OperateType
    /// </summary>
    public class ThingEffc
    {
        public int bid;
        public int type1;
        public int type2;
        public int type3;
        public int operate;
        public int value;

        public ThingEffc(Hashtable table)
        {
            DataParseTool.Parse(table, "bid", out bid);
            DataParseTool.Parse(table, "type1", out type1);
            DataParseTool.Parse(table, "type2", out type2);
            DataParseTool.Parse(table, "type3", out type3);
            DataParseTool.Parse(table, "operate", out operate);
            DataParseTool.Parse(table, "value", out value);
        }
    }
}
