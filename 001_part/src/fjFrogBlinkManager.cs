/*
 * Holds a protected frog data reference and defines no behaviour of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class fjFrogBlinkManager : MonoBehaviour
{
	protected fjFrogData frogData;

	public virtual void Main()
	{
	}
}
