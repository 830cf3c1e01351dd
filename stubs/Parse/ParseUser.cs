// Stand-in for the Parse client SDK (the game's race-record backend): ParseUser, accounts kept in
// the store's data file. Only the calls the game makes.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseUser : ParseObject
	{
		internal const string UserClassName = "_User";

		public ParseUser() : base(UserClassName)
		{
		}

		/// <summary>The user signed up or logged in last in this process.</summary>
		public static ParseUser CurrentUser { get; internal set; }

		public static ParseQuery<ParseUser> Query
		{
			get { return new ParseQuery<ParseUser>(UserClassName); }
		}

		public string Username
		{
			get { return data.ContainsKey("username") ? (string)data["username"] : null; }
			set { data["username"] = value; }
		}

		/// <summary>Kept by the store only; never read back.</summary>
		public string Password
		{
			set { data["password"] = value; }
		}

		/// <summary>Fails when the name is taken; otherwise saves the user and makes it the current user.</summary>
		public Task SignUpAsync(CancellationToken cancellationToken = default(CancellationToken))
		{
			if (cancellationToken.IsCancellationRequested)
			{
				return Task.FromCanceled(cancellationToken);
			}
			return ParseStore.Run(() =>
			{
				if (Query.WhereEqualTo("username", Username).CountAsync().GetAwaiter().GetResult() > 0)
				{
					throw new ParseException("Account already exists for this username.");
				}
				SaveAsync().GetAwaiter().GetResult();
				data.Remove("password");
				CurrentUser = this;
				return true;
			});
		}

		/// <summary>The stored user with that name and password becomes the current user; fails otherwise.</summary>
		public static Task<ParseUser> LogInAsync(string username, string password)
		{
			return ParseStore.Run(() =>
			{
				ParseUser user = ParseStore.FindUser(username, password);
				if (user == null)
				{
					throw new ParseException("Invalid username/password.");
				}
				CurrentUser = user;
				return user;
			});
		}
	}
}
