using UnityEngine;

/// <summary>
/// Network game manager: a network player starts, and restarts after its ship is lost, locked in
/// a seat made here at the manager's position.
/// </summary>
[System.Serializable]
public class fjNetworkManagerScript : MonoBehaviour
{
	[System.NonSerialized]
	public static fjNetworkManagerScript instance;
	public GameObject seatPrefab;		// what a player starts in (e.g. a ship holding an fjFrogPlacement); none gives a plain seat

	/// <summary>
	/// Lazily resolves the singleton: an existing component in the scene first, then a
	/// "_fjNetworkManager" object (created if absent), adding the component to it if needed.
	/// </summary>
	public static fjNetworkManagerScript GetInstance()
	{
		if (!instance)
		{
			instance = (fjNetworkManagerScript)Object.FindObjectOfType(typeof(fjNetworkManagerScript));
			if (!instance)
			{
				GameObject manager = GameObject.Find("_fjNetworkManager");
				if (manager == null)
					manager = new GameObject("_fjNetworkManager");
				instance = (fjNetworkManagerScript)manager.GetComponent(typeof(fjNetworkManagerScript));
				if (!instance)
					instance = (fjNetworkManagerScript)manager.AddComponent(typeof(fjNetworkManagerScript));
			}
		}
		return instance;
	}

	/// <summary>
	/// Makes a new seat at the manager's position: the seat prefab instantiated over the network,
	/// or, without one, a plain "FrogSeat" object. Returns its placement (null if the prefab has
	/// none).
	/// </summary>
	public virtual fjFrogPlacement MakeFrogSeat()
	{
		if (seatPrefab)
		{
			GameObject seatObject = Network.Instantiate(seatPrefab, transform.position, transform.rotation, 0) as GameObject;
			return seatObject ? seatObject.GetComponentInChildren<fjFrogPlacement>() : null;
		}
		GameObject seat = new GameObject("FrogSeat");
		seat.transform.position = transform.position;
		seat.transform.rotation = transform.rotation;
		fjFrogPlacement placement = seat.AddComponent<fjFrogPlacement>();
		placement.exitStyle = new ExitStyle();
		return placement;
	}
}
