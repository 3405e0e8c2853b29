namespace NordaVan.TCore.TDebug.TLog
{
    using UnityEngine;

    // The standalone host of the console window: creates the shared window as Standalone and hands on its callbacks.
    public class ConsoleWindowStandalone : MonoBehaviour
    {
        private ConsoleWindowShared _consoleWindow;

        private void Awake()
        {
            _consoleWindow = new ConsoleWindowShared(ConsoleWindowShared.EConsoleWindowType.Standalone, this);
        }

        private void OnEnable()
        {
            _consoleWindow.OnEnable();
        }

        private void OnDisable()
        {
            _consoleWindow.OnDisable();
        }

        private void OnDestroy()
        {
            _consoleWindow.OnDestroy();
        }

        private void OnGUI()
        {
            _consoleWindow.OnGUI();
        }
    }
}
