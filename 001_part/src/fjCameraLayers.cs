/*
 * Sets the attached Camera's clear flags, fog, near and far clip planes, culling mask and
 * per-layer cull distances from the name of the current quality level. Awake builds the table of
 * layer names to indices, copies maximumCullDistance into forcedDistance, runs SetCameraDistances
 * once, and caches a fjFlarePosition found in the scene. OnPreRender runs SetCameraDistances again
 * before each render of this camera, so changes to the public flags or to the quality level take
 * effect on the next frame. It then moves the flare using this transform. SetLayerNumbers must run
 * before SetCameraDistances, because the distance table is indexed through layerNumbers.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class fjCameraLayers : MonoBehaviour {
	protected Camera myCamera = null;
	protected int currentCameraProfle = 3; 
	public bool forceMaxDistance = false;
	public bool forceSkybox = false;
	protected float forcedDistance = 8000;  //distance to force the camera draw to be
	
	/// <summary>
	/// Every branch of SetCameraDistances overwrites the local cap that starts from this value. So
	/// it reaches the camera only through forcedDistance, and only as it stood when Awake ran.
	/// </summary>
	public float maximumCullDistance = 8000.0f;
	/// <summary>
	/// Used as the near clip plane in all three far-plane branches.
	/// </summary>
	public float minCullDistance = 1.8f;
	
	protected bool hasSolarFlare = false;
	protected fjFlarePosition solarFlare;

	public bool showWater = true;
	public bool cullToFog = false;
	public bool matchBgToFog = true;
	/// <summary>
	/// When false, layerCullDistances is never assigned, so the camera keeps whatever per-layer
	/// distances it already had.
	/// </summary>
	public bool useOptimizedLayers = true;
	/// <summary>
	/// Chooses the far plane. When false, the quality-level cap is used; when true, forcedDistance
	/// or the far draw distance is used.
	/// </summary>
	public bool isFarCam = true;
	/// <summary>
	/// Skips the quality-name switch and applies the same distances as the "Ultron" case, with fog
	/// off and the Skybox clear flag.
	/// </summary>
	public bool forceUltronDistances = false;
	/// <summary>
	/// Maps layer names to boxed int indices, so each lookup casts back with (int).
	/// SetCameraDistances returns before touching the mask or clip planes while this is null.
	/// </summary>
	protected Hashtable layerNumbers = null;

	public virtual void Awake () {		
		SetLayerNumbers();
		// The far plane of a camera with forceMaxDistance.
		forcedDistance = maximumCullDistance;		
		SetCameraDistances();

		// If no fjFlarePosition is found, hasSolarFlare stays false and OnPreRender skips the
		// flare update.
		solarFlare = (fjFlarePosition)FindObjectOfType(typeof(fjFlarePosition));
		if(solarFlare != null)
			hasSolarFlare = true;
	
	}
	
	/// <summary>
	/// The body is empty, so calls have no effect unless a subclass overrides it.
	/// </summary>
	public virtual void SetDrawDepth(float d) {		 
	}

	/// <summary>
	/// Only stores the flag. The culling mask changes on the next SetCameraDistances call, which
	/// OnPreRender makes before every render.
	/// </summary>
	public virtual void ShowWater(bool b) {
		showWater = b;
	}

	/// <summary>
	/// The indices are written in by hand rather than read from LayerMask.NameToLayer. The distance
	/// array uses these numbers while the culling mask uses NameToLayer, so the two agree only if
	/// the project's layers sit at these indices.
	/// </summary>
	public virtual void SetLayerNumbers() {
		layerNumbers = new Hashtable();
		layerNumbers["Default"] = 0;
        layerNumbers["TransparentFX"] = 1;
        layerNumbers["Ignore Raycast"] = 2;
        layerNumbers["Water"] = 4;
        layerNumbers["UI"] = 5;
        layerNumbers["Avatar"] = 8;
        layerNumbers["Ragdoll"] = 9;
        layerNumbers["Terrain"] = 10;
        layerNumbers["Building"] = 11;
        layerNumbers["BuildingDetailed"] = 12;
        layerNumbers["PixelWorld"] = 13;
        layerNumbers["BuildingNoCamera"] = 14;
        layerNumbers["MovableSmall"] = 15;
        layerNumbers["MovableMedium"] = 16;
        layerNumbers["MovableLarge"] = 17;
        layerNumbers["RestrictCameraOnly"] = 18;
        layerNumbers["ExtraCollision"] = 19;
        layerNumbers["Mechanics"] = 20;
        layerNumbers["FrogInteraction"] = 21;
        layerNumbers["ParticlePhysics"] = 22;
        layerNumbers["RagdollDeactivated"] = 23;
        layerNumbers["alpha"] = 24;
        layerNumbers["beta"] = 25;
        layerNumbers["gamma"] = 26;
	}
	
	public virtual void SetCameraDistances() {
		// Caches the Camera on the same GameObject through the legacy camera property, so the
		// lookup happens once.
		if(!myCamera)		
			myCamera = camera;		

		// Copies the fog colour before the quality branch. The "RaccoonCity" case copies it again
		// after switching to a solid-colour clear.
		if(matchBgToFog)
			myCamera.backgroundColor = RenderSettings.fogColor;

		// One entry per Unity layer (32). Entries left at 0 fall back to the camera's far clip
		// plane.
		float[] distances = new float[32];

		// Starting values only; the forced path and every switch case overwrite all five distances
		// and the local cap.
		float maxDrawingDistance = 150;
        float MovableMediumDistance = 200;
        float EdgeMovableMediumDistance = 350;
        float farCameraDrawDistsance = 12000;
        float buildingDistance = 2500;
        float myMaximumCullDistance = maximumCullDistance;
	
		string[] names;
		names = QualitySettings.names; 
		// The quality level index selects its name from QualitySettings.names, and that name picks
		// the switch case.
		string currentSettings = names[QualitySettings.GetQualityLevel()];
		
        if (forceUltronDistances)
        {
            if (forceSkybox)
            {
                /// Skybox option 
                myCamera.clearFlags = CameraClearFlags.Skybox;
            }
            else
            {
                myCamera.clearFlags = CameraClearFlags.Depth;
            }


            RenderSettings.fog = false;
            maxDrawingDistance = 200;
            MovableMediumDistance = 400;
            EdgeMovableMediumDistance = 600f;
            buildingDistance = 4500f;
            farCameraDrawDistsance = 12000f;

            myCamera.clearFlags = CameraClearFlags.Skybox;
            myMaximumCullDistance = farCameraDrawDistsance;
        }
        else
        {
            switch (currentSettings)
            {
                // Linear fog runs from 40 to 80, and buildings, the far draw distance and the cap
                // all collapse to 80. A non-far camera therefore clips at 80, just where the fog
                // ends.
                case "RaccoonCity":
                    RenderSettings.fog = true;
                    RenderSettings.fogMode = FogMode.Linear;

                    myCamera.clearFlags = CameraClearFlags.SolidColor;

                    myCamera.backgroundColor = RenderSettings.fogColor;

                    maxDrawingDistance = 50;
                    MovableMediumDistance = 70;
                    EdgeMovableMediumDistance = 80;
                    buildingDistance = EdgeMovableMediumDistance;
                    farCameraDrawDistsance = EdgeMovableMediumDistance;

                    /// Fog distance override : Because of Racoon city and the render fog 
                    RenderSettings.fogStartDistance = 40;
                    RenderSettings.fogEndDistance = EdgeMovableMediumDistance;
                    myMaximumCullDistance = EdgeMovableMediumDistance;
                    break;

                // No fog, with a skybox clear. Small objects are drawn to 75, buildings to 2000
                // and the far distance to 8000.
                case "LowFi":

                    /// Skybox option 
                    myCamera.clearFlags = CameraClearFlags.Skybox;

                    RenderSettings.fog = false;
                    maxDrawingDistance = 75;
                    MovableMediumDistance = 100;
                    EdgeMovableMediumDistance = 150;
                    buildingDistance = 2000f;
                    farCameraDrawDistsance = 8000;
                    myMaximumCullDistance = farCameraDrawDistsance;
                    break;

                // No fog, with a final Skybox clear. Small objects reach 80, medium 120, edge
                // layers 250, buildings 2500 and the far distance 8000.
                case "Great":
                    if (forceSkybox)
                    {
                        /// Skybox option 
                        myCamera.clearFlags = CameraClearFlags.Skybox;
                    }
                    else
                    {
                        myCamera.clearFlags = CameraClearFlags.Depth;
                    }

                    myCamera.clearFlags = CameraClearFlags.Skybox;
                    RenderSettings.fog = false;
                    maxDrawingDistance = 80f;
                    MovableMediumDistance = 120;
                    EdgeMovableMediumDistance = 250;
                    buildingDistance = 2500f;
                    farCameraDrawDistsance = 8000;

                    myCamera.clearFlags = CameraClearFlags.Skybox;
                    myMaximumCullDistance = farCameraDrawDistsance;
                    break;

                // Same far distance as "Ultron" (12000) but shorter object ranges: 150, 250, 400,
                // with buildings at 3500.
                case "Frogtastic":
                    if (forceSkybox)
                    {
                        /// Skybox option 
                        myCamera.clearFlags = CameraClearFlags.Skybox;
                    }
                    else
                    {
                        myCamera.clearFlags = CameraClearFlags.Depth;
                    }

                    RenderSettings.fog = false;
                    maxDrawingDistance = 150f;
                    MovableMediumDistance = 250;
                    EdgeMovableMediumDistance = 400;
                    buildingDistance = 3500f;
                    farCameraDrawDistsance = 12000;

                    myCamera.clearFlags = CameraClearFlags.Skybox;
                    myMaximumCullDistance = farCameraDrawDistsance;
                    break;
                case "Ultron":
                    if (forceSkybox)
                    {
                        /// Skybox option 
                        myCamera.clearFlags = CameraClearFlags.Skybox;
                    }
                    else
                    {
                        myCamera.clearFlags = CameraClearFlags.Depth;
                    }

                    RenderSettings.fog = false;
                    maxDrawingDistance = 200;
                    MovableMediumDistance = 400;
                    EdgeMovableMediumDistance = 600f;
                    buildingDistance = 4500f;
                    farCameraDrawDistsance = 12000f;

                    myCamera.clearFlags = CameraClearFlags.Skybox;
                    myMaximumCullDistance = farCameraDrawDistsance;
                    break;
                // Any other quality name leaves fog and clear flags as they were. The cap becomes
                // 400, so a non-far camera clips at 400 while far cameras use 12000.
                default:
                    maxDrawingDistance = 200;
                    MovableMediumDistance = 250;
                    EdgeMovableMediumDistance = 400;
                    buildingDistance = 3500f;
                    farCameraDrawDistsance = 12000;
                    myMaximumCullDistance = EdgeMovableMediumDistance;
                    break;
            }
        }

		if(distances == null)
			return;

		if(layerNumbers == null)
			return;

		// Under "Great", for example, MovableSmall and TransparentFX get 80, Default and
		// MovableMedium 120, Building 2500, and Water and Terrain 8000. Layers with no entry here,
		// such as Ignore Raycast, UI, PixelWorld, ExtraCollision and FrogInteraction, stay at 0.
		distances[(int)layerNumbers["Default"]] = MovableMediumDistance;
		distances[(int)layerNumbers["TransparentFX"]] = maxDrawingDistance;
		distances[(int)layerNumbers["Water"]] = farCameraDrawDistsance;
		distances[(int)layerNumbers["Ragdoll"]] = EdgeMovableMediumDistance;
		distances[(int)layerNumbers["Terrain"]] = farCameraDrawDistsance;
		distances[(int)layerNumbers["Building"]] = buildingDistance;
		distances[(int)layerNumbers["BuildingDetailed"]] = EdgeMovableMediumDistance;
		distances[(int)layerNumbers["BuildingNoCamera"]] = EdgeMovableMediumDistance;
		distances[(int)layerNumbers["MovableSmall"]] = maxDrawingDistance;
		distances[(int)layerNumbers["MovableMedium"]] = MovableMediumDistance;
		distances[(int)layerNumbers["MovableLarge"]] = EdgeMovableMediumDistance;
		distances[(int)layerNumbers["RestrictCameraOnly"]] = EdgeMovableMediumDistance;
	    distances[(int)layerNumbers["ParticlePhysics"]] = maxDrawingDistance;
		distances[(int)layerNumbers["Mechanics"]] = EdgeMovableMediumDistance;
		distances[(int)layerNumbers["RagdollDeactivated"]] = EdgeMovableMediumDistance;
		distances[(int)layerNumbers["alpha"]] = EdgeMovableMediumDistance;
		distances[(int)layerNumbers["beta"]] = EdgeMovableMediumDistance;
		distances[(int)layerNumbers["gamma"]] = EdgeMovableMediumDistance;		

		// The two masks differ only in the Water bit. Hiding water removes the whole layer rather
		// than shortening its distance.
		if(!showWater)
			myCamera.cullingMask =
			(1 << LayerMask.NameToLayer("Default"))|
			1 << LayerMask.NameToLayer("TransparentFX")|
			1 << LayerMask.NameToLayer("Ragdoll")|
			1 << LayerMask.NameToLayer("Terrain")|
			1 << LayerMask.NameToLayer("Building")|
			1 << LayerMask.NameToLayer("BuildingDetailed")|
			1 << LayerMask.NameToLayer("BuildingNoCamera")|
			1 << LayerMask.NameToLayer("MovableSmall")|
			1 << LayerMask.NameToLayer("MovableMedium")|
			1 << LayerMask.NameToLayer("MovableLarge")|
			1 << LayerMask.NameToLayer("Mechanics")|
			1 << LayerMask.NameToLayer("ParticlePhysics")|
			1 << LayerMask.NameToLayer("RagdollDeactivated")|
			1 << LayerMask.NameToLayer("NoFlesh")|
			1 << LayerMask.NameToLayer("alpha")|
			1 << LayerMask.NameToLayer("beta")|
			1 << LayerMask.NameToLayer("gamma");
		else 
			myCamera.cullingMask =
			(1 << LayerMask.NameToLayer("Default"))|
			1 << LayerMask.NameToLayer("TransparentFX")|
			1 << LayerMask.NameToLayer("Water") |
			1 << LayerMask.NameToLayer("Ragdoll")|
			1 << LayerMask.NameToLayer("Terrain")|
			1 << LayerMask.NameToLayer("Building")|
			1 << LayerMask.NameToLayer("BuildingDetailed")|
			1 << LayerMask.NameToLayer("BuildingNoCamera")|
			1 << LayerMask.NameToLayer("MovableSmall")|
			1 << LayerMask.NameToLayer("MovableMedium")|
			1 << LayerMask.NameToLayer("MovableLarge")|
			1 << LayerMask.NameToLayer("Mechanics")|
			1 << LayerMask.NameToLayer("ParticlePhysics")|
			1 << LayerMask.NameToLayer("RagdollDeactivated")|
			1 << LayerMask.NameToLayer("NoFlesh")|
			1 << LayerMask.NameToLayer("alpha")|
			1 << LayerMask.NameToLayer("beta")|
			1 << LayerMask.NameToLayer("gamma");
			
			// Non-far cameras stop at the quality cap, forced cameras at maximumCullDistance, and
			// far cameras at the far draw distance.
			if(!isFarCam)
			{
				myCamera.farClipPlane = myMaximumCullDistance;
				myCamera.nearClipPlane = minCullDistance;
			}
			else if(forceMaxDistance)
			{
				// forcedDistance was copied from maximumCullDistance in Awake only, so later edits
				// to maximumCullDistance do not move this plane.
				myCamera.farClipPlane =  forcedDistance;
				myCamera.nearClipPlane = minCullDistance;				
			}
			else
			{
				myCamera.farClipPlane =  farCameraDrawDistsance;	
				myCamera.nearClipPlane = minCullDistance;					
			}
			
			// Assigning the array copies all 32 values into the camera. A fresh array is built on
			// every call, so no state carries between frames.
			if(useOptimizedLayers)
				myCamera.layerCullDistances = distances;
		
	}


	/// <summary>
	/// Unity calls this only for a script on a GameObject with a Camera, once per render of that
	/// camera, so the full recompute runs every frame. The Unity null check on solarFlare skips a
	/// flare that has since been destroyed.
	/// </summary>
	public virtual void OnPreRender () {
		SetCameraDistances();

		if(hasSolarFlare && solarFlare)
			solarFlare.UpdatePosition(transform);
	}
}
