using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Reflection;
using Player;
using UnityEngine;

namespace Tests
{
    // Runs Player command lines in-process through the Player's own interpreter, from a fresh engine state with its
    // own persistent data folder, and keeps what it printed.
    public sealed class PlayerRun : IDisposable
    {
        readonly StringWriter _output = new StringWriter();
        // Numbers the scripts format (texts shown, command lines built here) follow the thread's culture: the tests expect the
        // invariant culture (that of a machine without LANG) whatever the machine's.
        readonly CultureInfo _culture = Thread.CurrentThread.CurrentCulture;

        // persistentDataPath: another run's folder, to go on with what it saved (as the app's next start does)
        public PlayerRun(string persistentDataPath = null)
        {
            // Each run gets its own folder under the temp path unless one is passed in, so runs
            // never see each other's saved data. The "N" format gives 32 hex digits with no
            // dashes.
            PersistentDataPath = persistentDataPath ?? Path.Combine(Path.GetTempPath(), "albevex-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(PersistentDataPath);
            // The field initialiser has already run, so _culture holds the machine's culture,
            // which Dispose restores.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // This is process-wide, so the newest run's folder replaces any earlier one's.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", PersistentDataPath);
            // Singletons are reset before the interpreter is built, so nothing it creates reaches
            // last run's instances.
            ResetSingletons();
            Interpreter = new Interpreter(_output);
        }

        // The project's singletons and the application info it caches outlive the engine's reset: a fresh run starts
        // without them, as a new process does.
        static void ResetSingletons()
        {
            // GetField returns null if the field is renamed, and SetValue then throws.
            typeof(NordaVan.TCore.TUtilities.TStatic.ApplicationHelper).GetField("ApplicationInfoInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Only closed generic bases are reset. Each closed type has its own statics, and an
            // open one's fields cannot be set.
            foreach (Type type in Assembly.Load("Assembly-CSharp").GetTypes())
                for (Type t = type.BaseType; t != null; t = t.BaseType)
                    if (t.IsGenericType && !t.ContainsGenericParameters && t.Name.StartsWith("Singleton"))
                        foreach (FieldInfo field in t.GetFields(BindingFlags.NonPublic | BindingFlags.Static))
                            if (field.Name == "__instance" || field.Name == "__bIgnoreRequests")
                                field.SetValue(null, field.FieldType == typeof(bool) ? (object)false : null);
        }

        public Interpreter Interpreter { get; }
        public string PersistentDataPath { get; }
        public string Output { get { return _output.ToString(); } }

        // Runs the lines and returns what they printed.
        public string Run(params string[] lines)
        {
            // Output keeps everything, while Run returns only what this call added.
            int start = _output.GetStringBuilder().Length;
            foreach (string line in lines)
                Interpreter.Execute(line);
            return _output.ToString().Substring(start);
        }

        // Copies a folder's files, subfolders included, into another (made where missing), over what is there.
        public static void CopyFolder(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                // This assumes from ends without a separator. For example, from "/a/b" and file
                // "/a/b/c/d.txt" give "c/d.txt".
                string target = Path.Combine(to, file.Substring(from.Length + 1));
                // Only files are enumerated, so empty subfolders are not copied.
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        public T Get<T>(string path) where T : Component
        {
            return Interpreter.Find(path).GetComponent<T>();
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _culture;
            // Only IOException is ignored, which may leave the folder behind. Other failures still
            // propagate.
            try { Directory.Delete(PersistentDataPath, true); } catch (IOException) { }
        }
    }
}
