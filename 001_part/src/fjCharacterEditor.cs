using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// In-game window that edits a frog's procedural skin material and saves it as that player's
/// costume.
/// </summary>
[Serializable]
public class fjCharacterEditor : MonoBehaviour
{
	public Vector2 scrolling;

	private bool toggle;

	protected ProceduralMaterial substance;

	protected int currentPlayer = 1;

	protected bool isOuya;

	public GUISkin mySkin;

	public virtual void SwitchOn(ProceduralMaterial _substance, int _playerNum)
	{
		currentPlayer = _playerNum;
		substance = _substance;
		// The window only opens for a real ProceduralMaterial; the cursor is freed so the sliders
		// can be used.
		if ((bool)(substance as ProceduralMaterial))
		{
			if (Screen.lockCursor)
			{
				Screen.lockCursor = false;
				Screen.showCursor = true;
			}
			toggle = true;
		}
	}

	public virtual IEnumerator SwitchOff()
	{
		if (toggle)
		{
			// Saving waits until the end of the frame so the textures rebuilt by this frame's
			// edits are in place first.
			yield return new WaitForEndOfFrame();
			fjCostumeManager.GetInstance().SavePlayerCostume(substance, currentPlayer);
			Debug.Log((object)"commit changes");
		}
		toggle = false;
	}

	public virtual void OnGUI()
	{
		bool flag = true;
		GUI.skin = mySkin;
		// The window is drawn only while toggled on and a material is held.
		if (toggle == flag && (bool)(substance as ProceduralMaterial))
		{
			// Window is 220 wide, docked 30 pixels from the top and 250 from the right edge,
			// leaving 30 pixels above and below.
			Rect windowRect = new Rect(Screen.width - 250, 30f, 220f, Screen.height - 60);
			GUI.Window(0, windowRect, ProceduralPropertiesGUI, "Skin Properties");
		}
	}

	public virtual void SaveCurrentCostume()
	{
		Debug.Log((object)"Clicked the image");
		// Builds a list of single-entry hashes, one per property, keyed by property name.
		ProceduralPropertyDescription[] proceduralPropertyDescriptions = substance.GetProceduralPropertyDescriptions();
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < proceduralPropertyDescriptions.Length; i++)
		{
			ProceduralPropertyDescription proceduralPropertyDescription = proceduralPropertyDescriptions[i];
			ProceduralPropertyType type = proceduralPropertyDescription.type;
			Debug.Log((object)(proceduralPropertyDescription.name + " " + proceduralPropertyDescription.type));
			if (type == ProceduralPropertyType.Boolean)
			{
				bool proceduralBoolean = substance.GetProceduralBoolean(proceduralPropertyDescription.name);
				arrayList.Add(new Boo.Lang.Hash
				{
					{
						proceduralPropertyDescription.name,
						proceduralBoolean
					}
				});
				continue;
			}
			if (type == ProceduralPropertyType.Float)
			{
				float proceduralFloat = substance.GetProceduralFloat(proceduralPropertyDescription.name);
				arrayList.Add(new Boo.Lang.Hash
				{
					{
						proceduralPropertyDescription.name,
						proceduralFloat
					}
				});
				continue;
			}
			if (type == ProceduralPropertyType.Vector2 || type == ProceduralPropertyType.Vector3 || type == ProceduralPropertyType.Vector4)
			{
				int num = 4;
				if (type == ProceduralPropertyType.Vector2)
				{
					num = 2;
				}
				if (type == ProceduralPropertyType.Vector3)
				{
					num = 3;
				}
				Vector4 proceduralVector = substance.GetProceduralVector(proceduralPropertyDescription.name);
				ArrayList arrayList2 = new ArrayList();
				for (int j = 0; j < num; j++)
				{
					// Only the components the property actually has are written, for example two
					// for a Vector2.
					arrayList2.Add(proceduralVector[j]);
				}
				arrayList.Add(new Boo.Lang.Hash
				{
					{
						proceduralPropertyDescription.name,
						new Boo.Lang.Hash
						{
							{ "vector", arrayList2 }
						}
					}
				});
			}
			else if (type == ProceduralPropertyType.Color3 || type == ProceduralPropertyType.Color4)
			{
				int num = ((type != ProceduralPropertyType.Color3) ? 4 : 3);
				Color proceduralColor = substance.GetProceduralColor(proceduralPropertyDescription.name);
				arrayList.Add(new Boo.Lang.Hash
				{
					{
						proceduralPropertyDescription.name,
						proceduralColor
					}
				});
			}
			else if (type == ProceduralPropertyType.Enum)
			{
				int proceduralEnum = substance.GetProceduralEnum(proceduralPropertyDescription.name);
				string[] enumOptions = proceduralPropertyDescription.enumOptions;
				arrayList.Add(new Boo.Lang.Hash
				{
					{
						proceduralPropertyDescription.name,
						new Boo.Lang.Hash
						{
							{
								"enum",
								enumOptions[proceduralEnum]
							}
						}
					}
				});
			}
		}
		// The encoded text is only written to the log here.
		string arg = MiniJSON.jsonEncode(arrayList);
		Debug.Log((object)("out put" + arg));
	}

	public virtual void SaveWindowGUI(int windowId)
	{
		GUILayout.Label("Save Name");
		_ = GUILayout.TextField("costume", 20);
		GUILayout.Button("SaveCostume");
		if (GUILayout.Button("LoadCostume"))
		{
			string text = "_costume_profiles/frogs/_template";
			TextAsset textAsset = (TextAsset)Resources.Load(text);
			string text2 = textAsset.text;
			// The template is read from Resources and decoded, but the decoded list is not applied
			// to the material.
			ArrayList arrayList = (ArrayList)RuntimeServices.Coerce(MiniJSON.jsonDecode(text2), typeof(ArrayList));
		}
	}

	public virtual void ProceduralPropertiesGUI(int windowId)
	{
		scrolling = GUILayout.BeginScrollView(scrolling);
		ProceduralPropertyDescription[] proceduralPropertyDescriptions = substance.GetProceduralPropertyDescriptions();
		for (int i = 0; i < proceduralPropertyDescriptions.Length; i++)
		{
			ProceduralPropertyDescription proceduralPropertyDescription = proceduralPropertyDescriptions[i];
			string name = proceduralPropertyDescription.name;
			// These properties are left out of the window and cannot be changed here.
			if (name == "$randomseed" || name == "hue" || name == "LightNess" || name == "Saturation" || name == "eye_HighlightShape" || name == "eye_HighlightSize" || name == "head" || name == "leftArm" || name == "rightArm" || name == "leftLeg" || name == "rightLeg" || name == "debugspot")
			{
				continue;
			}
			ProceduralPropertyType type = proceduralPropertyDescription.type;
			if (type == ProceduralPropertyType.Boolean)
			{
				bool proceduralBoolean = (bool)(substance.GetProceduralBoolean(proceduralPropertyDescription.name) ? true : false);
				bool flag = proceduralBoolean;
				proceduralBoolean = GUILayout.Toggle(proceduralBoolean, proceduralPropertyDescription.name);
				// The material is only written when the value changes, so unchanged frames cause
				// no updates.
				if (proceduralBoolean != flag)
				{
					substance.SetProceduralBoolean(proceduralPropertyDescription.name, proceduralBoolean);
				}
			}
			else if (type == ProceduralPropertyType.Float)
			{
				float num = default(float);
				float num2 = default(float);
				if (proceduralPropertyDescription.hasRange)
				{
					num = proceduralPropertyDescription.maximum;
					num2 = proceduralPropertyDescription.minimum;
					GUILayout.Label(proceduralPropertyDescription.name);
				}
				else
				{
					// Floats with no declared range get a 0 to 9999 slider.
					num2 = 0f;
					num = 9999f;
					GUILayout.Label(proceduralPropertyDescription.name);
				}
				float proceduralFloat = substance.GetProceduralFloat(proceduralPropertyDescription.name);
				float num3 = proceduralFloat;
				proceduralFloat = GUILayout.HorizontalSlider(proceduralFloat, num2, num);
				if (proceduralFloat != num3)
				{
					substance.SetProceduralFloat(proceduralPropertyDescription.name, proceduralFloat);
				}
			}
			else if (type == ProceduralPropertyType.Vector2 || type == ProceduralPropertyType.Vector3 || type == ProceduralPropertyType.Vector4)
			{
				// Vectors with no declared range get no sliders at all.
				if (proceduralPropertyDescription.hasRange)
				{
					GUILayout.Label(proceduralPropertyDescription.name);
					int num4 = 4;
					if (type == ProceduralPropertyType.Vector2)
					{
						num4 = 2;
					}
					if (type == ProceduralPropertyType.Vector3)
					{
						num4 = 3;
					}
					Vector4 proceduralVector = substance.GetProceduralVector(proceduralPropertyDescription.name);
					Vector4 vector = proceduralVector;
					for (int j = 0; j < num4; j++)
					{
						proceduralVector[j] = GUILayout.HorizontalSlider(proceduralVector[j], proceduralPropertyDescription.minimum, proceduralPropertyDescription.maximum);
					}
					if (proceduralVector != vector)
					{
						substance.SetProceduralVector(proceduralPropertyDescription.name, proceduralVector);
					}
				}
			}
			else if (type == ProceduralPropertyType.Color3 || type == ProceduralPropertyType.Color4)
			{
				GUILayout.Label(proceduralPropertyDescription.name);
				int num4 = ((type != ProceduralPropertyType.Color3) ? 4 : 3);
				Color proceduralColor = substance.GetProceduralColor(proceduralPropertyDescription.name);
				Color color = proceduralColor;
				for (int k = 0; k < num4; k++)
				{
					// Each colour channel uses a 0 to 1 slider; Color3 leaves alpha untouched.
					proceduralColor[k] = GUILayout.HorizontalSlider(proceduralColor[k], 0f, 1f);
				}
				if (proceduralColor != color)
				{
					substance.SetProceduralColor(proceduralPropertyDescription.name, proceduralColor);
				}
			}
			else if (type == ProceduralPropertyType.Enum)
			{
				List<string> list = null;
				string text = null;
				int selBack = 0;
				GUILayout.Label(proceduralPropertyDescription.name);
				int num5 = substance.GetProceduralEnum(proceduralPropertyDescription.name);
				int num6 = num5;
				string[] enumOptions = proceduralPropertyDescription.enumOptions;
				// Only the listed outfits are offered; the grid shows the filtered list, so its
				// index must be mapped back to the full option list.
				if (proceduralPropertyDescription.name == "Special_outfit")
				{
					list = new List<string>();
					{
						foreach (string item in enumOptions)
						{
							text = item;
							switch (text)
							{
							case "none":
							case "BondFrog":
							case "HawianShirtFrog":
							case "MimeFrog":
							case "DiscoFrog":
							case "RetroFrog":
							case "CookieFrog":
							case "PrincessFrog":
							case "OuyaFrog":
							case "MayorFrog":
							case "ScrewAttackFrog":
								list.Add(text);
								break;
							}
						}
					}
					// If the current outfit is not in the filtered list the index is -1 and no
					// button shows as selected.
					int listIndex = list.IndexOf(enumOptions[num5]);
					selBack = GUILayout.SelectionGrid(listIndex, list.ToArray(), 1);
					if (listIndex != selBack)
					{
						string text2 = list[selBack];
						int num7 = 0;
						string[] array = enumOptions;
						foreach (string text3 in array)
						{
							if (text3 == text2)
							{
								if (text3 == "OuyaFrog")
								{
									// isOuya records whether the OuyaFrog outfit was the last one
									// chosen.
									isOuya = true;
								}
								else
								{
									isOuya = false;
								}
								// Turns the chosen name back into its index in the full enum
								// option list.
								num5 = num7;
							}
							num7++;
						}
					}
				}
				else if (proceduralPropertyDescription.name == "Design")
				{
					list = new List<string>();
					{
						foreach (string item2 in enumOptions)
						{
							text = item2;
							if (text == "none" || text == "ImwithStupid" || text == "TheEndisNigh" || text == "frogStink" || text == "HopToIt" || text == "SSP" || text == "FrogFace" || text == "Qualavio" || text == "ItsNotFatItsPower" || text == "cascadeShip" || text == "FrogPark" || text == "DuckGame" || text == "FreeTheFrog" || text == "OfficallyaSuccess" || text == "AfLogo" || text == "Unicorn" || text == "OMG" || text == "MyOwnStunts")
							{
								list.Add(text);
							}
						}
					}
					// Same filtering as for outfits: the grid index is mapped back by name to the
					// full list.
					int listIndex = list.IndexOf(enumOptions[num5]);
					selBack = GUILayout.SelectionGrid(listIndex, list.ToArray(), 1);
					if (listIndex != selBack)
					{
						string text4 = list[selBack];
						int num10 = 0;
						string[] array2 = enumOptions;
						foreach (string text5 in array2)
						{
							if (text5 == text4)
							{
								num5 = num10;
							}
							num10++;
						}
					}
				}
				else
				{
					num5 = GUILayout.SelectionGrid(num5, enumOptions, 1);
				}
				if (num5 != num6)
				{
					substance.SetProceduralEnum(proceduralPropertyDescription.name, num5);
				}
			}
		}
		// Textures are rebuilt once per GUI pass, after every edit for that pass has been set.
		substance.RebuildTextures();
		GUILayout.EndScrollView();
	}
}
