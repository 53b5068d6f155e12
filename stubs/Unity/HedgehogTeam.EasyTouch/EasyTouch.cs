// Stand-in for EasyTouch: no touch screen; the player raises touches with EasyTouch.Touch, which this
// component plays over the next frames (On_TouchDown each frame while dragging, then On_TouchUp).
using System.Collections.Generic;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public Vector2 position;
        public Vector2 startPosition;
    }

    public class EasyTouch : MonoBehaviour
    {
        public delegate void TouchDownHandler(Gesture gesture);
        public delegate void TouchUpHandler(Gesture gesture);

        public static event TouchDownHandler On_TouchDown;
        public static event TouchUpHandler On_TouchUp;

        /// <summary>Frames a touch stays down while it drags from its start to its end.</summary>
        public const int DragFrames = 5;

        private static EasyTouch s_Instance;
        private readonly Queue<(Vector2 start, Vector2 end, GameObject uiElement)> m_Pending = new Queue<(Vector2, Vector2, GameObject)>();
        private GameObject m_FirstUIElement;
        private int m_Frame = -1;
        private (Vector2 start, Vector2 end, GameObject uiElement) m_Touch;

        public static EasyTouch instance
        {
            get
            {
                if (s_Instance == null) s_Instance = new GameObject("EasyTouch").AddComponent<EasyTouch>();
                return s_Instance;
            }
        }

        /// <summary>The UI element the current touch started on (null when it started on the game).</summary>
        public GameObject GetFirstUIElement(Vector2 position) { return m_FirstUIElement; }

        /// <summary>Stand-in only: a touch from start to end in screen pixels, begun on uiElement if given.</summary>
        public static void Touch(Vector2 start, Vector2 end, GameObject uiElement = null)
        {
            instance.m_Pending.Enqueue((start, end, uiElement));
        }

        private void Update()
        {
            if (m_Frame < 0)
            {
                if (m_Pending.Count == 0) return;
                m_Touch = m_Pending.Dequeue();
                m_Frame = 0;
            }
            m_FirstUIElement = m_Touch.uiElement;
            float t = (float)m_Frame / (DragFrames - 1);
            var (start, end, _) = m_Touch;
            var gesture = new Gesture { startPosition = start };
            if (m_Frame < DragFrames)
            {
                gesture.position = new Vector2(start.x + (end.x - start.x) * t, start.y + (end.y - start.y) * t);
                m_Frame++;
                On_TouchDown?.Invoke(gesture);
            }
            else
            {
                gesture.position = end;
                m_Frame = -1;
                On_TouchUp?.Invoke(gesture);
                m_FirstUIElement = null;
            }
        }
    }
}
