/*
 * Shows an in-game IMGUI window for editing the exposed inputs of a ProceduralMaterial that holds
 * one player's costume. SwitchOn stores the material and player number, frees the cursor if it was
 * locked, and sets toggle, which gates drawing in OnGUI. While toggle is set and a material is
 * held, OnGUI opens a window whose contents ProceduralPropertiesGUI rebuilds on every GUI pass
 * from the material's property descriptions, writing changed values back and rebuilding textures.
 * SwitchOff is a coroutine that, if the editor was on, waits for the end of the frame and then
 * passes the material and player number to fjCostumeManager before clearing toggle.
 * SaveCurrentCostume walks the same descriptions into a list of one-entry hashes and logs its JSON
 * encoding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class fjCharacterEditor : MonoBehaviour
{
	/// <summary>
	/// Scroll position of the properties window, kept across GUI passes so BeginScrollView keeps
	/// the user's place.
	/// </summary>
	public Vector2 scrolling;

	/// <summary>
	/// Set by SwitchOn only when a material is supplied, and cleared by SwitchOff; OnGUI draws the
	/// window only while it is true.
	/// </summary>
	private bool toggle;

	protected ProceduralMaterial substance;

	/// <summary>
	/// Player number handed to fjCostumeManager on save; it stays 1 until SwitchOn sets it.
	/// </summary>
	protected int currentPlayer = 1;

	/// <summary>
	/// Set to true when the Special_outfit selection changes to OuyaFrog, and to false when it
	/// changes to any other option.
	/// </summary>
	protected bool isOuya;

	public GUISkin mySkin;

	public virtual void SwitchOn(ProceduralMaterial _substance, int _playerNum)
	{
		currentPlayer = _playerNum;
		substance = _substance;
		// The UnityEngine.Object truth test is false for null or destroyed objects; in that case
		// currentPlayer and substance are still overwritten, but toggle keeps its old value.
		if (substance)
		{
			// Releasing the cursor lock lets the mouse reach the window's sliders and grids.
			if (Screen.lockCursor)
			{
				Screen.lockCursor = false;
				Screen.showCursor = true;
			}
			toggle = true;
		}
	}

	/// <summary>
	/// Must be started with StartCoroutine; calling it directly only creates the iterator and runs
	/// none of the body.
	/// </summary>
	public virtual IEnumerator SwitchOff()
	{
		if (toggle)
		{
			// Resuming at the end of the frame lets that frame's GUI pass, which can still write
			// to the material, finish before the costume is saved.
			yield return new WaitForEndOfFrame();
			fjCostumeManager.GetInstance().SavePlayerCostume(substance, currentPlayer);
			Debug.Log("commit changes");
		}
		// Cleared in every case, so a second call finds toggle false and skips the save.
		toggle = false;
	}

	public virtual void OnGUI()
	{
		GUI.skin = mySkin;
		if (toggle && substance)
		{
			// The window is 220 pixels wide, starts 250 pixels from the right edge and keeps a
			// 30-pixel margin above and below; on a 1280x720 screen it spans x 1030 to 1250 and y
			// 30 to 690.
			Rect windowRect = new Rect(Screen.width - 250, 30f, 220f, Screen.height - 60);
			// GUI.Window calls ProceduralPropertiesGUI with id 0 to fill the window.
			GUI.Window(0, windowRect, ProceduralPropertiesGUI, "Skin Properties");
		}
	}

	/// <summary>
	/// Reads every property description at call time, so substance must already be set. Each
	/// handled property becomes a Boo hash with one name-to-value pair: booleans, floats and colors
	/// store the value itself, vectors store {"vector": component list} and enums store {"enum":
	/// option name}. Property types outside these branches add no entry.
	/// </summary>
	public virtual void SaveCurrentCostume()
	{
		Debug.Log("Clicked the image");
		ProceduralPropertyDescription[] proceduralPropertyDescriptions = substance.GetProceduralPropertyDescriptions();
		ArrayList properties = new ArrayList();
		for (int i = 0; i < proceduralPropertyDescriptions.Length; i++)
		{
			ProceduralPropertyDescription proceduralPropertyDescription = proceduralPropertyDescriptions[i];
			ProceduralPropertyType type = proceduralPropertyDescription.type;
			Debug.Log(proceduralPropertyDescription.name + " " + proceduralPropertyDescription.type);
			if (type == ProceduralPropertyType.Boolean)
			{
				bool proceduralBoolean = substance.GetProceduralBoolean(proceduralPropertyDescription.name);
				properties.Add(new Boo.Lang.Hash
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
				properties.Add(new Boo.Lang.Hash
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
				// The component count follows the declared type: 4 unless lowered to 2 or 3, so a
				// Vector3 property saves three numbers even though GetProceduralVector returns a
				// Vector4.
				int componentCount = 4;
				if (type == ProceduralPropertyType.Vector2)
				{
					componentCount = 2;
				}
				if (type == ProceduralPropertyType.Vector3)
				{
					componentCount = 3;
				}
				Vector4 proceduralVector = substance.GetProceduralVector(proceduralPropertyDescription.name);
				ArrayList components = new ArrayList();
				for (int j = 0; j < componentCount; j++)
				{
					components.Add(proceduralVector[j]);
				}
				properties.Add(new Boo.Lang.Hash
				{
					{
						proceduralPropertyDescription.name,
						new Boo.Lang.Hash
						{
							{ "vector", components }
						}
					}
				});
			}
			else if (type == ProceduralPropertyType.Color3 || type == ProceduralPropertyType.Color4)
			{
				int channelCount = ((type != ProceduralPropertyType.Color3) ? 4 : 3);
				Color proceduralColor = substance.GetProceduralColor(proceduralPropertyDescription.name);
				properties.Add(new Boo.Lang.Hash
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
				// The enum is saved as the option's name rather than its index, looked up with the
				// current index into enumOptions.
				properties.Add(new Boo.Lang.Hash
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
		Debug.Log("out put" + MiniJSON.jsonEncode(properties));
	}

	public virtual void SaveWindowGUI(int windowId)
	{
		GUILayout.Label("Save Name");
		_ = GUILayout.TextField("costume", 20);
		GUILayout.Button("SaveCostume");
		if (GUILayout.Button("LoadCostume"))
		{
			TextAsset textAsset = (TextAsset)Resources.Load("_costume_profiles/frogs/_template");
			ArrayList decoded = (ArrayList)RuntimeServices.Coerce(MiniJSON.jsonDecode(textAsset.text), typeof(ArrayList));
		}
	}

	/// <summary>
	/// Runs on every GUI event for the window, rebuilding all controls from the material's
	/// descriptions each time. For each property it reads the current value, draws a control, and
	/// calls the matching Set method only when the control returns a different value, so merely
	/// drawing writes nothing.
	/// </summary>
	public virtual void ProceduralPropertiesGUI(int windowId)
	{
		scrolling = GUILayout.BeginScrollView(scrolling);
		ProceduralPropertyDescription[] proceduralPropertyDescriptions = substance.GetProceduralPropertyDescriptions();
		for (int i = 0; i < proceduralPropertyDescriptions.Length; i++)
		{
			ProceduralPropertyDescription proceduralPropertyDescription = proceduralPropertyDescriptions[i];
			string name = proceduralPropertyDescription.name;
			// These names get no control here, so they cannot be edited in this window;
			// SaveCurrentCostume still includes them.
			if (name == "$randomseed" || name == "hue" || name == "LightNess" || name == "Saturation" || name == "eye_HighlightShape" || name == "eye_HighlightSize" || name == "head" || name == "leftArm" || name == "rightArm" || name == "leftLeg" || name == "rightLeg" || name == "debugspot")
			{
				continue;
			}
			ProceduralPropertyType type = proceduralPropertyDescription.type;
			if (type == ProceduralPropertyType.Boolean)
			{
				bool proceduralBoolean = substance.GetProceduralBoolean(proceduralPropertyDescription.name) ? true : false;
				bool oldBoolean = proceduralBoolean;
				proceduralBoolean = GUILayout.Toggle(proceduralBoolean, proceduralPropertyDescription.name);
				if (proceduralBoolean != oldBoolean)
				{
					substance.SetProceduralBoolean(proceduralPropertyDescription.name, proceduralBoolean);
				}
			}
			else if (type == ProceduralPropertyType.Float)
			{
				float max = default(float);
				float min = default(float);
				// The slider uses the description's range when it has one, otherwise 0 to 9999.
				if (proceduralPropertyDescription.hasRange)
				{
					max = proceduralPropertyDescription.maximum;
					min = proceduralPropertyDescription.minimum;
					GUILayout.Label(proceduralPropertyDescription.name);
				}
				else
				{
					min = 0f;
					max = 9999f;
					GUILayout.Label(proceduralPropertyDescription.name);
				}
				float proceduralFloat = substance.GetProceduralFloat(proceduralPropertyDescription.name);
				float oldFloat = proceduralFloat;
				proceduralFloat = GUILayout.HorizontalSlider(proceduralFloat, min, max);
				if (proceduralFloat != oldFloat)
				{
					substance.SetProceduralFloat(proceduralPropertyDescription.name, proceduralFloat);
				}
			}
			else if (type == ProceduralPropertyType.Vector2 || type == ProceduralPropertyType.Vector3 || type == ProceduralPropertyType.Vector4)
			{
				// Vectors without a declared range get no control at all, because their sliders
				// take the description's minimum and maximum; every component shares that one
				// range.
				if (proceduralPropertyDescription.hasRange)
				{
					GUILayout.Label(proceduralPropertyDescription.name);
					int componentCount = 4;
					if (type == ProceduralPropertyType.Vector2)
					{
						componentCount = 2;
					}
					if (type == ProceduralPropertyType.Vector3)
					{
						componentCount = 3;
					}
					Vector4 proceduralVector = substance.GetProceduralVector(proceduralPropertyDescription.name);
					Vector4 oldVector = proceduralVector;
					for (int j = 0; j < componentCount; j++)
					{
						// Vector4's indexer maps 0 to 3 onto x, y, z and w, so a Vector2 property
						// only shows sliders for x and y.
						proceduralVector[j] = GUILayout.HorizontalSlider(proceduralVector[j], proceduralPropertyDescription.minimum, proceduralPropertyDescription.maximum);
					}
					if (proceduralVector != oldVector)
					{
						substance.SetProceduralVector(proceduralPropertyDescription.name, proceduralVector);
					}
				}
			}
			else if (type == ProceduralPropertyType.Color3 || type == ProceduralPropertyType.Color4)
			{
				GUILayout.Label(proceduralPropertyDescription.name);
				// Color3 edits only r, g and b (indices 0 to 2); alpha, index 3, gets a slider
				// only for Color4. Every channel slider runs from 0 to 1.
				int channelCount = ((type != ProceduralPropertyType.Color3) ? 4 : 3);
				Color proceduralColor = substance.GetProceduralColor(proceduralPropertyDescription.name);
				Color oldColor = proceduralColor;
				for (int k = 0; k < channelCount; k++)
				{
					proceduralColor[k] = GUILayout.HorizontalSlider(proceduralColor[k], 0f, 1f);
				}
				if (proceduralColor != oldColor)
				{
					substance.SetProceduralColor(proceduralPropertyDescription.name, proceduralColor);
				}
			}
			else if (type == ProceduralPropertyType.Enum)
			{
				// Special_outfit and Design show only the option names listed below, kept in the
				// material's order; any other enum shows all of its options. For the filtered two,
				// the chosen grid row is mapped back by name to its index in enumOptions before
				// being stored.
				List<string> list = null;
				string option = null;
				int selBack = 0;
				GUILayout.Label(proceduralPropertyDescription.name);
				int proceduralEnum = substance.GetProceduralEnum(proceduralPropertyDescription.name);
				int oldEnum = proceduralEnum;
				string[] enumOptions = proceduralPropertyDescription.enumOptions;
				if (proceduralPropertyDescription.name == "Special_outfit")
				{
					list = new List<string>();
					{
						foreach (string item in enumOptions)
						{
							option = item;
							switch (option)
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
								list.Add(option);
								break;
							}
						}
					}
					// If the current option is not in the list, IndexOf gives -1 and the grid
					// shows no selection; any click then differs from -1 and is applied. Example:
					// options [none, X, BondFrog] at index 2 give list [none, BondFrog] and
					// listIndex 1; clicking row 0 picks "none", which the scan below finds at
					// index 0.
					int listIndex = list.IndexOf(enumOptions[proceduralEnum]);
					selBack = GUILayout.SelectionGrid(listIndex, list.ToArray(), 1);
					if (listIndex != selBack)
					{
						string chosen = list[selBack];
						int index = 0;
						// The scan keeps the position of the last name equal to the choice, and
						// for this property it also sets isOuya from that name.
						foreach (string candidate in enumOptions)
						{
							if (candidate == chosen)
							{
								if (candidate == "OuyaFrog")
								{
									isOuya = true;
								}
								else
								{
									isOuya = false;
								}
								proceduralEnum = index;
							}
							index++;
						}
					}
				}
				else if (proceduralPropertyDescription.name == "Design")
				{
					list = new List<string>();
					{
						foreach (string item2 in enumOptions)
						{
							option = item2;
							if (option == "none" || option == "ImwithStupid" || option == "TheEndisNigh" || option == "frogStink" || option == "HopToIt" || option == "SSP" || option == "FrogFace" || option == "Qualavio" || option == "ItsNotFatItsPower" || option == "cascadeShip" || option == "FrogPark" || option == "DuckGame" || option == "FreeTheFrog" || option == "OfficallyaSuccess" || option == "AfLogo" || option == "Unicorn" || option == "OMG" || option == "MyOwnStunts")
							{
								list.Add(option);
							}
						}
					}
					int listIndex = list.IndexOf(enumOptions[proceduralEnum]);
					selBack = GUILayout.SelectionGrid(listIndex, list.ToArray(), 1);
					if (listIndex != selBack)
					{
						string chosen = list[selBack];
						int index = 0;
						foreach (string candidate in enumOptions)
						{
							if (candidate == chosen)
							{
								proceduralEnum = index;
							}
							index++;
						}
					}
				}
				else
				{
					// Unfiltered enums use the grid row directly, since the grid lists enumOptions
					// in order.
					proceduralEnum = GUILayout.SelectionGrid(proceduralEnum, enumOptions, 1);
				}
				if (proceduralEnum != oldEnum)
				{
					substance.SetProceduralEnum(proceduralPropertyDescription.name, proceduralEnum);
				}
			}
		}
		// Rebuilds on every GUI event whether or not a value changed, so any Set call made above
		// takes effect in the textures.
		substance.RebuildTextures();
		// Must pair with BeginScrollView at the top and stay after every control so they are laid
		// out inside the scroll area.
		GUILayout.EndScrollView();
	}
}
