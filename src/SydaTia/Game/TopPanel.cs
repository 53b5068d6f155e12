/*
 * Animated panel type that adds no behaviour to AbstractAnimPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;

namespace SydaTia.Game
{
    public class TopPanel : AbstractAnimPanel
    {
    }
}
