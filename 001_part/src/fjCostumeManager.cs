/*
 * Keeps one costume per player slot as a JSON string, so procedural frog materials can be copied
 * out of and back into ProceduralMaterial instances across scene loads. GetInstance finds or
 * creates a single persistent component and always runs init, which fills eight empty slots once.
 * SavePlayerCostume serialises every procedural property of a material through CostumeToJson into
 * a slot. GetPlayerCostume decodes a slot, can swap the Special_outfit value, and hands the list
 * to JsonToCostume to write the values back. The JSON is an array of one-key objects, so
 * properties are matched by name, not by position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Hash = Boo.Lang.Hash;

[Serializable]
public class fjCostumeManager : MonoBehaviour
{
	/// <summary>
	/// Cached singleton; GetInstance refills it when it is unset or the object was destroyed, since
	/// Unity's bool conversion treats a destroyed object as false.
	/// </summary>
	[NonSerialized]
	public static fjCostumeManager instance;
	
	protected bool isInited;
	
	/// <summary>
	/// Slots indexed by player number; an empty string marks a slot with no saved costume.
	/// </summary>
	protected List<string> playerCostumes;

	public static fjCostumeManager GetInstance()
	{
		// Lookup order: the cached field, any live component in the loaded scenes, a component on
		// an object named _fjCostumeManager, and finally a new component on that object, which is
		// created if needed.
		if(!instance)
		{
			instance = (fjCostumeManager) UnityEngine.Object.FindObjectOfType(typeof(fjCostumeManager));
			if(!instance)
			{
				GameObject container = GameObject.Find("_fjCostumeManager");
				if(container == null)
				{
					container = new GameObject("_fjCostumeManager");
				}

				instance = (fjCostumeManager) container.GetComponent(typeof(fjCostumeManager));
				if(!instance)
				{
					instance = (fjCostumeManager)container.AddComponent(typeof(fjCostumeManager));
				}
			}
		}
		// Runs on every call, but the isInited guard means only the first call does any work.
		instance.init();
		return instance;
	}
	
	public virtual void init()
	{
		if(isInited)
			return;		
		
		isInited = true;
		playerCostumes = new List<string>();
		// Fixed at eight slots, so player numbers 0 to 7 are valid; the list indexer in
		// SavePlayerCostume throws ArgumentOutOfRangeException for any other number.
		for(int i =0; i < 8; i++)
		{
			string testCostume = string.Empty;
			playerCostumes.Add(testCostume);
		}
		// Keeps the manager and its saved costumes alive when a new scene loads.
		DontDestroyOnLoad(this.gameObject);
	}

	public virtual void SavePlayerCostume(ProceduralMaterial substance, int playerNum)
	{
		string costumeJson = CostumeToJson(substance);
		Debug.Log("set costume " + playerNum + " " + costumeJson);
		playerCostumes[playerNum] = costumeJson;
	}

	public virtual void GetPlayerCostume(ProceduralMaterial substance,int  playerNum, string overrideOutfit)
	{
		Debug.Log("get costume " + playerNum + " " + substance);
		int i = playerNum;

		// Out-of-range player numbers and empty slots leave the material untouched instead of
		// throwing.
		if(i >= 0 && i < playerCostumes.Count)
		{
			string costume = playerCostumes[i];
			if(costume == string.Empty)
				return;
			ArrayList arrayCostume = (ArrayList)MiniJSON.jsonDecode(costume);

			// The literal "non" means no override. Any other string replaces the value of each
			// Special_outfit entry with an enum object naming that option, so an override of "A"
			// becomes {"enum": "A"}, the form JsonToCostume reads.
			if(overrideOutfit != "non")
			{
				for(int j = 0; j < arrayCostume.Count; j++)
				{
					Hashtable c = arrayCostume[j] as Hashtable;
					if(c.ContainsKey("Special_outfit"))
					{
						c["Special_outfit"] = new Hash{{"enum", overrideOutfit}};
						arrayCostume[j] = c;
					}
				}
			}

			JsonToCostume(substance, arrayCostume);
		}
	}

	public virtual void GetPlayerCostume(ProceduralMaterial substance,int  playerNum)
	{
		GetPlayerCostume(substance, playerNum, "non");
	}

	public virtual void JsonToCostume (ProceduralMaterial substance, ArrayList costume)
	{
		ProceduralPropertyDescription[] pd = substance.GetProceduralPropertyDescriptions();
		// Walks the material's current properties, finds the saved entry with the same name,
		// parses its stored value and sets it only when it differs from the live value.
		for (int i= 0; i < pd.Length; i++) 
		{			
			ProceduralPropertyDescription op = pd[i];
			// Properties named here, from $randomseed to rightLeg, are never restored and keep the
			// material's current values.
			switch(op.name)
			{
				case "$randomseed": continue;
				case "hue": continue;
				case "LightNess": continue;
				case "Saturation": continue;
				case "eye_HighlightShape": continue;
				case "eye_HighlightSize": continue;
					
				case "head": continue;
				case "leftArm": continue;
				case "rightArm": continue;
				case "leftLeg": continue;
				case "rightLeg": continue;			

			}
			Debug.Log("rebuild "+ op.name);

			bool exists = false;
			Hashtable data = null;

			// Linear search over all entries; if several entries hold the name, the last one wins.
			// A property with no saved entry is left alone.
			for(int j = 0; j < costume.Count; j++)
			{
				Hashtable g = costume[j] as Hashtable;
				if(g.ContainsKey(op.name))
				{
					data = (Hashtable)costume[j];
					exists = true;
				}
			}
			if(exists == false)
			{
				continue;
			}
			switch(op.type)
			{
			case ProceduralPropertyType.Boolean: 

				bool b01 = substance.GetProceduralBoolean(op.name);
				bool b02 = b01;
				// MiniJSON returns values as objects, so they are turned into text and parsed.
				// Parse throws if the text is not a valid bool or float.
				b01 =  bool.Parse(data[op.name].ToString());
				if(b01 != b02)
			    	substance.SetProceduralBoolean(op.name, b01);
				break;
				
			case ProceduralPropertyType.Float:
				float f01 = substance.GetProceduralFloat(op.name);
				float f02 = f01;
				f01 = Single.Parse(data[op.name].ToString());


				if(f02 != f01)
					substance.SetProceduralFloat(op.name, f01);
				break;
				
				case ProceduralPropertyType.Vector2:
				case ProceduralPropertyType.Vector3:
				case ProceduralPropertyType.Vector4:	

				// Vectors are restored only when the property declares a range. Only the first 2,
				// 3 or 4 items of the "vector" list are read, so any remaining components keep
				// their current values.
				if(op.hasRange)
				{
					int numComponents = 4;
					if(op.type == ProceduralPropertyType.Vector2)
						numComponents = 2;
					if(op.type == ProceduralPropertyType.Vector3)
						numComponents = 3;

					Vector4 v01 = substance.GetProceduralVector(op.name);
					Vector4 v02 = v01;


					Hashtable h = data[op.name] as Hashtable;
					ArrayList al = h["vector"] as ArrayList;
					for(int j = 0; j < numComponents; j++)
					{
						v01[j] = Single.Parse(al[j].ToString());
					}
		
					if(v01 != v02)
						substance.SetProceduralVector(op.name, v01);
				}
					break;

				case ProceduralPropertyType.Color3:
				case ProceduralPropertyType.Color4:
					Color c01;
					// Color3 reads three entries and keeps the current alpha; Color4 reads all
					// four.
					int numComponentsC = op.type == ProceduralPropertyType.Color3 ? 3 : 4;

					c01 = substance.GetProceduralColor(op.name);
					Color c02 = c01;
					ArrayList cl = ((Hashtable)data[op.name])["color"] as ArrayList;
					for(int j = 0; j < numComponentsC; j++)
					{
						c01[j] = Single.Parse(cl[j].ToString());
					}
					
					if(c01 != c02)
						substance.SetProceduralColor(op.name, c01);
				
					break;
					
				case ProceduralPropertyType.Enum:
					int e01 = substance.GetProceduralEnum(op.name);
					int e02 = e01;
					string[] enumOptions = op.enumOptions;


					Hashtable g = data[op.name] as Hashtable;
					object aa = g["enum"];
					// Non-string enum values are coerced to text before they are compared with the
					// option names.
					if(!(aa is string)) aa = RuntimeServices.Coerce(aa, typeof(string));
					string value = (string)aa;


					// Finds the index of the option whose name matches. Options [A, B, C] with
					// saved "C" give index 2. With no match, e01 keeps the current index and
					// nothing is set.
					int count = 0;
					foreach(string description in enumOptions)
					{
						if(description == value)
							e01 = count;
						count++;
					}
					if(e01 != e02)
					{
						substance.SetProceduralEnum(op.name, e01);
					}
					break;
			}
		}
		Debug.Log("rebuild");
	}
	
	

	/// <summary>
	/// Builds a JSON array with one {name: value} object per procedural property; vectors nest as
	/// {"vector": [...]}, colours as {"color": [...]} and enums as {"enum": optionName}.
	/// </summary>
	public virtual string CostumeToJson(ProceduralMaterial substance)
	{		
		Debug.Log("Clicked the image");

		// Every property is written, including the ones JsonToCostume skips, so a restore applies
		// only part of what was saved.
		ProceduralPropertyDescription[] pd = substance.GetProceduralPropertyDescriptions();
		ArrayList members = new ArrayList();
		for(int i = 0; i < pd.Length; i++)
		{
			ProceduralPropertyDescription op = pd[i];
			Debug.Log(op.name + " " + op.type);

			switch(op.type)
			{
			case ProceduralPropertyType.Boolean: 
				bool b01 = substance.GetProceduralBoolean(op.name);
				members.Add(new Hash(){{op.name, b01}});
				break;

			case ProceduralPropertyType.Float:
				float f01 = substance.GetProceduralFloat(op.name);
				members.Add(new Hash(){{op.name, f01}});
				break;

			case ProceduralPropertyType.Vector2:
			case ProceduralPropertyType.Vector3:
			case ProceduralPropertyType.Vector4:	


				int numComponents = 4;
				if(op.type == ProceduralPropertyType.Vector2)
					numComponents = 2;
				if(op.type == ProceduralPropertyType.Vector3)
					numComponents = 3;

				// Vectors are saved whether or not they have a range, unlike on restore.
				Vector4 v01 = substance.GetProceduralVector(op.name);
				ArrayList op1 = new ArrayList();
				for(int j = 0; j < numComponents; j++)
					op1.Add(v01[j]);

				members.Add(new Hash(){{op.name, new Hash{{"vector", op1}}}});
				break;

			case ProceduralPropertyType.Color3:
			case ProceduralPropertyType.Color4:
				Color c01;
				int numComponentsC = op.type == ProceduralPropertyType.Color3 ? 3 : 4;

				c01 = substance.GetProceduralColor(op.name);
				ArrayList op2 = new ArrayList();
				for(int j = 0; j < numComponentsC; j++)
					op2.Add(c01[j]);

				members.Add(new Hash(){{op.name, new Hash{{"color", op2}}}});

				break;
				
			case ProceduralPropertyType.Enum:
				int e01 = substance.GetProceduralEnum(op.name);
				string[] optionsEnum = op.enumOptions;


			
				// Stores the option name rather than the index, so a restore matches options by
				// name.
				members.Add(new Hash(){{op.name, new Hash{{"enum", optionsEnum[e01]}}}});
				
				break;

			}
			
			
		}
		
		// This encoded string is what SavePlayerCostume puts in a slot.
		string jsonCostume = MiniJSON.jsonEncode(members);
		Debug.Log("out put" + jsonCostume);
		return jsonCostume;
	}
	
	
	public virtual void Main ()
	{
		
	}
}
