/*
 * A plain serializable settings holder for a variable fan; fjFanController reads
 * variablePowerValue, kept in -1..1 by its setter, and fanWindDisplay.
 */
using UnityEngine;

[System.Serializable]
public class fjVariableFanControls {
	
	public float minPower;
	public float maxPower = 100;
	
	public float variablePowerValue;
	
	
	public float maxBladeSpeed = 100;
	public float minBladeSpeed = 10;
	
	public Transform fanWindDisplay;
	
}
