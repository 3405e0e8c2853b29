/*
 * Camera state a Chapter records on its outgoing entry and receives back through ApplyStates.
 */
using NordaVan.TCore.TCamera;

namespace NordaVan.SceneManagement
{
    public class SceneLeaveState
    {
        public CameraState CameraState { get; set; }

#region Object
        public override string ToString()
        {
            return "[SceneLeaveState] CameraState: " + CameraState;
        }
#endregion Object
    }
}
