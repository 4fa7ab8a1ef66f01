/*
 * Applies scene settings on start and after each level load: terrain detail from the current
 * quality level, then a JSON settings profile. LoadSettings reads a default profile from
 * Resources, prefers a copy saved in PlayerPrefs, and passes it to ApplySceneSettings.
 * ApplySceneSettings acts only on the FPS display and player-vs-player entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class fjSceneCustomization : MonoBehaviour
{	
	public IEnumerator Start()
	{
		CheckQualitySettings();
		yield return new WaitForEndOfFrame();
		LoadSettings();
	}

	public IEnumerator OnLevelWasLoaded(int level)
	{
		yield return new WaitForEndOfFrame();
		LoadSettings();
	}
	
	public virtual void LoadSettings()
	{
		fjCameraManager.GetInstance().init();
		Debug.Log("load settings");
		//load default settings
		string profile = PlayerPrefs.GetString("settingsProfile", "ingamesettings_23");
		string configPath = PlayerPrefs.GetString("settingsProfilePath", "settings/default");

		TextAsset jsonAsset = Resources.Load(configPath) as TextAsset;
		string json = jsonAsset.text;
		
		string savedSettings = PlayerPrefs.GetString(profile, string.Empty);
		if(savedSettings != string.Empty)
			json = savedSettings;
		
		Hashtable config = MiniJSON.jsonDecode(json) as Hashtable;
				
		ApplySceneSettings(config);
	}
	
	public virtual void CheckQualitySettings()
	{
		Debug.Log("check quality Settings");
		string[] names = null;
		
		names = QualitySettings.names;
		// Maps quality level names to terrain heightmap pixel error. Lower values draw terrain
		// with more detail, and unknown names get 10.
		string qualityName = names[QualitySettings.GetQualityLevel()];
		
		if(Terrain.activeTerrain)
		{
			switch(qualityName)
			{
			case "RaccoonCity":
				Terrain.activeTerrain.heightmapPixelError = 60;
			break;
			case "LowFi":
				Terrain.activeTerrain.heightmapPixelError = 30;
			break;
			case "Great":
				Terrain.activeTerrain.heightmapPixelError = 10;
			break;
			case "Frogtastic":
				Terrain.activeTerrain.heightmapPixelError = 10;
			break;			
			case "Ultron":
				Terrain.activeTerrain.heightmapPixelError = 5;
			break;
			default:
				Terrain.activeTerrain.heightmapPixelError = 10;
			break;
			}
		}
	}
	
	public virtual void ApplySceneSettings(Hashtable config)
	{
		if(!RuntimeServices.EqualityOperator(config["settings"], null))
		{
			
			// Expects {"settings": [{"name", "value", "description"}, ...]}; a missing or empty
			// list applies nothing.
			ArrayList members = config["settings"] as ArrayList;
			if(!RuntimeServices.EqualityOperator(members, null) && members.Count > 0)
			{
				
				for(int i = 0; i < members.Count ; i++)
				{
					Hashtable item = members[i] as Hashtable;
					
					// An entry is applied only when it has both a value and a description; names
					// other than the two below are ignored.
					if(!RuntimeServices.EqualityOperator(item["value"], null) && !RuntimeServices.EqualityOperator(item["description"], null))
					{
						string setting = item["name"].ToString();
						
						switch(setting)
						{
							case "showfpsToggle":
								// Stored as 1 or 0 under ShowFPSInfo.
								PlayerPrefs.SetInt("ShowFPSInfo", (RuntimeServices.ToBool(item["value"]) == false ? 0 : 1));
							break;
							case "pvpToggle":
								fjFrogManager.GetInstance().SetCanKillPlayers(RuntimeServices.UnboxBoolean(item["value"]));
							break;
						}
					}
				}
			}
			
		}
	}

	public virtual void Main ()
	{
		
	}
}
