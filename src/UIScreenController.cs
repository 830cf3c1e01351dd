using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lives on the UI root. Screens and popups are the root's child GameObjects, opened by name.
/// One without a UIBaseScreen is only activated and deactivated. Screens form a stack; popups
/// stack over the top screen, and queued popups wait until no popup is shown.
/// </summary>
public class UIScreenController : MonoBehaviour
{
	public const string MainMenuName = "MainMenuUI";
	public const string EndlessGameOverName = "EndlessGameoverUI";
	public const string RaceGameOverName = "RaceGameoverUI";

	public static UIScreenController Instance { get; private set; }

	public static bool isInstanced
	{
		get { return Instance != null; }
	}

	public UIRoot root;
	public Camera CameraOverlay2d;
	public Camera Camera3D;
	public bool GameIsFocused = true;

	private readonly List<string> screens = new List<string>();
	private readonly List<string> popups = new List<string>();
	private readonly Queue<string> queuedPopups = new Queue<string>();

	void Awake()
	{
		Instance = this;
		root = GetComponent<UIRoot>();
	}

	void OnApplicationFocus(bool focus)
	{
		GameIsFocused = focus;
	}

	public bool CheckNetwork()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public string GetTopScreenName()
	{
		return screens.Count > 0 ? screens[screens.Count - 1] : "";
	}

	public void ShowMainMenu()
	{
		CloseAllPopups();
		if (screens.Count > 0)
		{
			HideObject(GetTopScreenName());
			screens.Clear();
		}
		OpenScreen(MainMenuName, false);
	}

	public void PushScreen(string name)
	{
		OpenScreen(name, false);
	}

	/// <summary>
	/// Replaces the top screen, but never the bottom one, so going back still reaches it.
	/// </summary>
	public void SwitchScreen(string name)
	{
		OpenScreen(name, true);
	}

	public void GoBack()
	{
		if (screens.Count > 1)
		{
			OpenScreen(screens[screens.Count - 2], false);
		}
	}

	/// <summary>
	/// A screen already in the stack is returned to, dropping the screens above it.
	/// </summary>
	void OpenScreen(string name, bool replaceTop)
	{
		string top = GetTopScreenName();
		if (top == name)
		{
			return;
		}
		if (screens.Count > 0)
		{
			HideObject(top);
			if (replaceTop && screens.Count > 1)
			{
				screens.RemoveAt(screens.Count - 1);
			}
		}
		int index = screens.IndexOf(name);
		if (index >= 0)
		{
			screens.RemoveRange(index, screens.Count - index);
		}
		screens.Add(name);
		ShowObject(name);
	}

	public void PushPopup(string name)
	{
		if (popups.Contains(name))
		{
			return;
		}
		popups.Add(name);
		ShowObject(name);
	}

	/// <summary>
	/// Shown at once when no popup is open, otherwise when the last open popup closes.
	/// </summary>
	public void QueuePopup(string name)
	{
		if (popups.Count == 0)
		{
			PushPopup(name);
		}
		else
		{
			queuedPopups.Enqueue(name);
		}
	}

	/// <summary>
	/// Closes the named popup, or the top one when no name is given.
	/// </summary>
	public void ClosePopup(string name = null)
	{
		if (name == null && popups.Count > 0)
		{
			name = popups[popups.Count - 1];
		}
		if (!popups.Remove(name))
		{
			return;
		}
		HideObject(name);
		if (popups.Count == 0 && queuedPopups.Count > 0)
		{
			PushPopup(queuedPopups.Dequeue());
		}
	}

	void CloseAllPopups()
	{
		queuedPopups.Clear();
		while (popups.Count > 0)
		{
			ClosePopup();
		}
	}

	public void EndlessGameOverTriggered()
	{
		CloseAllPopups();
		SwitchScreen(EndlessGameOverName);
	}

	public void RaceGameOverTriggered()
	{
		CloseAllPopups();
		SwitchScreen(RaceGameOverName);
	}

	public void ShowUnlockAnimationForCharacter(Characters.CharacterType type, int themeId)
	{
		CharacterTheme theme = CharacterThemes.GetThemeForCharacter(type, themeId);
		string title = theme != null ? theme.title : Characters.characterData[type].name;
		UISliderInController.Instance.QueueSlideIn(new UISliderInController.SlideIn(UISliderInController.SlideInType.Unlock, title + " unlocked!"));
	}

	/// <summary>
	/// Activates first so the screen's Awake has run before its Init and Show.
	/// </summary>
	void ShowObject(string name)
	{
		GameObject go = transform.Find(name).gameObject;
		go.SetActive(true);
		UIBaseScreen screen = go.GetComponent<UIBaseScreen>();
		if (screen != null)
		{
			if (!screen.IsInitialized)
			{
				screen.Init();
			}
			screen.Show();
		}
	}

	void HideObject(string name)
	{
		GameObject go = transform.Find(name).gameObject;
		UIBaseScreen screen = go.GetComponent<UIBaseScreen>();
		if (screen != null)
		{
			screen.Hide();
		}
		else
		{
			go.SetActive(false);
		}
	}
}
