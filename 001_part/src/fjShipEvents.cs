[System.Serializable]
public class fjShipEvents : UnityEngine.MonoBehaviour
{
	public fjSpaceShipController target;
	
	protected int shotCount;
	
	public fjShipEvents()
	{
	}
	
	public virtual void HitByBullet()
	{
		UnityEngine.Debug.Log("hitbybullet fjShipEvents");
		this.shotCount++;
		// Every hit is forwarded; the count only grows.
		if (this.shotCount > 0)
		{
			this.target.gameObject.SendMessage("HitByBullet");
		}
	}
	
	public virtual void HitExplosion()
	{
		// SendMessage reaches every component on the ship object that defines HitExplosion.
		this.target.gameObject.SendMessage("HitExplosion");
	}
	
	public virtual void Main()
	{
	}
	}
