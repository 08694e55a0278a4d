// Stand-in for UnityEngine.SceneManagement: GameNamingScheme imports the namespace and calls
// nothing in it.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
