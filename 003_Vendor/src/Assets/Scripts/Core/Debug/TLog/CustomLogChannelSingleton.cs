/*
 * Gives each LogChannel subclass T one lazily created shared instance, and creating it registers
 * that instance with CustomLog.
 */
namespace NordaVan.TCore.TDebug.TLog
{


    using UnityEngine;

    
    public class CustomLogChannelSingleton<T> : LogChannel
        where T : LogChannel, new()
    {
        static T __instance;
        public static T Instance { get { if (CustomLogChannelSingleton<T>.__instance == null) CustomLogChannelSingleton<T>.__instance = new T(); return CustomLogChannelSingleton<T>.__instance; } }
    }
}
