/*
 * Empty state object carried on SceneData and passed to ApplyStates.
 */
namespace NordaVan.SceneManagement
{
    public class SceneStartState
    {
    }
}
