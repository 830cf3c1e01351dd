/*
 * Holds one race's replay: the character, theme and finishing time, a timed list of input events,
 * and the racer's name and country. Code builds a record with Init and AddNode or InsertNode, then
 * SetToParseObject writes it to the first row of the given class owned by the current user,
 * creating that row if there is none. GetFromParseObject reads a row back, and an asynchronous
 * user fetch fills in the name and country afterwards. Both the record and each Node round-trip
 * through Unity's JsonUtility, and Parse rows store nodes as a list of per-node JSON strings.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

using Parse;
using System.Threading.Tasks;


[Serializable]
public class SingleRaceHandleData
{
    public int character;
    public int themeId;
    public List<Node> nodes;

    public string playerName;
    public string coutryCode;
    public int time;

    [Serializable]
    public class Node
    {
        public float time;
        public Type type;

        public Node()
        {
        }

        public Node(float time, Type type)
        {
            this.time = time;
            this.type = type;
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this);
        }

        /// <summary>
        /// Overwrites this instance in place and returns it, so new Node().Parse(json) builds a
        /// node in one expression. Fields absent from the JSON keep their current values.
        /// </summary>
        public Node Parse(string json)
        {
            JsonUtility.FromJsonOverwrite(json, this);
            return this;
        }
    }

    public enum Type
    {
        SwipeUp,
        SwipeDown,
        SwipeLeft,
        SwipeRight,
        StartSprint,
        EndSprint,
        StartSpeedup,
        EndSpeedup,
        StartSpeeddown,
        EndSpeeddown,
        OnHalo,
    }

    public SingleRaceHandleData()
    {
        nodes = new List<Node>();
    }

    public void GetFromParseObject(ParseObject po, Action<Task<ParseUser>> callback = null)
    {
        if (po == null)
        {
            Debug.LogError("ParseObject is null.");
            return;
        }

        character = po.Get<int>("characterType");
        themeId = po.Get<int>("themeId");
        time = po.Get<int>("time");

        // Each entry must be a JSON string produced by Node.ToJson. The cast throws for any entry
        // of another type, and then nodes is left partly filled.
        IList<object> nodesData = po.Get<List<object>>("nodes");
        nodes = new List<Node>();
        for(int i = 0; i < nodesData.Count; ++i)
        {
            nodes.Add(new Node().Parse((string)nodesData[i]));
        }

        ParseUser user = po.Get<ParseUser>("user");
        // playerName and coutryCode are set only inside this continuation, after
        // GetFromParseObject has returned, and only when the fetch succeeds. The callback runs
        // after that either way and receives the fetch task.
        user.FetchIfNeededAsync().ContinueWith(t => {
            if (!t.IsFaulted && !t.IsCanceled)
            {
                coutryCode = user.Get<string>("Country");
                playerName = user.Username;
            }
            if(callback != null)
                callback(t);
        });
    }

    public void SetToParseObject(string rankTag, Action<Task> continueWith = null)
    {
        // Captured by the query continuation and set to the first matching row there.
        ParseObject po = null;
        var query = new ParseQuery<ParseObject>(rankTag)
            .WhereEqualTo("user", ParseController.Instance.User);
        query.FindAsync().ContinueWith(t => {
            if (t.IsFaulted || t.IsCanceled)
            {
                Debug.Log("ParseQuery " + rankTag + ": user");
            }
            else
            {
                var records = t.Result;
                // Keeps only the first returned record and ignores any duplicate rows for the same
                // user.
                foreach (ParseObject obj in records)
                {
                    if (po == null)
                    {
                        po = obj;
                    }
                    else
                    {
                        break;
                    }
                }


                // With no existing row, a new one is created and tied to the current user, so
                // later saves find and update it.
                if (po == null)
                {
                    po = new ParseObject(rankTag);
                    po["user"] = ParseController.Instance.User;
                }

                po["characterType"] = character;
                po["themeId"] = themeId;
                po["time"] = time;

                IList<object> nodesData = new List<object>();
                for(int i = 0; i < nodes.Count; ++i)
                {
                    nodesData.Add(nodes[i].ToJson());
                }
                po["nodes"] = nodesData;
                // Neither call waits for the save. continueWith only runs after a save attempt,
                // never when the query itself fails.
                if (continueWith != null)
                    po.SaveAsync().ContinueWith(continueWith);
                else
                    po.SaveAsync();
            }
        });
    }

    /// <summary>
    /// Reuses the existing list when there is one, so a record can be recorded again without a new
    /// allocation.
    /// </summary>
    public void Init()
    {
        if(nodes == null)
            nodes = new List<Node>();

        nodes.Clear();
    }

    public void AddNode(float time, Type type)
    {
        Node node = new Node(time, type);
        AddNode(node);
    }
    public void AddNode(Node node)
    {
        nodes.Add(node);
    }

    public void InsertNode(int id, float time, Type type)
    {
        Node node = new Node(time, type);
        InsertNode(id, node);
    }
    /// <summary>
    /// id may range from 0 to nodes.Count. List.Insert throws ArgumentOutOfRangeException outside
    /// that range.
    /// </summary>
    public void InsertNode(int id, Node node)
    {
        nodes.Insert(id, node);
    }

    public string ToJson()
    {
        return JsonUtility.ToJson(this);
    }

    /// <summary>
    /// Like Node.Parse, this overwrites fields in place. Fields missing from the JSON keep their
    /// old values.
    /// </summary>
    public SingleRaceHandleData Parse(string json)
    {
        JsonUtility.FromJsonOverwrite(json, this);
        return this;
    }
}
