// Stand-in for CnControls (on-screen joysticks): reads the engine stand-in's Input, so that the
// host's keyboard reaches the game.
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName) => Input.GetAxis(axisName);
        public static float GetAxisRaw(string axisName) => Input.GetAxisRaw(axisName);
        public static bool GetButtonDown(string buttonName) => Input.GetButtonDown(buttonName);
    }
}
