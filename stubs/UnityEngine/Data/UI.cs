// Stand-in for the namespace UnityEngine.UI (uGUI): the game's files name it in a using and use no
// widget in it; Text keeps it in being.
namespace UnityEngine.UI
{
	public class Text : Behaviour { }
}
