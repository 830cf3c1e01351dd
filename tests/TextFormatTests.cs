/*
 * Checks three text formats: a player as name, rank, score and country joined by commas, a list of
 * players joined by semicolons, and a Color32 as four comma-separated bytes. Each test writes
 * values out, reads them back, and checks what short or bad input leaves behind.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The text formats of PlayerInfo, TopRunListAdapter and CharacterTheme colours.
public class TextFormatTests
{
	[Fact]
	public void PlayerListRoundTripsThroughItsText()
	{
		var list = new List<PlayerInfo>
		{
			new PlayerInfo { playerName = "Ann", rank = 1, highestScore = 900, coutryCode = "DE" },
			new PlayerInfo { playerName = "Bo", rank = 2, highestScore = 400, coutryCode = "FR" },
		};
		string text = new TopRunListAdapter(list).ToString();
		// Fields are joined by commas and players by semicolons, in list order.
		Assert.Equal("Ann,1,900,DE;Bo,2,400,FR", text);

		// An adapter made with a null list can still be filled from text.
		var back = new TopRunListAdapter(null);
		back.PopulateFromString(text);
		Assert.Equal(2, back.GetCount());
		Assert.Equal("Bo,2,400,FR", back.GetItem(1).ToString());

		// A name with a comma keeps the other fields in their places.
		var comma = new PlayerInfo();
		comma.PopulateFromString(new PlayerInfo { playerName = "Li, Wei", rank = 3, highestScore = 200, coutryCode = "CN" }.ToString());
		Assert.Equal(new object[] { "Li, Wei", 3, 200, "CN" }, new object[] { comma.playerName, comma.rank, comma.highestScore, comma.coutryCode });
	}

	[Fact]
	public void ShortPlayerPartsKeepDefaultsAndEmptyTextGivesNoPlayers()
	{
		var adapter = new TopRunListAdapter(null);
		// A part with too few fields leaves every field at its default rather than shifting
		// values, and the next part is still read.
		adapter.PopulateFromString("Ann,1;Bo,2,400,FR");
		Assert.Null(adapter.GetItem(0).playerName);
		Assert.Equal(400, adapter.GetItem(1).highestScore);

		// Empty text gives no players, and an empty list writes back as an empty string.
		adapter.PopulateFromString("");
		Assert.Equal(0, adapter.GetCount());
		Assert.Equal("", adapter.ToString());
	}

	[Fact]
	public void ThemeColoursReadBackAndBadPartsStayZero()
	{
		Color32 c = new Color32(10, 20, 30, 255);
		Assert.Equal("10,20,30,255", CharacterTheme.Color32ToString(c));
		Assert.Equal(c, CharacterTheme.StringToColor32("10,20,30,255"));
		// A part that is not a number, or is over 255, stays 0.
		Assert.Equal(new Color32(255, 0, 0, 255), CharacterTheme.StringToColor32("255,x,300,255"));
		// With fewer than four parts, every channel stays 0, alpha included.
		Assert.Equal(new Color32(), CharacterTheme.StringToColor32("1,2,3"));
	}
}
