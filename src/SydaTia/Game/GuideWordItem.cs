/*
 * Holds an OK button reference; OnShow has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class GuideWordItem : MonoBehaviour
    {
        public Button buttonOk;

        public void OnShow()
        {
        }
    }
}
