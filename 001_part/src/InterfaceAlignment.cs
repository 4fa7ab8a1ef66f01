/*
 * On Awake, finds a ScaleToFitInterface in the scene and registers this transform under the chosen
 * alignment; without one, nothing happens.
 */
using UnityEngine;

[System.Serializable]
public class InterfaceAlignment : MonoBehaviour
{
	public fjScaleAlignment scaleAlignment;	
	public InterfaceAlignment ()
	{
		scaleAlignment = fjScaleAlignment.CENTER;
	}
	
	// Use this for initialization
	public virtual void Awake ()
	{
		var scaleFit = (ScaleToFitInterface) FindObjectOfType(typeof(ScaleToFitInterface));
		if(scaleFit != null)
			scaleFit.addInterfaceGameObject(transform, scaleAlignment);
	}
}
