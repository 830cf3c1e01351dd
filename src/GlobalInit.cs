/*
 * Runs one-time app startup: loads game data tables, initialises services and, on the first
 * launch, records the install date. It also copies race text files from the packaged streaming
 * assets into a Races folder under persistent data. One coroutine runs per id and counts processed
 * and successful files, while a driver coroutine waits on those counts and records success in
 * PlayerPrefs. CopyCountRate and Copying expose the copy's progress.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class GlobalInit : MonoBehaviour 
{
	public int streamingNumber = 10;

	private bool isCopying;
	private int copyCount;
	private int copyRight;

	public bool delete;
	
	private static bool hasExcuted = false;

	// Use this for initialization
	void Awake ()
	{
		// The static flag survives scene loads, so any later copy of this object removes itself
		// and the first one stays alive.
		if (hasExcuted) {
			Destroy (gameObject);
		}
		else {
			Application.targetFrameRate = 60;    
			DontDestroyOnLoad(gameObject);
			TasksData.LoadFiles();        
			Achievements.LoadFile();
			Upgrades.LoadFile();
			Characters.LoadFile();
			Chest.LoadFile();
			CharacterThemes.LoadFile();
			DailyLandingAwards.LoadFile();
			Helmets.Load();
			AudioListener.volume = 0;
			InAppManager.Init();
            Layers.Init();

			if (!GameDataInfo.Instance.isFirstOpenDay) {
				GameDataInfo.Instance.firstInstallDate = DateTime.UtcNow;
				GameDataInfo.Instance.isFirstOpenDay = true;
				TasksManager.Instance.PlayerDidThis(TaskTarget.HaveCharacters, 1, -1);
				GameDataInfo.Instance.SaveIfDirty();
			}

			isCopying = false;

			if (delete) 
			{
				PlayerPrefs.DeleteKey ("CopyStreamingToPersistent");
			}
			
			// The copy runs on each launch until one finishes with every file succeeding; the
			// delete toggle forces it to run again.
			if (PlayerPrefs.GetInt ("CopyStreamingToPersistent", 0) == 0) 
			{
				StartCoroutine (MoveStreamingToPersistentDataPath ());
			}
        
			hasExcuted = true;

            RiseSdk.Instance.Init();
            RiseSdk.Instance.enableBackHomeAd(true, "custom");
		}
	}

    void Start()
    {
        RiseSdk.Instance.UM_startLevel("start"); 
    }
	
	void OnApplicationQuit()
	{
        RiseSdk.Instance.UM_finishLevel("start"); 
		GameDataInfo.Instance.SaveIfDirty();		
	}

	string GetStreamingAssetsPathForWWW()
	{
		return "jar:file:///" + Application.dataPath + "!/assets/";
	}
	
	IEnumerator MoveStreamingToPersistentDataPath(int id)
	{
		string path = GetStreamingAssetsPathForWWW();
		string persistentPath = Application.persistentDataPath + "/Races";        	        
		if (!Directory.Exists(persistentPath)) 
		{
			Directory.CreateDirectory(persistentPath);
		}

		SingleRaceHandleData data = new SingleRaceHandleData();
		        
        for (int i = 0; i < streamingNumber; i++) 
        {
            // For id 1 and i 3 this requests time103.txt.
            string file = path + String.Format("{0}{1:00}.txt", String.Format("time{0}", id), i);
            WWW www = new WWW(file);
            yield return www;
            if (www.isDone && String.IsNullOrEmpty(www.error)) 
            {            	            	         	            	
            	data.Parse(www.text);
            	// The saved name comes from the parsed time, zero-padded to seven digits, e.g.
            	// time1_0000042 when the time is 42.
            	File.WriteAllBytes(persistentPath + String.Format("/{0}_{1:D7}", String.Format("time{0}", id), data.time), www.bytes);								
	            copyRight++;
            }
			copyCount++;	
        }  			
	}
	
	public IEnumerator MoveStreamingToPersistentDataPath()
	{
		copyCount = copyRight = 0;
		isCopying = true;
        for (int i = 0; i < 2; i++) 
        {    	                           
            StartCoroutine(MoveStreamingToPersistentDataPath(i + 1));
        }  	

		// copyCount also grows on failures, so this loop ends once both ids have tried every file.
		while(copyCount < 2 * streamingNumber)
		{
			yield return null;
		}

		isCopying = false;
		
		PlayerPrefs.SetInt("CopyStreamingToPersistent", copyRight != 2 * streamingNumber ? 0 : 1);
	}

	public float CopyCountRate
	{
		get
		{
			return (float)copyCount / (2 * streamingNumber);
		}
	}

	public bool Copying
	{
		get
		{
			return isCopying;
		}
	}

}
