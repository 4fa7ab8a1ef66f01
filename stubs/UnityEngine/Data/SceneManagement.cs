// Stand-in for the namespace UnityEngine.SceneManagement: the game's files name it in a using and
// call nothing in it (scenes load through Application.LoadLevel); SceneManager keeps it in being.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}
