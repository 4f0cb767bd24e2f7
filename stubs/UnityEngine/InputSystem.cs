// Stand-in for the Unity Input System package (UnityEngine.InputSystem): the keyboard's keys,
// pressed by the host for one frame.
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();

        public KeyControl spaceKey { get; } = new KeyControl();
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class KeyControl
    {
        int pressedFrame = -1;

        public bool wasPressedThisFrame => pressedFrame == Time.frameCount;

        /// <summary>Host: the key goes down in the next frame.</summary>
        public void Press() => pressedFrame = Time.frameCount + 1;
    }
}
