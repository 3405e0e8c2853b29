/*
 * Plain entry stored in SceneStack: SceneID selects which Chapter applies it, SceneName decides
 * whether a Unity scene load is needed, and the start and leave states reach ApplyStates.
 */
namespace NordaVan.SceneManagement
{
    public class SceneData
    {
        public string SceneID { get; set; }
        public string SceneName { get; set; }
        public SceneStartState StartState { get; set; }
        public SceneLeaveState LeaveState { get; set; }

#region Object
        public override string ToString()
        {
            return "[SceneData]" +
                    " SceneID: " + SceneID +
                    " SceneName: " + SceneName +
                    " StartState: " + StartState +
                    " LeaveState: " + LeaveState;
        }
#endregion Object
    }

}
