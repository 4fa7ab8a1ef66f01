/*
 * Lets a frog trigger a group of switch objects. When an interaction arrives with a frog in its
 * data, a broken switch plays a sound and vaporizes that frog. A working one sends ActivateSwitch
 * with the frog to every listed object, then ignores further interactions for useTime seconds.
 */
using System;
using Boo.Lang;
using UnityEngine;
using System.Collections;

[Serializable]
public class fjFrogActivateSwitch : MonoBehaviour
{
	public GameObject[] switches;

	protected bool inUse;

	public float useTime;

	public bool isBroken;

	public AudioSource killSound;

	public fjFrogActivateSwitch()
	{
		this.useTime = 10f;
	}

	public virtual void Start()
	{
		this.gameObject.tag = "FrogInteraction";
	}

	public virtual IEnumerator ActivateInteraction(Hashtable _data)
	{
		fjFrogData frogData = null;
		if (this.isBroken)
		{
			if (_data.Contains("frog"))
			{
				frogData = (_data["frog"] as fjFrogData);
				this.killSound.Play();
				this.StartCoroutine(frogData.Vaperize());
			}
			yield break;
		}
		if (!this.inUse)
		{
			if (_data.Contains("frog"))
			{
				frogData = (_data["frog"] as fjFrogData);
				int i = 0;
				GameObject[] switchObjects = this.switches;
				int length = switchObjects.Length;
				while (i < length)
				{
					GameObject switchObject = switchObjects[i];
					this.inUse = true;
					Hash switchData = new Hash();
					switchData.Add("frog", frogData);
					switchObject.SendMessage("ActivateSwitch", switchData);
					i++;
				}
			}
			// The lock lasts useTime seconds (10 by default), and this wait runs even when no frog
			// was passed.
			yield return new WaitForSeconds(this.useTime);
			this.inUse = false;
		}
		yield break;
	}

	public virtual void Main()
	{
	}
}
