// Stand-in for the Parse client SDK (the game's race-record backend): the extension calls the game makes on ParseObject.
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseExtensions
	{
		/// <summary>Loads the fields of a pointer read from another object, if not loaded yet.</summary>
		public static Task<T> FetchIfNeededAsync<T>(this T obj) where T : ParseObject
		{
			return ParseStore.Run(() =>
			{
				if (!obj.isDataAvailable)
				{
					ParseStore.Fetch(obj);
				}
				return obj;
			});
		}
	}
}
