/*
 * Enums naming the One4All panels as bit flags and a panel's open state.
 */
namespace NordaVan.CoreOne4All.GUI.Model
{
    public enum O4APanel
    {
        Help = 1,
        Settings = 2,
        Infobox = 4,
        Legend = 8
    };

    public enum OpenState
    {
        Closed = 0,
        Opened = 1,
        Hidden = 2
    }
}
