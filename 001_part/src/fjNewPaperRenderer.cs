using System;
using UnityEngine;

[Serializable]
public class fjNewPaperRenderer : MonoBehaviour
{
	public virtual void Awake()
	{
		int num = 0;
		GameObject[] gameObjectArray = this.renderers;
		int length = gameObjectArray.Length;
		while (num < length)
		{
			gameObjectArray[num].SetActive(false);
			num++;
		}
		// Shows exactly one newspaper per run, cycling through renderers via a saved index that
		// wraps to zero once it reaches the array length.
		int num2 = PlayerPrefs.GetInt("nextNewspaper", 0);
		// An index saved when the array was longer falls back to the first entry instead of going
		// out of range.
		num2 = ((num2 >= this.renderers.Length) ? 0 : num2);
		this.renderers[num2].SetActive(true);
		num2++;
		PlayerPrefs.SetInt("nextNewspaper", num2);
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}

	public GameObject[] renderers;
}
