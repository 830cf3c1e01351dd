// Stand-in for the Parse client SDK (the game's race-record backend): ParseObject, kept in the
// store's data file instead of on a server. Only the calls the game makes.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseObject
	{
		readonly string className;
		internal Dictionary<string, object> data = new Dictionary<string, object>();
		/// <summary>False for a pointer read from another object until it is fetched.</summary>
		internal bool isDataAvailable = true;

		public ParseObject(string className)
		{
			this.className = className;
		}

		internal string ClassName
		{
			get { return className; }
		}

		/// <summary>Given by the store on the first save.</summary>
		internal string ObjectId { get; set; }

		public object this[string key]
		{
			get { return data[key]; }
			set { data[key] = value; }
		}

		/// <summary>The value converted to T, as numbers read back from a server come as long or double.</summary>
		public T Get<T>(string key)
		{
			object value = data[key];
			if (value is T || value == null) return (T)value;
			return (T)Convert.ChangeType(value, typeof(T));
		}

		/// <summary>Stores the fields (merged over the stored ones) and, first, any unsaved objects they point to.</summary>
		public Task SaveAsync()
		{
			return ParseStore.Run(() =>
			{
				foreach (object value in data.Values)
				{
					ParseObject pointer = value as ParseObject;
					if (pointer != null && pointer.ObjectId == null)
					{
						pointer.SaveAsync().GetAwaiter().GetResult();
					}
				}
				ParseStore.Save(this);
				return true;
			});
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}

		/// <summary>A new instance of the right kind for a stored class.</summary>
		internal static ParseObject Create(string className)
		{
			return className == ParseUser.UserClassName ? new ParseUser() : new ParseObject(className);
		}
	}
}
