/*
 * Serializable result of a tracking search; fjScan.GetNearestTaggedFrog fills it with squared
 * distance and degrees.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;

[Serializable]
public class TrackPlayer
{
	public bool inRange;
	public float distance;
	public Transform target;
	public float angle;
	
	public TrackPlayer()
	{
	}
}
