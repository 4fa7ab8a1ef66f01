using System;
using UnityEngine;

[Serializable]
public class fjGameOverDisplay : MonoBehaviour
{
	public TextDisplaySprites title;
	public TextMesh totalBeta;
	public TextMesh totalGamma;
}
