// Stand-in for the Unity engine's immediate-mode GUI used in OnGUI. Nothing is drawn; the host types
// text into a field by its order in the frame's OnGUI pass, and picks a grid cell the same way.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static Color color = Color.white;
		static int field, grid;
		/// <summary>Text the host typed, by text field number, handed over at the next OnGUI pass.</summary>
		public static readonly Dictionary<int, string> typed = new Dictionary<int, string>();
		/// <summary>A grid choice the host made, by selection grid number.</summary>
		public static readonly Dictionary<int, int> picked = new Dictionary<int, int>();
		internal static void BeginFrame() { field = grid = 0; }

		public static void Label(Rect position, string text) { }
		public static string TextField(Rect position, string text)
		{
			string t;
			int n = field++;
			if (typed.TryGetValue(n, out t))
			{
				typed.Remove(n);
				return t;
			}
			return text;
		}
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			int p;
			int n = grid++;
			if (picked.TryGetValue(n, out p))
			{
				picked.Remove(n);
				return p;
			}
			return selected;
		}
	}
}
