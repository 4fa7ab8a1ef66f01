/// <summary>
/// When a joint on this object breaks, it tells its car which part came off, moves under
/// leaveParent's parent and clears its tag.
/// </summary>
[System.Serializable]
public class fjJointLeaveParent : UnityEngine.MonoBehaviour
{
	protected bool hasBroke;
	
	public UnityEngine.Transform leaveParent;
	
	public fjCarController Car;
	
	public fjJointLeaveParent()
	{
	}
	
	public virtual void Start()
	{
	}
	
	public virtual bool getJointHasBroke()
	{
		return this.hasBroke;
	}
	
	public virtual void OnJointBreak()
	{
		if (this.hasBroke)
		{
			return;
		}
		if (this.Car)
		{
			this.Car.ObjectDetached(this.gameObject.name);
		}
		this.transform.parent = this.leaveParent.parent;
		this.gameObject.tag = "Untagged";
		// The latch makes later break callbacks return early, so each part detaches once.
		this.hasBroke = true;
	}
	
	public virtual void Main()
	{
	}
	}
