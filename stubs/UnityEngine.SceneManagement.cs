// Stand-in for the Unity engine's SceneManager: a load takes effect at the end of the frame (Engine.cs).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name)
        {
            Engine.pending = name;
        }
    }
}
