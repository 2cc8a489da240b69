// Replacement of the Bmob cloud (not the cloud itself): its tables, in memory for the program's run.
// A row is a set of named values, as the cloud keeps a JSON object.
using System;
using System.Collections.Generic;

namespace cn.bmob.json
{
    public static class BmobStore
    {
        public static readonly Dictionary<string, List<Dictionary<string, object>>> tables = new Dictionary<string, List<Dictionary<string, object>>>();
        // For tests alone: the cloud functions fail, as when the network is unavailable.
        public static bool cloudCodeDown;

        public static List<Dictionary<string, object>> Table(string name)
        {
            if (!tables.ContainsKey(name))
            {
                tables[name] = new List<Dictionary<string, object>>();
            }
            return tables[name];
        }

        public static Dictionary<string, object> Row(string table, string objectId)
        {
            return Table(table).Find(row => (string)row["objectId"] == objectId);
        }

        public static Dictionary<string, object> Insert(string table, Dictionary<string, object> row)
        {
            row["objectId"] = Guid.NewGuid().ToString("N").Substring(0, 10);
            row["createdAt"] = row["updatedAt"] = Now();
            Table(table).Add(row);
            return row;
        }

        public static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
