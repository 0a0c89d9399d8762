using System;
using System.Collections.Generic;

// Key pair (key, iv) each table is encrypted with; TableBuilder uses the same pairs.
public static class ParseInfo
{
    public static Dictionary<eTable, string[]> AddressDic { get; } = makeAddressDic();

    static Dictionary<eTable, string[]> makeAddressDic()
    {
        var dic = new Dictionary<eTable, string[]>();
        foreach (eTable table in Enum.GetValues(typeof(eTable)))
        {
            dic.Add(table, new string[] { table.ToString().ToUpperInvariant() + "_TABLE_KEY_1", table.ToString().ToUpperInvariant() + "_TABLE_KEY_2" });
        }
        return dic;
    }
}
