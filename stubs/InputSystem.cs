// Stand-in for the Input System package's InputAction: enabling and the performed and canceled
// callbacks. Press and Release are the host's device for the action's control.
using System;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        bool enabled;

        public event Action<CallbackContext> performed, canceled;

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;

        /// <summary>
        /// Host side: raises performed while the action is enabled.
        /// </summary>
        public void Press()
        {
            if (enabled)
                performed?.Invoke(new CallbackContext());
        }

        /// <summary>
        /// Host side: raises canceled while the action is enabled.
        /// </summary>
        public void Release()
        {
            if (enabled)
                canceled?.Invoke(new CallbackContext());
        }

        public struct CallbackContext
        {
        }
    }
}
