// Replacement of the Bmob SDK (not the SDK itself): rows, their fields, queries, answers, errors and the
// debug log, with the members that the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using cn.bmob.exception;

namespace cn.bmob.io
{
    public class BmobTable
    {
        public string objectId { get; set; }
        public string createdAt { get; set; }
        public string updatedAt { get; set; }

        public virtual void readFields(BmobInput input)
        {
            objectId = input.getString("objectId");
            createdAt = input.getString("createdAt");
            updatedAt = input.getString("updatedAt");
        }

        public virtual void write(BmobOutput output, bool all)
        {
        }
    }

    public class BmobInt
    {
        readonly int value;

        public BmobInt(int value)
        {
            this.value = value;
        }
        public static implicit operator BmobInt(int value)
        {
            return new BmobInt(value);
        }
        public override string ToString()
        {
            return value.ToString();
        }
        internal int Get()
        {
            return value;
        }
    }

    public class BmobInput
    {
        readonly Dictionary<string, object> row;

        internal BmobInput(Dictionary<string, object> row)
        {
            this.row = row;
        }
        public string getString(string name)
        {
            return row.TryGetValue(name, out object v) ? (string)v : null;
        }
        public BmobInt getInt(string name)
        {
            return row.TryGetValue(name, out object v) ? new BmobInt((int)v) : null;
        }
        public List<T> getList<T>(string name)
        {
            return row.TryGetValue(name, out object v) ? new List<T>((List<T>)v) : null;
        }
    }

    // Fields left null are not written.
    public class BmobOutput
    {
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public void Put(string name, string value)
        {
            if (value != null)
            {
                fields[name] = value;
            }
        }
        public void Put<T>(string name, List<T> list)
        {
            if (list != null)
            {
                fields[name] = new List<T>(list);
            }
        }
        public void Put<T>(string name, BmobInt number)
        {
            if (number != null)
            {
                fields[name] = number.Get();
            }
        }
    }

    public class BmobQuery
    {
        readonly List<Func<Dictionary<string, object>, bool>> conditions = new List<Func<Dictionary<string, object>, bool>>();
        string orderKey;
        bool descending;
        int limit = int.MaxValue, skip;

        static bool Compare(Dictionary<string, object> row, string key, object value, Func<int, bool> test)
        {
            return row.TryGetValue(key, out object v) && test(Comparer.Default.Compare(v, value));
        }
        public void WhereEqualTo(string column, object value)
        {
            conditions.Add(row => Compare(row, column, value, c => c == 0));
        }
        public void WhereGreaterThan(string column, object value)
        {
            conditions.Add(row => Compare(row, column, value, c => c > 0));
        }
        public void WhereGreaterThanOrEqualTo(string column, object value)
        {
            conditions.Add(row => Compare(row, column, value, c => c >= 0));
        }
        public void OrderBy(string column)
        {
            orderKey = column;
            descending = false;
        }
        public void OrderByDescending(string column)
        {
            orderKey = column;
            descending = true;
        }
        public void Limit(int value)
        {
            limit = value;
        }
        public void Skip(int value)
        {
            skip = value;
        }

        internal List<Dictionary<string, object>> Apply(List<Dictionary<string, object>> rows)
        {
            IEnumerable<Dictionary<string, object>> found = rows.Where(row => conditions.All(c => c(row)));
            if (orderKey != null)
            {
                Func<Dictionary<string, object>, object> key = row => row.TryGetValue(orderKey, out object v) ? v : null;
                found = descending ? found.OrderByDescending(key, Comparer<object>.Default) : found.OrderBy(key, Comparer<object>.Default);
            }
            return found.Skip(skip).Take(limit).ToList();
        }
    }
}

namespace cn.bmob.response
{
    public class CreateCallbackData
    {
        public string objectId, createdAt;
    }

    public class UpdateCallbackData
    {
        public string updatedAt;
    }

    public class QueryCallbackData<T>
    {
        public List<T> results;
    }
}

namespace cn.bmob.exception
{
    public class BmobException : Exception
    {
        public BmobException(string message) : base(message)
        {
        }
    }
}

namespace cn.bmob.http
{
    public delegate void BmobCallback<T>(T response, BmobException exception);
}

namespace cn.bmob.tools
{
    public static class BmobDebug
    {
        public enum Level
        {
            NONE,
            TRACE
        }

        public static Level level;
        static Action<object> logger;

        public static void Register(Action<object> logger)
        {
            BmobDebug.logger = logger;
        }

        internal static void T(string message)
        {
            if (logger != null && level == Level.TRACE)
            {
                logger("[Bmob] " + message);
            }
        }
    }
}
