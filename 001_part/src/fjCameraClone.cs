/*
 * Keeps myCamera in step with parentCamera each LateUpdate. Its enabled state depends on the
 * active quality level's name. A far camera renders the band beyond the parent's far plane, out to
 * the camera manager's cull distance. Otherwise myCamera can be cut to end just past the parent's
 * near plane. Rect, and with it field of view, can also be copied.
 */
using UnityEngine;

[System.Serializable]
public class fjCameraClone : MonoBehaviour {
	
	public Camera parentCamera;
	public Camera myCamera;
	
	public bool cloneRect = true;
	public bool cloneFOV = true;
	
	public bool changeClipping = true;
	
	public bool isFarCam = false;
	
	public bool overrideQuality = false;
	
	public void LateUpdate(){
		UpdateCamera();
	}
	
	public virtual void UpdateCamera() {
		
		if(!myCamera || !parentCamera){
			// Both cameras are needed; without them the method logs the parent object's name and
			// changes nothing.
			Debug.Log("WARNING:: Camera not found "+gameObject.transform.parent.name);
			return;
		}
		
		if(overrideQuality){
			myCamera.enabled = parentCamera.enabled;
		}else{
			string[] names = null;
			names = QualitySettings.names;
			string stringQuality = names[ QualitySettings.GetQualityLevel()];
		
			// Each quality name listed here disables myCamera whether it is far or near; any other
			// level mirrors the parent's enabled flag.
			switch( stringQuality){
				case "RaccoonCity":
					myCamera.enabled = false;
				break;
				case "LowFi":
					if(isFarCam){
						myCamera.enabled = false;
						
					}else{
						myCamera.enabled = false;
					}
				break;
					
				case "Great":
					if(isFarCam){
						myCamera.enabled = false;
						
					}else{
						myCamera.enabled = false;
					}
				break;
				
				case "Frogtastic":
					if(isFarCam){
						myCamera.enabled = false;
						
					}else{
						myCamera.enabled = false;
					}
				break;
				
				case "Ultron":
					myCamera.enabled = false;
				break;
				
				default:
					myCamera.enabled = parentCamera.enabled;
				break;
			}
		}
		
		if(isFarCam){
			float drawCullingDistance = fjCameraManager.GetInstance().GetDrawCullDistance();
			// Example: a parent far plane of 300 puts this near plane at 280, so the two cameras
			// overlap by 20 units and leave no gap at the seam.
			myCamera.nearClipPlane = parentCamera.farClipPlane - 20.0f;
			myCamera.farClipPlane = drawCullingDistance;
		}else if(changeClipping){
			myCamera.farClipPlane = parentCamera.nearClipPlane + 0.2f;
		}
		
		
		if( cloneRect){
			myCamera.rect = parentCamera.rect;
			// Field of view is copied only when cloneRect is also on.
			if( cloneFOV)
				myCamera.fieldOfView = parentCamera.fieldOfView;
		}
	}
}
