/*
 * Applies one material to a set list of renderers and gives the same material to the first
 * breakable child, so its pieces match.
 */
using UnityEngine;


public class fjClonedMaterial : MonoBehaviour {

	public Renderer[] renderers;
	
	public void SetClonedMaterial(Material mat){
		
		
		CheckBreakables(mat);
		
		
		foreach(Renderer ud in renderers){
			ud.sharedMaterial=mat;
		}
		
		
	}
	
	
	public void CheckBreakables(Material mat){
		
		
		fjBreakableObject breakable=gameObject.GetComponentInChildren<fjBreakableObject>();
		
			
		if(breakable!=null){
			breakable.broadcastSkin=mat;
		}
		
		
		
	}
}
