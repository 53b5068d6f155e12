// Stand-in for Unity's keyboard input (UnityEngine: Input, KeyCode). The only key is the back key, which
// the start program's `back` command holds down for one frame.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        // The key held down during the current frame, set by the start program.
        public static KeyCode? keyDown;

        public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
    }
}
