// Stand-in for Unity's keyboard input (UnityEngine: Input, KeyCode). The player has no keys, so none is ever down.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return false; }
    }
}
