/*
 * Text helpers shared by the panels: localized lookup of display strings, formatting with
 * translated arguments, and shortening of large numbers into 万 and 亿 units.
 */
using System.Collections.Generic;
using UnityEngine;
using SchoolMaster.Conf;

public static class DescribeTool
{
    public static string GetShowDesc(string key)
    {
        return LanguageTool.Get(ConfManager.Instance.GetShowDesc(key));
    }

    /// <summary>
    /// Localizes the format string and up to five arguments. Arguments past the fifth are ignored,
    /// and missing ones are passed as empty text.
    /// </summary>
    public static string GetInfoDesc(string info, List<string> args)
    {
        var arg1 = "";
        var arg2 = "";
        var arg3 = "";
        var arg4 = "";
        var arg5 = "";
        if (args.Count >= 1)
            arg1 = LanguageTool.Get(args[0]);
        if (args.Count >= 2)
            arg2 = LanguageTool.Get(args[1]);
        if (args.Count >= 3)
            arg3 = LanguageTool.Get(args[2]);
        if (args.Count >= 4)
            arg4 = LanguageTool.Get(args[3]);
        if (args.Count >= 5)
            arg5 = LanguageTool.Get(args[4]);
        return string.Format(LanguageTool.Get(info), arg1, arg2, arg3, arg4, arg5);
    }

    /// <summary>
    /// 根据最大数值变化转为万
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string ValueAddUnit(this long value)
    {
        // A negative value formats its magnitude and adds a minus sign, e.g. -12345 gives -1.23万.
        if (value < 0)
            return "-" + ValueAddUnit(-value);

        if (value < 10000)
        {
            return value.ToString();
        }
        else if (value < 100000000)
        {
            //万
            int wan = (int)(value / 10000);
            //十万以后
            int wan1 = (int)(value % 10000) / 100;
            // wan1 holds the two truncated digits after the 万 place. For example, 12345 gives wan
            // 1 and wan1 23, so 1.23万. 10500 gives wan1 5, padded to 1.05万. 12000 gives wan1 20,
            // whose trailing zero is dropped, giving 1.2万. 30000 gives 3万.
            if (wan1 == 0)
            {
                return wan.ToString() + "万";
            }
            else
            {
                if (wan1 % 10 == 0)
                {
                    return wan.ToString() + "." + (wan1 / 10).ToString() + "万";
                }
                else
                {
                    if (wan1 >= 10)
                        return wan.ToString() + "." + wan1.ToString() + "万";
                    else
                        return wan.ToString() + ".0" + wan1.ToString() + "万";
                }
            }
        }
        else
        {
            //亿
            int yi = (int)(value / 100000000);
            //百万后
            int yi1 = (int)(value % 100000000) / 1000000;
            // Same scheme in 亿 (10^8) units with two truncated decimals: 150000000 gives yi 1 and
            // yi1 50, so 1.5亿.
            if (yi1 == 0)
            {
                return yi.ToString() + "亿";
            }
            else
            {
                if (yi1 % 10 == 0)
                {
                    return yi.ToString() + "." + (yi1 / 10).ToString() + "亿";
                }
                else
                {
                    if (yi1 >= 10)
                        return yi.ToString() + "." + yi1.ToString() + "亿";
                    else
                        return yi.ToString() + ".0" + yi1.ToString() + "亿";
                }
            }
        }
    }

    /// <summary>
    /// Widens to long so both overloads share one formatting path.
    /// </summary>
    public static string ValueAddUnit(this int value)
    {
        return ValueAddUnit((long)value);
    }
}
