/*
 * Shows a speech bubble with dialogue chosen from profiles in a JSON resource. displayMessage
 * picks a random entry for a profile and starts the UpdateMessage coroutine. That coroutine
 * redraws the text, sets a display time and starts StartTrackingTransform, which moves the bubble
 * to the tracked transform each frame until the drop time passes and then hides it. The instance
 * found in the scene loads and caches the profile table for every bubble. setTrackTransfrom must
 * be called before a message is shown.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using System.Collections;
using UnityScript.Lang;

[Serializable]
public class fjSpeechBubble : MonoBehaviour
{
	public fjSpeechRenderer speechRenderer;

	public fjSpeechDrawer speechDrawer;

	public TextDisplay dialogue1;

	public TextDisplay dialogue2;

	public TextDisplay ouyaButton;

	public Renderer smallRenderer;

	public Renderer largeRenderer;

	public bool onDisplay;

	public Transform speachHolder;

	[NonSerialized]
	private static fjSpeechBubble instance;

	protected bool hasSignal;

	protected float lostSignalTimeStamp;

	protected float lastProfileChangeTime;

	protected string currentProfile;

	protected bool inited;

	protected float timePassed;

	protected bool isHiding;

	protected float dropTime;

	protected bool hasData;

	protected Camera interfaceCamera;

	protected Camera trackCamera;

	protected Transform trackTransfrom;

	protected bool isTracking;

	protected float startTrackTime;

	private Hashtable config;

	private Hashtable speechProfiles;

	protected bool speachInUse;

	protected bool following;

	protected bool breakFlow;

	public fjSpeechBubble()
	{
		this.currentProfile = "none";
	}

	/// <summary>
	/// Caches the first fjSpeechBubble found in the scene; clones made by GenerateSpeachBubble load
	/// their profiles through it.
	/// </summary>
	public static fjSpeechBubble GetInstance()
	{
		if (!instance)
		{
			instance = UnityEngine.Object.FindObjectOfType(typeof(fjSpeechBubble)) as fjSpeechBubble;
		}
		return instance;
	}

	public virtual fjSpeechBubble GenerateSpeachBubble()
	{
		GameObject clone = (GameObject)UnityEngine.Object.Instantiate(this.gameObject, base.transform.position, base.transform.rotation);
		return (fjSpeechBubble)clone.GetComponent(typeof(fjSpeechBubble));
	}

	/// <summary>
	/// Loads _data/gamedialogue once and returns its dialogue table, which maps each profile name
	/// to a list of entries.
	/// </summary>
	public virtual Hashtable GetProfile()
	{
		if (!hasData)
		{
			TextAsset textAsset = (TextAsset)Resources.Load("_data/gamedialogue");
			object decoded = MiniJSON.jsonDecode(textAsset.text);
			decoded = ((decoded as Hashtable) ?? RuntimeServices.Coerce(decoded, typeof(Hashtable)));
			this.config = (Hashtable)decoded;
			this.speechProfiles = (this.config["dialogue"] as Hashtable);
			this.hasData = true;
		}
		return this.speechProfiles;
	}

	public virtual void displayMessage(string profile)
	{
		// Repeating the current profile within 5 seconds of its last change only restarts the
		// display timer, so the same text stays up longer.
		if (this.currentProfile == profile && !(Time.time - this.lastProfileChangeTime >= 5f))
		{
			this.startTrackTime = Time.time;
			this.timePassed = 0;
		}
		else
		{
			if (!this.hasData)
			{
				this.speechProfiles = GetInstance().GetProfile();
				this.hasData = true;
			}
			if (this.speechProfiles.ContainsKey(profile))
			{
				// Each entry is a list of four strings: two dialogue lines, a help-button text,
				// and a drop time parsed as a float. Entries of any other length are skipped.
				ArrayList entries = this.speechProfiles[profile] as ArrayList;
				int pick = UnityEngine.Random.Range(0, entries.Count);
				ArrayList entry = entries[pick] as ArrayList;
				if (entry.Count == 4)
				{
					// A different profile arriving less than 1 second after the last change is
					// dropped unless its drop time is at least 0.5. For example, an entry with 0.3
					// that comes 0.4 s after another is ignored.
					if (this.currentProfile != profile && !(Time.time - this.lastProfileChangeTime >= 1f) && !(UnityBuiltins.parseFloat(entry[3] as string) >= 0.5f))
					{
						return;
					}
					this.currentProfile = profile;
					this.lastProfileChangeTime = Time.time;
					this.StartCoroutine_Auto(this.UpdateMessage(entry[0] as string, entry[1] as string, entry[2] as string, UnityBuiltins.parseFloat(entry[3] as string)));
				}
			}
		}
	}

	public virtual void setTrackCamera(Camera cam)
	{
		this.trackCamera = cam;
	}

	public virtual void setTrackTransfrom(Transform trans)
	{
		this.trackTransfrom = trans;
	}

	public virtual void Start()
	{
		this.initBubble();
	}

	public virtual void initBubble()
	{
		if (this.inited)
		{
			return;
		}
		if (!speechRenderer)
		{
			speechRenderer = base.gameObject.GetComponentInChildren<fjSpeechRenderer>();
		}
		this.lastProfileChangeTime = Time.time;
		GameObject interfaceObject = GameObject.FindWithTag("InterfaceCamera");
		this.interfaceCamera = interfaceObject.camera;
		this.interfaceCamera.useOcclusionCulling = false;
		Camera[] cameras = interfaceObject.GetComponentsInChildren<Camera>();
		int i = 0;
		int length = cameras.Length;
		while (i < length)
		{
			cameras[i].useOcclusionCulling = false;
			i++;
		}
		Debug.Log(interfaceObject.name);
		this.hideMe();
		this.inited = true;
	}

	public virtual void hideMe()
	{
		iTween.Stop(this.speachHolder.gameObject, true);
		this.smallRenderer.enabled = false;
		this.largeRenderer.enabled = false;
		this.dialogue1.DrawText(string.Empty);
		this.dialogue2.DrawText(string.Empty);
		this.ouyaButton.DrawText(string.Empty);
		this.speechRenderer.isRendering = false;
		this.onDisplay = false;
	}

	public virtual void UpdateMessage(string _dialogue1, string _dialogue2)
	{
		this.StartCoroutine_Auto(this.UpdateMessage(_dialogue1, _dialogue2, string.Empty, 0.4f));
	}

	public virtual IEnumerator UpdateMessage(string _dialogue1, string _dialogue2, string helpButton, float _dropTime)
	{
		// Clears the flags that a loop started by an earlier message checks.
		while (this.isTracking)
		{
			this.isTracking = false;
			this.following = false;
		}
		yield return new WaitForEndOfFrame();
		if (this.isHiding)
		{
			this.isHiding = false;
		}
		this.hideMe();
		// The one-string overload passes an empty first line and so gets the small bubble; two
		// lines use the large one.
		if (_dialogue1 == string.Empty)
		{
			this.smallRenderer.enabled = true;
		}
		else
		{
			this.largeRenderer.enabled = true;
		}
		this.dialogue1.DrawText(_dialogue1);
		this.dialogue2.DrawText(_dialogue2);
		this.ouyaButton.DrawText(helpButton);
		this.startTrackTime = Time.time;
		this.timePassed = 0;
		this.breakFlow = false;
		// Seconds the bubble stays up; the short overloads use 0.4.
		this.dropTime = _dropTime;
		this.StartCoroutine_Auto(this.StartTrackingTransform());
	}

	public virtual void Update()
	{
		// Seconds since the message, or its last repeat, began; the tracking loop compares this
		// with dropTime.
		this.timePassed = Time.time - this.startTrackTime;
	}

	public virtual void OnDisable()
	{
		this.isTracking = false;
	}

	public virtual IEnumerator StartTrackingTransform()
	{
		this.isTracking = true;
		this.following = true;
		this.speechRenderer.StartRendering();
		while (this.isTracking)
		{
			base.transform.position = this.trackTransfrom.position;
			yield return new WaitForEndOfFrame();
			// Hides once the elapsed time exceeds the drop time: with 0.4, the bubble closes on
			// the first frame after 0.4 seconds.
			if (!(this.timePassed <= this.dropTime))
			{
				this.isHiding = true;
				this.hideMe();
				this.isTracking = false;
			}
		}
	}

	public virtual void UpdateMessage(string _dialogue1)
	{
		this.StartCoroutine_Auto(this.UpdateMessage(string.Empty, _dialogue1, string.Empty, 0.4f));
	}

	public virtual void Main()
	{
	}
}
