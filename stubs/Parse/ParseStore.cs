// Stand-in for the Parse client SDK (the game's race-record backend): the store that replaces the
// server, kept in one data file (GAME_PARSE_FILE, default ./parse.json) shared by every start on the
// machine: each call reads the file, each change writes it back. Rows keep their insertion order.
// Without the network (Application.internetReachability) every call fails, as a server call would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Parse
{
	public static class ParseStore
	{
		static readonly object sync = new object();
		static Dictionary<string, List<Dictionary<string, object>>> classes;

		static string FilePath
		{
			get { return Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_PARSE_FILE") ?? "parse.json"); }
		}

		/// <summary>Empties the store (deletes its file) and logs the current user out (for tests).</summary>
		public static void Reset()
		{
			lock (sync)
			{
				File.Delete(FilePath);
				ParseUser.CurrentUser = null;
			}
		}

		/// <summary>Reads the file anew, so rows that other starts wrote are seen; pointers come back as unfetched objects.</summary>
		static void Read()
		{
			if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
			{
				throw new ParseException("The network is unreachable.");
			}
			classes = new Dictionary<string, List<Dictionary<string, object>>>();
			if (!File.Exists(FilePath)) return;
			foreach (JProperty c in JObject.Parse(File.ReadAllText(FilePath)).Properties())
			{
				classes[c.Name] = c.Value.Select(row => ((JObject)row).Properties().ToDictionary(f => f.Name, f => FromJson(f.Value))).ToList();
			}
		}

		/// <summary>A call's result, or its failure in the task, as the SDK gives a server's error.</summary>
		internal static Task<T> Run<T>(Func<T> call)
		{
			try
			{
				return Task.FromResult(call());
			}
			catch (ParseException e)
			{
				return Task.FromException<T>(e);
			}
		}

		static void Write()
		{
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(classes.ToDictionary(c => c.Key, c => c.Value.Select(row => row.ToDictionary(f => f.Key, f => ToJson(f.Value)))), Formatting.Indented));
		}

		/// <summary>A pointer is written as Parse's REST API writes one.</summary>
		static object ToJson(object value)
		{
			ParseObject pointer = value as ParseObject;
			if (pointer != null) return new Dictionary<string, object> { { "__type", "Pointer" }, { "className", pointer.ClassName }, { "objectId", pointer.ObjectId } };
			return value is IList ? ((IList)value).Cast<object>().Select(ToJson).ToList() : value;
		}

		static object FromJson(JToken token)
		{
			if (token.Type == JTokenType.Array) return token.Select(FromJson).ToList();
			if (token.Type != JTokenType.Object) return ((JValue)token).Value;
			ParseObject pointer = ParseObject.Create((string)token["className"]);
			pointer.ObjectId = (string)token["objectId"];
			return pointer;
		}

		static List<Dictionary<string, object>> Rows(string className)
		{
			List<Dictionary<string, object>> rows;
			if (!classes.TryGetValue(className, out rows))
			{
				rows = classes[className] = new List<Dictionary<string, object>>();
			}
			return rows;
		}

		static Dictionary<string, object> Row(string className, string objectId)
		{
			return Rows(className).FirstOrDefault(r => (string)r["objectId"] == objectId);
		}

		internal static void Save(ParseObject po)
		{
			lock (sync)
			{
				Read();
				Dictionary<string, object> row = po.ObjectId == null ? null : Row(po.ClassName, po.ObjectId);
				if (row == null)
				{
					if (po.ObjectId == null)
					{
						po.ObjectId = "obj" + (classes.Values.Sum(rows => rows.Count) + 1).ToString("D7");
					}
					row = new Dictionary<string, object> { { "objectId", po.ObjectId } };
					Rows(po.ClassName).Add(row);
				}
				foreach (KeyValuePair<string, object> field in po.data)
				{
					row[field.Key] = field.Value is IList ? new List<object>(((IList)field.Value).Cast<object>()) : field.Value;
				}
				Write();
			}
		}

		/// <summary>New objects holding copies of the matching rows, in insertion order.</summary>
		internal static List<ParseObject> Find(string className, Func<Dictionary<string, object>, bool> match)
		{
			lock (sync)
			{
				Read();
				return Rows(className).Where(match).Select(row => Load(ParseObject.Create(className), row)).ToList();
			}
		}

		internal static int Count(string className, Func<Dictionary<string, object>, bool> match)
		{
			lock (sync)
			{
				Read();
				return Rows(className).Count(match);
			}
		}

		internal static ParseUser FindUser(string username, string password)
		{
			return (ParseUser)Find(ParseUser.UserClassName, row => Equals(Get(row, "username"), username) && Equals(Get(row, "password"), password)).FirstOrDefault();
		}

		internal static void Fetch(ParseObject po)
		{
			lock (sync)
			{
				Read();
				Dictionary<string, object> row = Row(po.ClassName, po.ObjectId);
				if (row == null)
				{
					throw new ParseException("Object not found.");
				}
				Load(po, row);
			}
		}

		/// <summary>Copies a row into po as a server reply would: no password, and pointers as unfetched objects.</summary>
		static ParseObject Load(ParseObject po, Dictionary<string, object> row)
		{
			po.ObjectId = (string)row["objectId"];
			po.isDataAvailable = true;
			foreach (KeyValuePair<string, object> field in row)
			{
				if (field.Key == "objectId" || field.Key == "password") continue;
				object value = field.Value;
				ParseObject pointer = value as ParseObject;
				if (pointer != null)
				{
					ParseObject shell = ParseObject.Create(pointer.ClassName);
					shell.ObjectId = pointer.ObjectId;
					shell.isDataAvailable = false;
					value = shell;
				}
				else if (value is IList)
				{
					value = new List<object>(((IList)value).Cast<object>());
				}
				po.data[field.Key] = value;
			}
			return po;
		}

		internal static object Get(Dictionary<string, object> row, string key)
		{
			object value;
			row.TryGetValue(key, out value);
			return value;
		}

		/// <summary>Objects are equal by class and id, numbers by value.</summary>
		internal static bool ValuesEqual(object a, object b)
		{
			if (a is ParseObject && b is ParseObject)
			{
				ParseObject pa = (ParseObject)a;
				ParseObject pb = (ParseObject)b;
				return ReferenceEquals(pa, pb) || (pa.ObjectId != null && pa.ObjectId == pb.ObjectId && pa.ClassName == pb.ClassName);
			}
			if (IsNumber(a) && IsNumber(b))
			{
				return Convert.ToDouble(a) == Convert.ToDouble(b);
			}
			return Equals(a, b);
		}

		/// <summary>Orders numbers by value and other values of one type by their own order; null when they cannot be compared.</summary>
		internal static int? Compare(object a, object b)
		{
			if (IsNumber(a) && IsNumber(b))
			{
				return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			}
			if (a is IComparable && b != null && a.GetType() == b.GetType())
			{
				return ((IComparable)a).CompareTo(b);
			}
			return null;
		}

		static bool IsNumber(object o)
		{
			return o is int || o is long || o is float || o is double || o is short || o is byte || o is decimal;
		}
	}
}
