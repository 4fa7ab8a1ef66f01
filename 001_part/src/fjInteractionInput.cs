/// <summary>
/// What the player asks of fjCharacterInteraction this frame: throw the held item, drop it, or
/// pick up the item in reach.
/// </summary>
[System.Serializable]
public class fjInteractionInput
{
	public bool throwItem;
	public bool drop;
	public bool pickup;
}
