using UnityEngine;

public class DeviceInfo
{
	private static DeviceInfo _instance;

	public static DeviceInfo Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new DeviceInfo();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Retina-class screens: the long side has at least 960 pixels.
	/// </summary>
	public bool isHighres
	{
		get { return Mathf.Max(Screen.width, Screen.height) >= 960; }
	}
}
