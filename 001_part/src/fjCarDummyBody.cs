using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class fjCarDummyBody : MonoBehaviour {
	//represents non-drivable version of car, with the skins and all to spawn locations
	//has positions, starts a car whenever a frog enters it
	//cloaked in fakeness because the engines off
	
	public int selectedMaterialId = -1;
	public Material[] materialOptions;
	public Material specialMaterial;
	public bool useSpecialMaterial = false;
	
	public Renderer[] skinElements;
	public GameObject carPrefab;
	
	public MeshFilter[] matchDeformMeshes;
	public MeshCollider[] matchDeformColliders;
	
	protected Material carSkin;
	protected fjCarController activeCar;
		
	public Rigidbody dummyBody;
	public GameObject[] detacthable;
	
	public AudioClip enterCarSound;
	public AudioClip exitCarSound;
	
	protected List<string> detatchedBodys = new List<string>();
	
	public virtual void Start()
	{
		if(useSpecialMaterial){
			// A flagged special material is used only when it is set; otherwise a material is
			// picked from materialOptions.
			if(!specialMaterial) SelectMaterial(); else carSkin = specialMaterial;
		}
		else{
			 SelectMaterial();
		}
		
		AssignSkin();
	}
	
	public virtual void AssignSkin()
	{
		if(carSkin){
			foreach(Renderer ud in skinElements){
				if(ud.sharedMaterials.Length >= 3){
					Material[] mats = ud.sharedMaterials;
					mats[1] = carSkin;
					mats[2] = carSkin;
					ud.sharedMaterials = mats;
				}else{
					ud.sharedMaterial = carSkin;
				}
			}
			
			// dummyBody is fetched here only when a skin exists; without one it keeps whatever it
			// was set to in the Inspector.
			dummyBody = GetComponent<Rigidbody>();
		}
	}
	
	public virtual void SetMaterialId(Material mat)
	{
		int i = 0;
		// When several options match, the last index wins; with no match the previous id is kept,
		// and SelectMaterial then checks it.
		foreach(Material ud in materialOptions)
		{
			if(ud == mat){
				Debug.Log("Found material");
				selectedMaterialId = i;
			}
			i++;
		}
		SelectMaterial();	
	}
	
	public virtual void AddBrokenJoint(string n)
	{
		bool foundObject = false;
		// Every detachable whose name matches is recorded and destroyed, so duplicate names each
		// add an entry; a name with no match is not recorded.
		foreach(GameObject ud in detacthable){
			if(ud && ud.name == n){
				Debug.Log("attampt to kill door " + n);
				detatchedBodys.Add(n);
				Destroy(ud);
			}
		}
	}
	
	public virtual bool isDetached(string n)
	{
		bool foundMe = false;
		foreach(string ud in detatchedBodys)
			if(ud == n) foundMe = true;
			
		return foundMe;
	}
	
	public virtual void ResolveAttachments(List<string> detachedObjects)
	{
		foreach(string ud in detachedObjects) AddBrokenJoint(ud);
	}
	
	public virtual void  SetParked()
	{
		PlayOneTime2D(exitCarSound, 1.5f,1.0f);
		dummyBody.detectCollisions = true;
	}
	
	public virtual Material GetCarSkin()
	{
		return carSkin;
	}
	
	/// <summary>
	/// An id of -1 or an out-of-range id is replaced by a random index. An empty materialOptions
	/// array makes the indexing fail.
	/// </summary>
	public virtual void SelectMaterial()
	{
		int selMatId = Random.Range(0, materialOptions.Length);
		
		if(selectedMaterialId == -1) 
			selectedMaterialId = selMatId;
		else selectedMaterialId = selectedMaterialId >= 0 && selectedMaterialId < materialOptions.Length ? selectedMaterialId : selMatId;
		
		carSkin = materialOptions[selectedMaterialId];
	}
	
	public virtual void EnterCar(fjFrogData frogData, fjCarDoorId doorID)
	{
		PlayOneTime2D(enterCarSound, 1.5f,1.0f);
		DeactivateDummy();		
		
		//make the car real
		GameObject o = (GameObject)Instantiate(carPrefab, transform.position, transform.rotation);
		activeCar = (fjCarController)o.GetComponent(typeof(fjCarController));
		//send skin and control to car object
		StartCoroutine(activeCar.EnterFrog(this, frogData, doorID));
		
		
		// EnterFrog has already run all of its setup inside StartCoroutine, so deactivating the
		// dummy here does not cut that setup short.
		gameObject.SetActive(false);
		
	}
	
	public virtual void DeactivateDummy()
	{
		//render deactivated
		dummyBody.detectCollisions = false;
	}
	
	public virtual void ActivateCar()
	{
	}
	
	public virtual void Explode()
	{
	}
	
	public virtual void PlayOneTime2D(AudioClip clip, float volume, float pitch)
	{
		
		if(clip == null) return;
		
		
		GameObject audioObj = new GameObject("One shot audio");
		// The temporary audio object sits under the dummy's parent at its position and is
		// destroyed after the clip's length, which covers one play at pitch 1.
		audioObj.transform.parent = transform.parent;
		audioObj.transform.position = transform.position;
		
		AudioSource source = (AudioSource)audioObj.AddComponent(typeof(AudioSource));
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.Play();
		
		
		Destroy(audioObj, clip.length);
	}
	
}
