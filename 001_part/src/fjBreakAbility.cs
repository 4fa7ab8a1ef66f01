using System;
using UnityEngine;

[Serializable] //Allows it to show inspector editor for fjGrabHandInfo
public class fjBreakAbility
{ // breaking off from fixed joints and from bone connections

	public bool breakForceEnabled = true;
	
	/// <summary>
	/// Used only when breakForceEnabled is set; lower values let attached parts break away more
	/// easily.
	/// </summary>
	public float breakForce = 75;  // to preserve structural connections, so that things can't hang on players

	public float breakTorque = 1000;	// parts will break off upon the application of enough motional force, even from external agents
 
}
