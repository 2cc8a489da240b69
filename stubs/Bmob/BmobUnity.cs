// Replacement of the Bmob SDK (not the SDK itself): the component that the game's objects carry. Each
// request is carried out on the in-process store at once, and its answer comes from this component's
// Update on a later frame, as a network reply would.
using System;
using System.Collections.Generic;
using cn.bmob.exception;
using cn.bmob.http;
using cn.bmob.io;
using cn.bmob.json;
using cn.bmob.response;
using cn.bmob.tools;
using UnityEngine;

namespace cn.bmob.api
{
    public class BmobUnity : MonoBehaviour
    {
        readonly List<KeyValuePair<int, Action>> replies = new List<KeyValuePair<int, Action>>();

        void Update()
        {
            KeyValuePair<int, Action> reply;
            while ((reply = replies.Find(r => r.Key < Time.frameCount)).Value != null)
            {
                replies.Remove(reply);
                reply.Value();
            }
        }

        void Reply(string request, Action answer)
        {
            BmobDebug.T(request);
            replies.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
        }

        static T Read<T>(Dictionary<string, object> row) where T : BmobTable, new()
        {
            T result = new T();
            result.readFields(new BmobInput(row));
            return result;
        }

        public void Create(string tableName, BmobTable data, BmobCallback<CreateCallbackData> callback)
        {
            BmobOutput output = new BmobOutput();
            data.write(output, true);
            Dictionary<string, object> row = BmobStore.Insert(tableName, output.fields);
            Reply("create " + tableName, () => callback(new CreateCallbackData { objectId = (string)row["objectId"], createdAt = (string)row["createdAt"] }, null));
        }

        public void Find<T>(string tableName, BmobQuery query, BmobCallback<QueryCallbackData<T>> callback) where T : BmobTable, new()
        {
            List<T> results = query.Apply(BmobStore.Table(tableName)).ConvertAll(Read<T>);
            Reply("find " + tableName, () => callback(new QueryCallbackData<T> { results = results }, null));
        }

        public void Get<T>(string tableName, string objectId, BmobCallback<T> callback) where T : BmobTable, new()
        {
            Dictionary<string, object> row = BmobStore.Row(tableName, objectId);
            T result = row == null ? null : Read<T>(row);
            Reply("get " + tableName + " " + objectId, () => callback(result, row == null ? new BmobException("object not found for " + objectId) : null));
        }

        // Changes only the fields that the given row sets.
        public void Update(string tableName, string objectId, BmobTable data, BmobCallback<UpdateCallbackData> callback)
        {
            Dictionary<string, object> row = BmobStore.Row(tableName, objectId);
            if (row != null)
            {
                BmobOutput output = new BmobOutput();
                data.write(output, false);
                foreach (KeyValuePair<string, object> field in output.fields)
                {
                    row[field.Key] = field.Value;
                }
                row["updatedAt"] = BmobStore.Now();
            }
            Reply("update " + tableName + " " + objectId, () => callback(row == null ? null : new UpdateCallbackData { updatedAt = (string)row["updatedAt"] },
                row == null ? new BmobException("object not found for " + objectId) : null));
        }

        // Cloud code lives on the real server; here the function answers success, unless a test took
        // it down, and changes no row.
        public void Endpoint<T>(string eMethod, BmobCallback<T> callback)
        {
            Reply("endpoint " + eMethod, () => callback(default(T), BmobStore.cloudCodeDown ? new BmobException("network unavailable") : null));
        }
    }
}
