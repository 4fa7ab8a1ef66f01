/*
 * Runs a timed sequence on a frog placed inside. It shuts the door, gives the frog's procedural
 * material the next outfit from a list and saves that costume for the player. It then plays sounds
 * and a scrolling mist effect, reopens the door and launches the frog's ragdoll out.
 * ActivatePlayerControl drives the timing as a coroutine and starts ReleaseGas alongside it.
 * DeactivatePlayerControl releases the hold and reopens the door.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class fjRandomPortaloo : MonoBehaviour
{
	protected bool isControlled;

	public fjAutoDoorTrigger  autoDoor;

	public AudioSource[] fartSounds;
	public AudioSource plopSound;

	public Renderer fartMist;

	/// <summary>
	/// Option names matched against the material's Special_outfit enum options.
	/// </summary>
	public string[] costumes;

	public Transform shotLocation;

	protected int nextCostume;
	public virtual void Start()
	{
		// Random starting index. RandomMaterial advances the index before using it, so the first
		// outfit used is the one after this index.
		nextCostume = UnityEngine.Random.Range(0 , costumes.Length);
	}
	
	public  virtual IEnumerator ActivatePlayerControl(Hashtable _data)
	{
		Debug.Log("close the door after a couple of seconds");
		
		// _data must hold a fjFrogData under "frog" and a fjFrogPlacement under "placement"; the
		// casts throw on other types.
		fjFrogData hostFrog = (fjFrogData)_data["frog"];
		fjFrogPlacement hostPlacement = null;		
		hostPlacement = (fjFrogPlacement)_data["placement"];
		
		
		isControlled = true;
		int playerNum = hostFrog.playerNum;

		autoDoor.SetEnabled(false);
		
		yield return new WaitForSeconds(2);
		
		plopSound.Play();

		ProceduralMaterial materialClone = null;

		materialClone = hostFrog.frogMaterial as ProceduralMaterial;
		
		RandomMaterial(materialClone, playerNum);

		yield return new WaitForSeconds(1);

		fjCostumeManager.GetInstance().SavePlayerCostume(materialClone, playerNum);
		
		int random = UnityEngine.Random.Range(0 , fartSounds.Length);
		fartSounds[random].Play();
		
		// ReleaseGas runs on its own while this coroutine keeps waiting.
		StartCoroutine(ReleaseGas());
		
		yield return new WaitForSeconds(2);
		
		autoDoor.SetEnabled(true);
		
		yield return new WaitForSeconds(1);

		StartCoroutine(hostPlacement.ReleaseHold());
		List<Rigidbody> bodies = hostFrog.GetRagdoll().GetRigidbodysForThrow();

		hostFrog.GetRagdoll().DelayCollision();
		

		// Every ragdoll rigidbody gets the same push, with 150 and 0.3 passed along
		// shotLocation.forward.
		foreach(Rigidbody rb in bodies)
		{
			fjPhysicsToolBox.GetInstance().StartAddingForceDecreasing(rb, 150, 0.3f, shotLocation.forward);
		}
		
	}
	
	public virtual IEnumerator ReleaseGas()
	{
		float scrolled = 1f;
		// Slides the mist texture's vertical offset from 1 toward 0 by frame time, so the effect
		// lasts about one second. At 60 fps each frame subtracts about 0.017. The offset is then
		// reset to 1.
		while( scrolled > 0)
		{
			fartMist.material.mainTextureOffset = new Vector2(fartMist.material.mainTextureOffset.x, scrolled); //Make the main texture slide down	
			scrolled -= Time.deltaTime;
			yield return null;
		}
		fartMist.material.mainTextureOffset = new Vector2(fartMist.material.mainTextureOffset.x, 1);
	}
	
	public virtual void RandomMaterial(ProceduralMaterial _substance, int playerNum)
	{
		// With three costumes, index 2 becomes 3, which wraps to 0.
		nextCostume++;
		if(nextCostume >= costumes.Length)
			nextCostume = 0;
		ProceduralMaterial substance = _substance as ProceduralMaterial;
		
		if(substance)
		{
			ProceduralPropertyDescription[] pd = substance.GetProceduralPropertyDescriptions();
			for(int i = 0; i < pd.Length; i++)
			{
				ProceduralPropertyDescription op = pd[i];
				
				if(op.name == "Special_outfit")
				{
					
					int currEnum = substance.GetProceduralEnum(op.name);
					string[] enumOptions = op.enumOptions;
					int count = 0;
					int val = 0;
					foreach(string description in enumOptions)
					{
				
						Debug.Log(description);
						// If no option matches, val stays 0 and the first enum option is set.
						if(description == costumes[nextCostume])
							val = count;
						count++;
					}
					substance.SetProceduralEnum(op.name, val);
				}
			}
			// Regenerates the textures so the new outfit shows.
			substance.RebuildTextures();
		}
	}
	
	public virtual void  DeactivatePlayerControl(Hashtable _data)
	{
		fjFrogData hostFrog = (fjFrogData)_data["frog"];
		fjFrogPlacement hostPlacement = null;		
		hostPlacement = (fjFrogPlacement)_data["placement"];
		StartCoroutine(hostPlacement.ReleaseHold());
		isControlled = false;
		autoDoor.SetEnabled(true);
	}
	
	public virtual void Main ()
	{
		
	}
}
