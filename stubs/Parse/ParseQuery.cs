// Stand-in for the Parse client SDK (the game's race-record backend): ParseQuery, run against the
// store's data file. Queries are immutable: each constraint returns a new query, as in Parse.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		/// <summary>The server's limit when a query sets none.</summary>
		const int DefaultLimit = 100;

		readonly string className;
		readonly List<Func<Dictionary<string, object>, bool>> filters;
		readonly int skip;
		readonly int limit;
		/// <summary>The key the results are sorted by (ascending), or null for insertion order.</summary>
		readonly string order;

		public ParseQuery(string className) : this(className, new List<Func<Dictionary<string, object>, bool>>(), 0, DefaultLimit, null)
		{
		}

		ParseQuery(string className, List<Func<Dictionary<string, object>, bool>> filters, int skip, int limit, string order)
		{
			this.className = className;
			this.filters = filters;
			this.skip = skip;
			this.limit = limit;
			this.order = order;
		}

		ParseQuery<T> Where(Func<Dictionary<string, object>, bool> filter)
		{
			return new ParseQuery<T>(className, new List<Func<Dictionary<string, object>, bool>>(filters) { filter }, skip, limit, order);
		}

		/// <summary>A null value matches rows where the key is missing or null.</summary>
		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			return Where(row => ParseStore.ValuesEqual(ParseStore.Get(row, key), value));
		}

		public ParseQuery<T> WhereExists(string key)
		{
			return Where(row => ParseStore.Get(row, key) != null);
		}

		public ParseQuery<T> WhereLessThan(string key, object value)
		{
			return Where(row => ParseStore.Compare(ParseStore.Get(row, key), value) < 0);
		}

		public ParseQuery<T> WhereGreaterThan(string key, object value)
		{
			return Where(row => ParseStore.Compare(ParseStore.Get(row, key), value) > 0);
		}

		public ParseQuery<T> Skip(int count)
		{
			return new ParseQuery<T>(className, filters, skip + count, limit, order);
		}

		public ParseQuery<T> Limit(int count)
		{
			return new ParseQuery<T>(className, filters, skip, count, order);
		}

		public ParseQuery<T> OrderBy(string key)
		{
			return new ParseQuery<T>(className, filters, skip, limit, key);
		}

		bool Matches(Dictionary<string, object> row)
		{
			return filters.All(f => f(row));
		}

		/// <summary>Counts every match; skip and limit do not apply.</summary>
		public Task<int> CountAsync()
		{
			return ParseStore.Run(() => ParseStore.Count(className, Matches));
		}

		/// <summary>Equal keys keep insertion order.</summary>
		public Task<IEnumerable<T>> FindAsync()
		{
			return ParseStore.Run(() =>
			{
				IEnumerable<ParseObject> found = ParseStore.Find(className, Matches);
				if (order != null)
				{
					found = found.OrderBy(po => ParseStore.Get(po.data, order), Comparer<object>.Create((a, b) => ParseStore.Compare(a, b) ?? 0));
				}
				return (IEnumerable<T>)found.Skip(skip).Take(limit).Cast<T>().ToList();
			});
		}

		/// <summary>Fails with a ParseException when nothing matches.</summary>
		public Task<T> FirstAsync()
		{
			return ParseStore.Run(() =>
			{
				T first = Limit(1).FindAsync().GetAwaiter().GetResult().FirstOrDefault();
				if (first == null)
				{
					throw new ParseException("No results matched the query.");
				}
				return first;
			});
		}
	}
}
