using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[CollectionDefinition("engine")]
public class EngineCollection { }

/// <summary>Starts the scene as the start does, on a fresh save folder.</summary>
public static class Play
{
	public static string Start(bool freshSave = true)
	{
		Engine.Reset();
		if (freshSave)
		{
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "runner-test-" + Path.GetRandomFileName());
		}
		// A second scene in one process is a new start of the game: the boot's run-once flag and the
		// game's private singletons are cleared, so each loads anew.
		typeof(GlobalInit).GetField("hasExcuted", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		foreach (System.Type type in typeof(Game).Assembly.GetTypes())
		{
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			{
				if (f.FieldType == type && !f.IsInitOnly) f.SetValue(null, null);
			}
		}
		PlayerPrefsReload();
		Scene.Build();
		Host.Frames(1);
		return Application.persistentDataPath;
	}

	static void PlayerPrefsReload()
	{
		typeof(PlayerPrefs).GetMethod("Reload", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
	}
}

// Boot and the main menu.
[Collection("engine")]
public class BootTests
{
	[Fact]
	public void BootCopiesGhostFilesOnceAndKeepsFirstInstallDate()
	{
		string save = Play.Start();
		Host.Frames(30);
		Assert.Equal(20, Directory.GetFiles(Path.Combine(save, "Races")).Length);
		Assert.Equal(1, PlayerPrefs.GetInt("CopyStreamingToPersistent"));
		Assert.True(Characters.characterOrder.Count > 0);
		System.DateTime first = GameDataInfo.Instance.firstInstallDate;

		Engine.Quit();
		Directory.Delete(Path.Combine(save, "Races"), true);
		Play.Start(false);
		Host.Frames(30);
		Assert.False(Directory.Exists(Path.Combine(save, "Races")));
		Assert.Equal(first, GameDataInfo.Instance.firstInstallDate);
	}

	[Fact]
	public void MenuShowsWithStagedCameraAndIdleClips()
	{
		Play.Start();
		Host.Frames(60);
		Assert.Equal("MainMenuUI", UIScreenController.Instance.GetTopScreenName());
		Assert.True(Game.Instance.IsInTopMenu.Value);
		Assert.True(CharacterCamera.Instance.transform.parent.GetComponent<Animation>()["menuIdle"].enabled);
		Assert.Contains("UI Root/DailyRewardsPopup", Host.Show());
		Animation character = Character.Instance.characterModel.characterAnimation;
		Assert.True(character["idle_rummage"].enabled || character["idle_look"].enabled);

		// With a single idle clip, that clip plays again once it ends (2 s).
		TopMenuAnimations menu = Game.Instance.topMenu;
		menu.StopPlayIdleRummagesAnimation();
		Host.Frames(2);
		menu.idelRummages.RemoveAt(1);
		menu.StartPlayIdleRummagesAnimation();
		Host.Frames(150);
		Assert.True(character["idle_rummage"].enabled);
	}
}
