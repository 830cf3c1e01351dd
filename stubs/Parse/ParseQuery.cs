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

		public ParseQuery(string className) : this(className, new List<Func<Dictionary<string, object>, bool>>(), 0, DefaultLimit)
		{
		}

		ParseQuery(string className, List<Func<Dictionary<string, object>, bool>> filters, int skip, int limit)
		{
			this.className = className;
			this.filters = filters;
			this.skip = skip;
			this.limit = limit;
		}

		ParseQuery<T> Where(Func<Dictionary<string, object>, bool> filter)
		{
			return new ParseQuery<T>(className, new List<Func<Dictionary<string, object>, bool>>(filters) { filter }, skip, limit);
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
			return new ParseQuery<T>(className, filters, skip + count, limit);
		}

		public ParseQuery<T> Limit(int count)
		{
			return new ParseQuery<T>(className, filters, skip, count);
		}

		bool Matches(Dictionary<string, object> row)
		{
			return filters.All(f => f(row));
		}

		/// <summary>Counts every match; skip and limit do not apply.</summary>
		public Task<int> CountAsync()
		{
			return Task.FromResult(ParseStore.Count(className, Matches));
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			IEnumerable<T> found = ParseStore.Find(className, Matches).Skip(skip).Take(limit).Cast<T>().ToList();
			return Task.FromResult(found);
		}

		/// <summary>Fails with a ParseException when nothing matches.</summary>
		public Task<T> FirstAsync()
		{
			T first = Limit(1).FindAsync().Result.FirstOrDefault();
			if (first == null)
			{
				return Task.FromException<T>(new ParseException("No results matched the query."));
			}
			return Task.FromResult(first);
		}
	}
}
