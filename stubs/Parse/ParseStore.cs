// Stand-in for the Parse client SDK (the game's race-record backend): the in-memory store that
// replaces the server, shared by the whole process. Rows keep their insertion order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Parse
{
	public static class ParseStore
	{
		static readonly object sync = new object();
		static readonly Dictionary<string, List<Dictionary<string, object>>> classes = new Dictionary<string, List<Dictionary<string, object>>>();
		static int lastId;

		/// <summary>Empties the store and logs the current user out (for tests).</summary>
		public static void Reset()
		{
			lock (sync)
			{
				classes.Clear();
				ParseUser.CurrentUser = null;
			}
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
				Dictionary<string, object> row = po.ObjectId == null ? null : Row(po.ClassName, po.ObjectId);
				if (row == null)
				{
					if (po.ObjectId == null)
					{
						po.ObjectId = "obj" + (++lastId).ToString("D7");
					}
					row = new Dictionary<string, object> { { "objectId", po.ObjectId } };
					Rows(po.ClassName).Add(row);
				}
				foreach (KeyValuePair<string, object> field in po.data)
				{
					row[field.Key] = field.Value is IList ? new List<object>(((IList)field.Value).Cast<object>()) : field.Value;
				}
			}
		}

		/// <summary>New objects holding copies of the matching rows, in insertion order.</summary>
		internal static List<ParseObject> Find(string className, Func<Dictionary<string, object>, bool> match)
		{
			lock (sync)
			{
				return Rows(className).Where(match).Select(row => Load(ParseObject.Create(className), row)).ToList();
			}
		}

		internal static int Count(string className, Func<Dictionary<string, object>, bool> match)
		{
			lock (sync)
			{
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
