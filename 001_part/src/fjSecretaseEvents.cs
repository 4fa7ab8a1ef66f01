/// <summary>
/// Bullet and explosion hits on this object are passed on to the assigned fjSecretaseFlight target,
/// and each bullet hit is logged and counted.
/// </summary>
[System.Serializable]
public class fjSecretaseEvents : UnityEngine.MonoBehaviour
{
	public fjSecretaseFlight target;
	
	protected int shotCount;
	
	public fjSecretaseEvents()
	{
	}
	
	public virtual void HitByBullet()
	{
		UnityEngine.Debug.Log("hitbybullet fjSecretaseEvents");
		this.shotCount++;
		if (this.shotCount > 0)
		{
			this.target.HitByBullet();
		}
	}
	
	/// <summary>Hits the explosion.</summary>
	public virtual void HitExplosion()
	{
		this.target.HitExplosion();
	}
	
	public virtual void Main()
	{
	}
	}
