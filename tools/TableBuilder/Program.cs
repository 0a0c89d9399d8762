using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Encryption;

// TableBuilder <csv folder> <output folder>: writes <output>/<table>.txt for every eTable,
// each table encrypted with its ParseInfo keys, and the Index listing the SHA1 of each plain table.
class Program
{
    static void Main(string[] args)
    {
        Directory.CreateDirectory(args[1]);
        var index = new List<string>() { "Table;SHA1" };
        foreach (eTable table in Enum.GetValues(typeof(eTable)))
        {
            if (table == eTable.Index) continue;
            string plain = File.ReadAllText(Path.Combine(args[0], table + ".csv"));
            index.Add(table + ";" + write(args[1], table, plain));
        }
        write(args[1], eTable.Index, string.Join("\n", index));
    }

    static string write(string dir, eTable table, string plain)
    {
        string[] keys = ParseInfo.AddressDic[table];
        var enc = Encrypt.EncodeEncryptPKCS7Padding(plain, keys[0], keys[1]);
        File.WriteAllText(Path.Combine(dir, table + ".txt"), enc[ENCODEKEY.Content], new UTF8Encoding(false));
        return enc[ENCODEKEY.Hash];
    }
}
