/*
 * Holds references to two dialogue text displays, a button text, and small and large bubble
 * renderers; its Start and Update do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class fjSpeechDrawer : MonoBehaviour
{
	public TextDisplay dialogue1;

	public TextDisplay dialogue2;

	public TextDisplay ouyaButton;

	public Renderer smallRenderer;

	public Renderer largeRenderer;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
