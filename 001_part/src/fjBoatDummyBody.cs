/*
 * Stands in for a parked vehicle. It picks and applies a skin and watches for a player within
 * activationDistance. On activation it hides itself and spawns boatPrefab at its own pose with the
 * same skin, linking the new fjBoatController or fjBlimpController back to it. When that live
 * vehicle calls ReParkBoat, the dummy reappears at the vehicle's pose and resumes its proximity
 * checks, with isActive and dummyBody collisions marking which phase it is in.
 */
using System.Collections.Generic;
using UnityEngine;

public class fjBoatDummyBody : MonoBehaviour {

	
	/// <summary>
	/// A value of −1 or an out-of-range index makes SelectMaterial choose a material at random.
	/// </summary>
	public int selectedMaterialId=-1;
	public Material[] materialOptions;
	public Material specialMaterial;
	public bool useSpecialMaterial=false;
	public Renderer[] skinElements;
	public GameObject boatPrefab;
	
	protected Material boatSkin;
	
	
	protected fjBoatController activeBoat;
	protected fjBlimpController activeBlimp;
	
	
	
	public bool activationLocked=false;
	
	public Renderer[] lockedRenderers;
	
	public Rigidbody dummyBody;
	
	protected bool isActive=false;
	
	
	
	
	public AudioClip enterBoatSound;
	public AudioClip exitBoatSound;
	
	
	
	
	protected List<string> detatchedBodys=new List<string>();
	
	
	
	public float activationDistance=150;
	public float reactivateRange=150;
	
	void Start () {
		
		foreach(Renderer ud in lockedRenderers){
			// The lock indicator renderers are shown only while activation is locked.
			ud.enabled=activationLocked;
		}
		
		if(useSpecialMaterial)
		{
			if(!specialMaterial) // use random material if specialMaterial is null
				SelectMaterial();
			else // use specialMaterial
				boatSkin=specialMaterial;
		}
		else 
			SelectMaterial();
		AssignSkin();
		
	}
	
	
	
	public void AssignSkin(){
		if(boatSkin!=null){
			
			foreach(Renderer ud in skinElements){
			
			
				//slightly cheak fix for site model
				if(ud.sharedMaterials.Length>=3) //3 - site model, 2 - regular fishing boat
				{
					Material[] siteMaterials=ud.sharedMaterials;
					// On renderers with three or more materials, slots 1 and 2 take the skin and
					// slot 0 keeps its own material.
					siteMaterials[1]=boatSkin;
					siteMaterials[2]=boatSkin;	
					ud.sharedMaterials=siteMaterials;
				}else
					ud.sharedMaterial=boatSkin;
				
			}
			
			CheckBreakables(boatSkin);
			
			
			// dummyBody is cached here, so it is set only when a skin exists.
			dummyBody=this.GetComponent<Rigidbody>();
			
		}
		
		
	}
	
	
	public void CheckBreakables(Material mat){
		
		
		fjBreakableObject breakable=gameObject.GetComponentInChildren<fjBreakableObject>();
		
			
		if(breakable!=null){
			breakable.broadcastSkin=mat;
		}
		
		
		
	}
	
	
	/// <summary>
	/// Stores the index of mat in materialOptions, with the last match winning, then revalidates
	/// it; the renderers change only on a later AssignSkin.
	/// </summary>
	public void SetMaterialId(Material mat){
		int i=0;
		
		
		
		foreach(Material ud in materialOptions){
			if(ud==mat){
				Debug.Log("Found material");
				selectedMaterialId=i;
			}
			
			i++;
		}
		
		SelectMaterial();
	}


	
	public void SetParked(){
		
	}
	
	
	void Update () {
		if(isActive)return;
		
		CheckProximity();
	}
	
	
	public void CheckProximity(){
		
		if(activationLocked)return;
		
		
		TrackPlayer plTrack=fjScan.GetNearestPlayer(this.transform,activationDistance,360);
		
		if(plTrack.inRange){
			
			ActivateBoat();
			
		}
		
	}
	
	
	
	public Material GetBoatSkin(){
		return boatSkin;
	}
	
	
	
	public void SelectMaterial(){
		// Random.Range with ints excludes the upper bound, so the result runs from 0 to Length−1.
		int materialOption=Random.Range(0,materialOptions.Length);
		
		if(selectedMaterialId==-1)selectedMaterialId=materialOption;
		else selectedMaterialId=(selectedMaterialId>=0 && selectedMaterialId<materialOptions.Length)?selectedMaterialId:materialOption;
		
		boatSkin=materialOptions[selectedMaterialId];
	}
	
	
	public void ActivateBoat(){
		// The dummy stops colliding and is hidden before the live vehicle appears in the same
		// spot.
		DeactivateDummy();
		gameObject.SetActive(false);
		
		GameObject boat=Instantiate(boatPrefab,this.transform.position,this.transform.rotation) as GameObject;
		
		fjClonedMaterial cloner=boat.GetComponent<fjClonedMaterial>();
		if(cloner)cloner.SetClonedMaterial(boatSkin);
		
		// A prefab with a boat controller is linked as a boat; otherwise a blimp controller is
		// tried.
		activeBoat=boat.GetComponent<fjBoatController>();
		if(activeBoat)activeBoat.SetParkedVersion(this);
		else{
			activeBlimp=boat.GetComponent<fjBlimpController>();
			if(activeBlimp)activeBlimp.SetParkedVersion(this);
		}
		
	}
	
	
	public void DeactivateDummy(){
		isActive=true;
		dummyBody.detectCollisions=false;
		
	}
	
	public void ReParkBoat(Transform t){
		gameObject.SetActive(true);
		transform.position=t.position;
		transform.rotation=t.rotation;
		isActive=false;
		dummyBody.detectCollisions=true;
	}
	
	
	
	//-------------------------------------
	
	public void PlayOneTime2D(AudioClip clip, float volume, float pitch)
	{

		if (clip == null)
		{
			return;
		}

		GameObject go = new GameObject("One shot audio");
		go.transform.parent = this.transform.parent;
		go.transform.position =this.transform.position;


		AudioSource aSource = (AudioSource)go.AddComponent(typeof(AudioSource));

		aSource.clip = clip;
		aSource.volume = volume;
		aSource.pitch = pitch;

		aSource.Play();
		// The temporary audio object is removed once the clip's length has elapsed.
		Destroy(go, clip.length);
	}
	//-------------------------------------
}
