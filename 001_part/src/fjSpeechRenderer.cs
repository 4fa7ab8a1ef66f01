/*
 * Records where this object appears on screen. After StartRendering, every camera that renders the
 * object adds its screen position to a list, which callers read through GetScreenRenderPositions
 * and empty with ClearCache.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using System.Collections.Generic;

[Serializable]
public class fjSpeechRenderer : MonoBehaviour
{
	public bool isRendering;

	public List<Vector3> screenPositionsToRender;

	protected Transform trackTransform;

	public virtual void StartRendering()
	{
		if (this.isRendering)
		{
			return;
		}
		// Each start gets a fresh list; calls made while already rendering keep the current list.
		this.screenPositionsToRender = new List<Vector3>();
		this.isRendering = true;
	}

	public virtual void OnDisable()
	{
		this.isRendering = false;
	}

	public virtual void ClearCache()
	{
		this.screenPositionsToRender.Clear();
	}

	public virtual List<Vector3> GetScreenRenderPositions()
	{
		return this.screenPositionsToRender;
	}

	public virtual void OnWillRenderObject()
	{
		if (this.isRendering)
		{
			Vector3 screenPosition = Camera.current.WorldToScreenPoint(base.transform.position);
			if (!RuntimeServices.EqualityOperator(screenPosition, null))
			{
				this.screenPositionsToRender.Add(screenPosition);
			}
		}
	}

	public virtual void Main()
	{
	}
}
