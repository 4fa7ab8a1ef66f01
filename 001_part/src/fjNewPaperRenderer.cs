/*
 * Shows one newspaper per load, cycling through renderers: it hides them all, shows the one at the
 * saved index, and stores the next index in PlayerPrefs.
 */
using System;
using UnityEngine;

[Serializable]
public class fjNewPaperRenderer : MonoBehaviour
{
	public virtual void Awake()
	{
		int i = 0;
		GameObject[] papers = this.renderers;
		int length = papers.Length;
		while (i < length)
		{
			papers[i].SetActive(false);
			i++;
		}
		int paperIndex = PlayerPrefs.GetInt("nextNewspaper", 0);
		// An index past the end wraps to 0, so with 3 papers the order runs 0, 1, 2, 0.
		paperIndex = ((paperIndex >= this.renderers.Length) ? 0 : paperIndex);
		this.renderers[paperIndex].SetActive(true);
		paperIndex++;
		PlayerPrefs.SetInt("nextNewspaper", paperIndex);
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}

	public GameObject[] renderers;
}
