// Stand-in for Unity's UnityEngine.SceneManagement: the program has one scene, so this only lets the namespace exist.
namespace UnityEngine.SceneManagement
{
    public struct Scene { }
}
