/// <summary>
/// Each LateUpdate shows the asset while the frog's character interaction senses an object and the
/// frog is neither ragdolled nor locked, and hides it in every other case.
/// </summary>
[System.Serializable]
public class fjLightBulb : UnityEngine.MonoBehaviour
{
	public fjFrogData frogData;
	
	public fjCharacterInteraction characterInteraction;
	
	public UnityEngine.Transform targetBody;
	
	public UnityEngine.GameObject asset;
	
	protected float lastHide;
	
	public fjLightBulb()
	{
	}
	
	public virtual void Start()
	{
		this.HideObject();
		if (!this.frogData)
		{
			this.frogData = fjFrogData.ScanUpwardForFrogData(this.transform);
		}
	}
	
	public virtual void LateUpdate()
	{
		if (!this.characterInteraction)
		{
			// The interaction is looked up lazily because Start only resolves frogData; until it
			// exists, the update returns early.
			this.characterInteraction = this.frogData.GetCharacter().GetCharacterInteraction();
		}
		if (!this.characterInteraction)
		{
			return;
		}
		if (this.frogData.GetRagdoll().IsRagdoll())
		{
			this.HideObject();
			return;
		}
		if (this.characterInteraction.SensesObject() && !this.frogData.IsLocked())
		{
			this.ShowObject();
			return;
		}
		this.HideObject();
	}
	
	/// <summary>Hide object.</summary>
	public virtual void HideObject()
	{
		this.lastHide = UnityEngine.Time.time;
		this.asset.SetActive(false);
	}
	
	public virtual void ShowObject()
	{
		this.asset.SetActive(true);
		// A target at (0,1,0) whose up is world up puts the bulb at (0,1.5,0).
		this.transform.position = this.targetBody.transform.position + this.targetBody.transform.up * 0.5f;
	}
	
	public virtual void Main()
	{
	}
	}
