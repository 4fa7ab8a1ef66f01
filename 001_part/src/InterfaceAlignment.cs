using UnityEngine;

[System.Serializable]
public class InterfaceAlignment : MonoBehaviour
{
	public ScaleAlignment scaleAlignment;	
	public InterfaceAlignment ()
	{
		scaleAlignment = ScaleAlignment.CENTER;
	}
	
	// Use this for initialization
	public virtual void Awake ()
	{
		var scaleFit = (ScaleToFitInterface) FindObjectOfType(typeof(ScaleToFitInterface));
		if(scaleFit != null)
			scaleFit.addInterfaceGameObject(transform, scaleAlignment);
	}
}
