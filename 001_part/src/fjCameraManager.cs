/*
 * A scene-wide singleton that decides each frame which cameras render and how the screen is split
 * among them. Cameras register by type into gameplay, shared or movie lists. LateUpdate then turns
 * off the cameras that should not show, builds a display list (the movie camera, otherwise player
 * gameplay cameras, otherwise shared cameras, with defaultCamera as the last fallback) and gives
 * each shown camera a 1-based screen slot. It also keeps the AudioListener on the first living
 * player's follow camera, creates an Oculus rig from Resources when useOculus is set, and loads
 * the "navigation" level on Escape or the menu button. init reads the stored Oculus preference and
 * locks the cursor; ManagerReady reports whether init has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class fjCameraManager : MonoBehaviour {
	
	[NonSerialized]
	public static fjCameraManager instance;		
	/// <summary>
	/// Search order: the cached static, any fjCameraManager in the scene, a component on a
	/// GameObject named "fjSceneManager", then a new "_fjCameraManager" GameObject with the
	/// component added. The Unity bool check means a destroyed instance triggers a fresh search.
	/// </summary>
	public static fjCameraManager GetInstance()
	{
		if(!instance)
		{
			instance = (fjCameraManager)FindObjectOfType(typeof(fjCameraManager));		
			if(!instance)
			{
				GameObject go = GameObject.Find("fjSceneManager");
				if(go == null)
					go = new GameObject("_fjCameraManager");
				instance = (fjCameraManager)go.GetComponent(typeof(fjCameraManager));
				if(!instance) instance = (fjCameraManager)go.AddComponent(typeof(fjCameraManager));				
			}			
		}
		return instance;
	}
	
	
	/*This is the main camera to use for the level.*/
	public Camera defaultCamera = null;
	/// <summary>
	/// When true, LateUpdate disables every gameplay camera, so only shared cameras or
	/// defaultCamera show, and the audio listener follows defaultCamera.
	/// </summary>
	public bool useSharedCamera = false;
	public bool forceWide = false;
	/* This camera will override the default camera and the gameplay camera and deactivate them, until
	   it is turned off */
	protected fjAmazingFrogCamera movieCamera = null;
	/* Lets us know if the movieCamera class variable has been set for use*/
	protected bool isUsingMovieCamera = false;
	protected bool isInited = false;
	public bool useOculus = false;
	public GameObject oculusGameObject = null;
	
	protected List<fjAmazingFrogCamera> gameplayCameras = null;
	protected List<fjAmazingFrogCamera> sharedCameras = null;
	protected List<fjAmazingFrogCamera> movieCameras = null;
	/// <summary>
	/// Set by SetDrawDepth and returned by GetDrawCullDistance.
	/// </summary>
	protected float maximumCullDistance = 12000;
	public AudioListener audioListener = null;
	
	public virtual bool ManagerReady() {
        return isInited;
    }
	
	/// <summary>
	/// Runs once per instance because of the isInited guard. A stored "useOculus" of 1 can turn
	/// useOculus on, but a stored 0 never turns off a value set in the Inspector. The cursor is
	/// hidden only outside the editor.
	/// </summary>
	public virtual void init()
	{
        if (isInited)
        {
            return;
        }

		isInited = true;

        Debug.Log("camera wakes up again " + PlayerPrefs.GetInt("useOculus", 0));
        if (!useOculus)
        {
          if(PlayerPrefs.GetInt("useOculus", 0) == 1)
            {
                useOculus = true;
            }
        }

		CheckOculusObjectStatus();
		
		Debug.Log("camera manager inited");
		
		Screen.lockCursor = true;
		if(!Application.isEditor)
			Screen.showCursor = false;

        isInited = true;
    }
	
	public virtual void CheckOculusObjectStatus()
	{	
		// The rig is created at most once, while oculusGameObject is empty. LateUpdate calls this
		// every frame, so setting useOculus later still spawns it.
		if(useOculus && !oculusGameObject)
		{		
			oculusGameObject = (GameObject)Instantiate (Resources.Load("oculus/fjOVRCameraRig"));
            
            
            if (oculusGameObject != null)
            {
                if (!useOculus)
                    oculusGameObject.SetActive(false);
                else
                    oculusGameObject.SetActive(true);
            }
        }
	}
	
	/// <summary>
	/// Ids are per list, so a gameplay camera and a shared camera can both have id 0. Adding the
	/// same camera twice stores it twice and leaves its id at the later index: adding A, B, then A
	/// again gives A.id 2.
	/// </summary>
	public virtual void AddAmazingFrogCamera(fjAmazingFrogCamera afCam)
	{
		int i = 0;
		
		AmazingFrogCameraType type = afCam.cameraType;
		switch (type)
		{
		case AmazingFrogCameraType.GAMEPLAY_CAMERA:
			{
				if(gameplayCameras == null)
					gameplayCameras = new List<fjAmazingFrogCamera>();
				// Ids are renumbered after every add so each id equals the camera's list index.
				gameplayCameras.Add(afCam);
				for(i = 0; i < gameplayCameras.Count; i++)
					gameplayCameras[i].id = i;
			}break;
		case AmazingFrogCameraType.SHARED_CAMERA:
			{
				if(sharedCameras == null)
					sharedCameras = new List<fjAmazingFrogCamera>();
				
				sharedCameras.Add(afCam);
				for(i = 0; i < sharedCameras.Count; i++)
					sharedCameras[i].id = i;				
			}break;
		case AmazingFrogCameraType.MOVIE_CAMERA:
		case AmazingFrogCameraType.OVERRIDE_CAM:
			{
				if(movieCameras == null)
					movieCameras = new List<fjAmazingFrogCamera>();
				
				movieCameras.Add(afCam);
				for(i = 0; i < movieCameras.Count; i++)
					movieCameras[i].id = i;				
			}break;
		}
		
	}
	
	/// <summary>
	/// Remaining ids are not renumbered. After removing A from [A, B], B keeps id 1 while sitting
	/// at index 0.
	/// </summary>
	public virtual void RemoveAmazingFrogCamera(fjAmazingFrogCamera afCam)
	{
		if(afCam)
		{
			AmazingFrogCameraType type = afCam.cameraType;
			switch (type)
			{
			case AmazingFrogCameraType.GAMEPLAY_CAMERA:
				{
					// The list must already exist, or this throws.
					gameplayCameras.Remove(afCam);
				}break;
			case AmazingFrogCameraType.SHARED_CAMERA:
				{
					sharedCameras.Remove(afCam);
				}break;
			case AmazingFrogCameraType.MOVIE_CAMERA:
			case AmazingFrogCameraType.OVERRIDE_CAM:

				{
					movieCameras.Remove(afCam);
				}break;
			}
		}
	}
	
	public virtual void SetUseSharedCamera(bool _bool)
	{
		useSharedCamera = _bool;		
	}
	
	public virtual bool GetUseSharedCamera()
	{
		return useSharedCamera;
	}
	
	/// <summary>
	/// Returns defaultCamera; there is no separate shared camera field.
	/// </summary>
	public virtual Camera GetSharedCamera()
	{
		return defaultCamera;
	}
	
	public virtual void SetMovieCamera(fjAmazingFrogCamera cam)
	{
		movieCamera = cam;
	}
	
	/// <summary>
	/// Falls back to defaultCamera's transform when no movie camera has been set.
	/// </summary>
	public virtual Transform GetMovieCameraTransform()
	{
		return movieCamera ? movieCamera.transform : defaultCamera.transform;
	}
	
	public virtual bool IsUsingMovieCamera()
	{
		return isUsingMovieCamera;	
	}
	
	/// <summary>
	/// The first caller to start movie mode wins. Later start requests are ignored until that same
	/// camera ends the mode.
	/// </summary>
	public virtual void SetIsUsingMovieCamera(fjAmazingFrogCamera cam, bool _bool)
	{
		if(_bool)
		{
			if(!isUsingMovieCamera)
			{
				movieCamera = cam;
				isUsingMovieCamera = true;
			}
		}
		else if(cam == movieCamera)
		{
			// Only the camera in use ends movie mode.
			isUsingMovieCamera = false;
		}
	}
	
	
	public virtual void ShowWater(bool b)
	{
		// Sends the flag to every active fjCameraLayers. Each applies it on its next OnPreRender.
		fjCameraLayers[] cameraList = FindObjectsOfType<fjCameraLayers>();
		
		foreach (fjCameraLayers cam in cameraList)
			cam.ShowWater(b);	
	}
	
	public virtual float GetDrawCullDistance()
	{
		return maximumCullDistance;
	}
	public virtual void SetDrawDepth(float d)
	{
		maximumCullDistance = d;
	}
	
	/// <summary>
	/// Uses the first AudioListener found. Outside shared mode, the first started, unkilled player
	/// frog with a follow camera supplies the position (its lookAt target) and rotation. Otherwise
	/// only the position is copied from defaultCamera.
	/// </summary>
	public virtual void CheckAudioListener()
	{
		if(!audioListener)
			audioListener = (AudioListener)FindObjectOfType(typeof(AudioListener));
		
		if(!audioListener)
			return;
		
		if(!useSharedCamera)
		{
			List<fjFrogData> frogList = fjScan.GetPlayerFrogs();
			foreach(fjFrogData fd in frogList)
			{
				if(fd.frogStarted && !fd.HasBeenKilled() && fd.GetFollowCamera() != null)
				{
					audioListener.transform.position = fd.GetFollowCamera().lookAtTransform.position;
					audioListener.transform.rotation = fd.GetFollowCamera().transform.rotation;	
					return;
				}
			}
		}
		
		if(defaultCamera)
			audioListener.transform.position = defaultCamera.transform.position;				
	}
	
	/// <summary>
	/// GetKey is true while Escape is held, and this runs from FixedUpdate, Update and LateUpdate,
	/// so the load can be requested several times in one frame.
	/// </summary>
	public virtual void CheckExitKeys()
	{
		if(Input.GetKey(KeyCode.Escape))
			Application.LoadLevel("navigation");
		
		if(fjButtonControls.GetInstance().GetGetMenuDown())
			Application.LoadLevel("navigation");
	}
	
	public virtual void FixedUpdate()
	{
		CheckExitKeys();
	}
	
	public virtual void Update()
	{
		CheckExitKeys();
	}
	
	public virtual void LateUpdate()
	{
		
		CheckExitKeys();
		CheckAudioListener();
		CheckOculusObjectStatus();
		
		fjAmazingFrogCamera cam = null;	
		bool enableOverride = false;		
		// The movie camera is matched by id within the movie list, and every other movie camera is
		// turned off. movieCamera is dereferenced here, so it must be set whenever
		// isUsingMovieCamera is true.
		if(isUsingMovieCamera)
		{
			if(movieCameras != null)
			foreach (fjAmazingFrogCamera afCam in movieCameras)
			{
				cam = afCam;
				
				if(cam.id != movieCamera.id)
				{
					cam.SetEnabled(false);
					cam.SetCameraEnabled(false);
				}
			}
			
			if(useOculus)
			{
				if(movieCamera.GetEnabled() || !movieCamera.isOculusCam())
					movieCamera.SetAsOculusParent(oculusGameObject);	
				enableOverride = true;
			}
			else
			{				
				movieCamera.SetAsMovieCamera();
			}
			
			if(sharedCameras != null)
			foreach (fjAmazingFrogCamera afCam in sharedCameras)
			{
				cam = afCam;
				cam.SetEnabled(false);
				cam.SetCameraEnabled(false);				
			}
			
			if(gameplayCameras != null)
			foreach (fjAmazingFrogCamera afCam in gameplayCameras)
			{
				cam = afCam;
				cam.SetEnabled(false);
				cam.SetCameraEnabled(false);
				if(cam.IsOverridden())
				{
					cam.cameraOverride.SetEnabled(false);
					cam.cameraOverride.SetCameraEnabled(false);
				}
				
			}
		}
		else
		{
			// Outside movie mode, all movie cameras are turned off before gameplay or shared
			// cameras are chosen.
			if(movieCameras != null)
			foreach (fjAmazingFrogCamera afCam in movieCameras)
			{
				cam = afCam;
				cam.SetEnabled(false);
				cam.SetCameraEnabled(false);
			}

			List<fjAmazingFrogCamera> displayList = new List<fjAmazingFrogCamera>();
			
			// A camera qualifies if it is enabled, an Oculus camera or overridden. An overridden
			// one hands rendering to its cameraOverride, copies its rect there and disables
			// itself, but still takes one slot in displayList.
			if(!useSharedCamera && gameplayCameras != null)
			{
				foreach (fjAmazingFrogCamera afCam in gameplayCameras)
				{
					cam = afCam;
					
					if(!enableOverride)
					{
						if(cam.GetEnabled() || cam.isOculusCam() || cam.IsOverridden())
						{						
							if(useOculus && !cam.isOculusCam())
								cam.SetAsOculusParent(oculusGameObject);
							
						if (cam.IsOverridden())
							{
								cam.cameraOverride.SetEnabled(true);
								cam.cameraOverride.SetCameraEnabled(true);
								cam.cameraOverride.cloneRect(cam);
								cam.SetEnabled(false);
								cam.SetCameraEnabled(false);
							}
							displayList.Add(cam);
						}
					}				
				}
			}
			
			int cameraCount = displayList.Count;
			
			// Shared cameras are used only when no gameplay camera qualified. The first Oculus
			// shared camera sets enableOverride, which keeps any later shared camera out of the
			// list.
			if(cameraCount <= 0 && sharedCameras != null)
			{
				foreach (fjAmazingFrogCamera afCam in sharedCameras)
				{
					cam = afCam;
					
					if(!enableOverride)
					{
						if(cam.GetEnabled() || cam.isOculusCam())
						{						
							if(useOculus && !cam.isOculusCam())
								cam.SetAsOculusParent(oculusGameObject);
							
							if(cam.isOculusCam())
								enableOverride = true;
							
							displayList.Add(cam);
						}
					}
				}
				cameraCount = displayList.Count;
			}
			
			if(cameraCount > 4) Debug.Log("WARNING TOO MANY CAMERAS IN Display List "+cameraCount);
			
			if(useSharedCamera && gameplayCameras != null)
			{
				foreach (fjAmazingFrogCamera afCam in gameplayCameras)
				{
					cam = afCam;
					if(cam.IsOverridden())
					{
						cam.cameraOverride.SetEnabled(false);
						cam.cameraOverride.SetCameraEnabled(false);
					}
					cam.SetEnabled(false);
					cam.SetCameraEnabled(false);
				}
			}
			
			// defaultCamera is the fallback when no camera qualified, and it is turned off
			// whenever any camera is shown.
			if(defaultCamera != null)
			{
				if(cameraCount <= 0)
				{							
					if(!enableOverride)
						defaultCamera.enabled = true;							
				}
				else
				{
					defaultCamera.enabled = false;
				}
			}
			
			int i = 0;
			foreach (fjAmazingFrogCamera afCam in displayList)
			{
				// Rectangles use 1-based slot numbers out of cameraCount total, for example slots 1 and 2
				// of 2 for a two-player split.
				i++;
				cam = afCam;
				if(cam.IsOverridden())
				{
					// The override camera gets the slot because it is the one rendering for this
					// player.
					cam.cameraOverride.SetCameraRect(i,cameraCount);					
				}else
				{
					cam.SetCameraRect(i,cameraCount);					
				}
				
			}
		}
		
		
	}
	
	/// <summary>
	/// Builds the split from "Player"-tagged objects instead of the registered lists. Each frog
	/// using a camera channel gets a cameraReference from 1 upward, and the layout count is capped
	/// at 4 even if more frogs qualify.
	/// </summary>
	public virtual void OldLateUpdate()
	{
		GameObject[] frogs = GameObject.FindGameObjectsWithTag("Player");
		int frogCount = 0;
		GameObject frog = null;
		fjFrogData fd = null;
		List<fjFrogData> displayList = new List<fjFrogData>();

		if(isUsingMovieCamera)
			return;
			

		if(useSharedCamera)
		{			
			defaultCamera.enabled = true;			
			
			foreach (object obj in frogs)
			{
				frog = (GameObject)obj;
				fd = (fjFrogData)frog.GetComponent(typeof(fjFrogData));
				if(fd != null)
					fd.DeactivateCamera();
				
				
			}
		}else
		{
			int i = 1;
			foreach (object obj in frogs)
			{
				frog = (GameObject)obj;				
				fd = frog.GetComponent<fjFrogData>();	
				if(fd != null && fd.IsUsingCameraChannel())
				{
					fd.cameraReference = i;
					displayList.Add(fd);
					frogCount++;
					i++;
				}
			}
			
			if(defaultCamera != null)
				if(frogCount <= 0)
						defaultCamera.enabled = true;
				else
					defaultCamera.enabled = false;
			
			if(frogCount > 4) frogCount = 4;
			
			for(i = 0; i < displayList.Count; i++)
			{				
				fd = displayList[i];
				if(fd != null)
				{
					if(fd.cameraEnabled)
				fd.SetCameraRect(frogCount);
					
				}
			}
		}
	}
}
