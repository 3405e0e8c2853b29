/*
 * Each test builds localisation loaders in a PlayerRun scene from script commands, feeds them
 * language files written under the run's persistent data path or served by a local HTTP listener,
 * and checks what LocalisationManager ends up holding and which events it raises. FreshManager
 * must run before any loader is created, because the manager is a static singleton that survives
 * the engine reset. Json and Xml produce file bodies, Write puts them on disk, LocalLoader creates
 * a loader aimed at one folder, and Manager puts the LocalisationLoaderManager on the loaders'
 * parent. Files are written before the loaders run; with the "Start" registration a following
 * "frames 1" lets loading take place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using NordaVan.TCore.TUtilities;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using Xunit;

namespace Tests
{
    // J6: LocalisationLoaderManager loads languages through its loaders into LocalisationManager.
    public class LocalisationTests
    {
        // The engine reset forgets objects, not the project's static singletons: start each test without them.
        static LocalisationManager FreshManager()
        {
            const BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
            // Clearing the stored instance makes the Instance call below create a new, empty
            // manager instead of returning the previous test's one.
            typeof(SingletonCSharp<LocalisationManager>).GetField("__instance", statics).SetValue(null, null);
            // The helper singleton's __bIgnoreRequests flag is also static, so it is set back to
            // false for the new run.
            typeof(SingletonMonoBehaviourNonNullablePersistent<HelperMonoBehaviour>).GetField("__bIgnoreRequests", statics).SetValue(null, false);
            return LocalisationManager.Instance;
        }

        static string Json(string id, string name, params string[] idValues)
        {
            var items = new List<string>();
            // The idValues arrive as id, value pairs, so an odd count would read past the end. For
            // example, Json("en", "English", "HELLO", "Hello") yields {"id": "en", "name":
            // "English", "translations": [{"id": "HELLO", "value": "Hello"}]}. Texts are inserted
            // without JSON escaping.
            for (int i = 0; i < idValues.Length; i += 2)
                items.Add("{\"id\": \"" + idValues[i] + "\", \"value\": \"" + idValues[i + 1] + "\"}");
            return "{\"id\": \"" + id + "\", \"name\": \"" + name + "\", \"translations\": [" + string.Join(", ", items) + "]}";
        }

        static string Xml(string id, string name, string textId, string text)
        {
            // The document holds exactly one language item.
            return "<XMLLocalisationLanguage><_sID>" + id + "</_sID><_sName>" + name + "</_sName><_languageSettings><XMLLanguageItem><_sID>"
                + textId + "</_sID><_sText>" + text + "</_sText></XMLLanguageItem></_languageSettings></XMLLocalisationLanguage>";
        }

        static void Write(string folder, string file, string text)
        {
            Directory.CreateDirectory(folder);
            // The file is written as UTF-8 without a byte order mark, so it starts directly with
            // the document's first character.
            File.WriteAllText(Path.Combine(folder, file), text, new UTF8Encoding(false));
        }

        static string[] LocalLoader(string path, string type, string folder)
        {
            // The loader's URI is the persistent data path plus the given appendix, so the loader
            // reads run.PersistentDataPath/folder.
            return new[]
            {
                "new " + path + " " + type,
                "set " + path + ":" + type + "._uriBuilder._path PersistentDataPath",
                "set " + path + ":" + type + "._uriBuilder._sPathAppendix \"" + folder + "\"",
            };
        }

        // on the loaders' parent, as the app's scene holds them
        static string[] Manager(string path, string loaders, string registration, string onComplete)
        {
            // loaders is a "; "-separated list of @path:Type references. With registration "None"
            // nothing loads until Load is called, as the second test does. onComplete names the
            // manager's own handler (SetLoadResults or AddLoadResults) that receives LoadComplete.
            return new[]
            {
                "add " + path + " LocalisationLoaderManager",
                "set " + path + ":LocalisationLoaderManager._loader [" + loaders + "]",
                "set " + path + ":LocalisationLoaderManager._registrationType " + registration,
                "listen " + path + ":LocalisationLoaderManager.LoadComplete " + path + ":LocalisationLoaderManager." + onComplete,
            };
        }

        [Fact]
        public void LoadsResourcesJsonAndLocalJsonAndXmlThenSwitchesLanguage()
        {
            using (var run = new PlayerRun())
            {
                LocalisationManager manager = FreshManager();
                string folder = Path.Combine(run.PersistentDataPath, "Localisation");
                Write(folder, "fr.json", Json("fr", "Français", "C_24_LOADSTATUS_CHARGE", "en charge"));
                // The verbatim string holds a backslash followed by n, and the assertion further
                // down expects a real newline, so the XML loader turns that escape into a line
                // break.
                Write(folder, "nl.xml", Xml("nl", "Nederlands", "C_24_LOADSTATUS_CHARGE", @"laden\nbezig"));
                run.Run("new Localisation/Resources LocalisationLoaderResourcesJSON");
                run.Run(LocalLoader("Localisation/Json", "LocalisationLoaderLocalDirectoryJSON", "Localisation"));
                run.Run(LocalLoader("Localisation/Xml", "LocalisationLoaderLocalDirectoryXML", "Localisation"));
                run.Run(Manager("Localisation", "@Localisation/Resources:LocalisationLoaderResourcesJSON; @Localisation/Json:LocalisationLoaderLocalDirectoryJSON; "
                    + "@Localisation/Xml:LocalisationLoaderLocalDirectoryXML", "Start", "SetLoadResults"));
                // This one frame lets the "Start" registration run all three loaders.
                run.Run("frames 1");

                // the app's own languages from Resources (Player_Data), then the local JSON and XML ones
                Assert.Equal(new[] { "de", "en", "fr", "nl" }, manager.Languages.Select(l => l.ID));
                // The order is Resources (de, en), then the local JSON file, then the XML file, so
                // index 2 is fr.
                Assert.Equal("Français", manager.Languages[2].Name);
                Assert.Equal("de", manager.Language.ID);
                Assert.Equal("lädt", LocalisationHelper.GetLocalisedTextForCurrentLanguage("C_24_LOADSTATUS_CHARGE"));

                var changed = new List<string>();
                manager.LanguageChanged += l => changed.Add(l.ID);
                Assert.True(manager.SetLanguage("nl", false));
                // Setting the already current language again still returns true, but changed holds
                // only one entry, so LanguageChanged is not raised a second time.
                Assert.True(manager.SetLanguage("nl", false));
                Assert.Equal(new[] { "nl" }, changed);
                Assert.Equal("laden\nbezig", LocalisationHelper.GetLocalisedTextForCurrentLanguage("C_24_LOADSTATUS_CHARGE"));
                // The culture comes from the language id: nl gives nl-NL.
                Assert.Equal("nl-NL", manager.Language.CultureInfo.Name);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        [Fact]
        public void MergesByPriorityAndFlagsSkipsMissingIdsAndSetsAskedLanguageWhenLoaded()
        {
            using (var run = new PlayerRun())
            {
                LocalisationManager manager = FreshManager();
                // BYE appears twice in one file: the first value stays, and a warning is logged.
                Write(Path.Combine(run.PersistentDataPath, "A"), "en.json", Json("en", "English", "HELLO", "Hello", "BYE", "Bye", "BYE", "Ciao"));
                // An empty id makes the loader leave this file out.
                Write(Path.Combine(run.PersistentDataPath, "A"), "none.json", Json("", "None", "HELLO", "?"));
                Write(Path.Combine(run.PersistentDataPath, "B"), "en.json", Json("en", "British", "HELLO", "Hello!", "NEW", "New"));
                Write(Path.Combine(run.PersistentDataPath, "C"), "en.json", Json("en", "English", "EXTRA", "Extra"));
                Write(Path.Combine(run.PersistentDataPath, "C"), "fr.json", Json("fr", "Français", "HELLO", "Bonjour"));
                run.Run(LocalLoader("Main/A", "LocalisationLoaderLocalDirectoryJSON", "A"));
                run.Run(LocalLoader("Main/B", "LocalisationLoaderLocalDirectoryJSON", "B"));
                // The Texts flag alone lets later loaders overwrite texts but not names. A keeps
                // its default priority and is merged first, then B with priority 1, so B's
                // "Hello!" replaces "Hello" while the name "English" stays.
                run.Run("set Main/A:LocalisationLoaderLocalDirectoryJSON._overwriteFlags Texts",
                    "set Main/B:LocalisationLoaderLocalDirectoryJSON._overwriteFlags Texts",
                    "set Main/B:LocalisationLoaderLocalDirectoryJSON._priority 1");
                // listed B before A: the priority, not the list, orders the merge
                run.Run(Manager("Main", "@Main/B:LocalisationLoaderLocalDirectoryJSON; @Main/A:LocalisationLoaderLocalDirectoryJSON", "Start", "SetLoadResults"));
                run.Run("frames 1");

                LocalisationLanguage en = manager.Language;
                Assert.Equal(new[] { "en" }, manager.Languages.Select(l => l.ID));   // the file without id is left out
                Assert.Equal("English", en.Name);                                    // no Name flag: the first name stays
                Assert.Equal("Hello!", en.GetText("HELLO"));                         // Texts flag: the later priority wins
                Assert.Equal("Bye", en.GetText("BYE"));                              // a repeated key: the first stays
                Assert.Equal("New", en.GetText("NEW"));
                Assert.Null(en.GetText("MISSING"));
                Assert.Contains("[Warning] [LocalisationLoader.CreateLanguage] Key already in dictionary. ID: BYE", run.Output);

                // a language asked for before it is loaded stays asked for; loading more merges into the current one
                var modified = new List<string>();
                var changed = new List<string>();
                manager.LanguageCurrentModified += l => modified.Add(l.ID);
                manager.LanguageChanged += l => changed.Add(l.ID);
                // Asking for fr before it is loaded returns false and keeps en current, but the
                // request is remembered.
                Assert.False(manager.SetLanguage("fr", false));
                Assert.Same(en, manager.Language);
                Assert.Contains("[Warning] [LocalisationManager.SetLanguage] Language not loaded. ID: fr", run.Output);
                run.Run(LocalLoader("More/C", "LocalisationLoaderLocalDirectoryJSON", "C"));
                // "None" with AddLoadResults merges into the loaded languages when Load is called
                // explicitly: C's en raises LanguageCurrentModified, and C's fr satisfies the
                // earlier request and raises LanguageChanged.
                run.Run(Manager("More", "@More/C:LocalisationLoaderLocalDirectoryJSON", "None", "AddLoadResults"));
                run.Run("call More:LocalisationLoaderManager.Load");
                Assert.Equal(new[] { "en" }, modified);
                Assert.Equal(new[] { "fr" }, changed);
                Assert.Equal("Bonjour", LocalisationHelper.GetLocalisedTextForCurrentLanguage("HELLO"));
                Assert.Equal("Extra", en.GetText("EXTRA"));
                Assert.Equal("Hello!", en.GetText("HELLO"));
            }
        }

        [Fact]
        public void LoadsXmlFromTheWebAndWarnsOfAFailedDownload()
        {
            // A listener on port 0 is given a free loopback port, which is then released so
            // HttpListener can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            using (var server = new HttpListener())
            using (var run = new PlayerRun())
            {
                server.Prefixes.Add("http://127.0.0.1:" + port + "/");
                server.Start();
                new Thread(() =>
                {
                    // GetContext blocks until a request arrives. Only /nl.xml gets the body with
                    // status 200; anything else gets 404 and no body. When server.Stop ends
                    // listening, GetContext throws and the catch ends the background thread.
                    try
                    {
                        while (server.IsListening)
                        {
                            HttpListenerContext context = server.GetContext();
                            byte[] body = Encoding.UTF8.GetBytes(Xml("nl", "Nederlands", "HELLO", "Hallo"));
                            context.Response.StatusCode = context.Request.Url.AbsolutePath == "/nl.xml" ? 200 : 404;
                            if (context.Response.StatusCode == 200)
                                context.Response.OutputStream.Write(body, 0, body.Length);
                            context.Response.Close();
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();

                LocalisationManager manager = FreshManager();
                run.Run("new Web/Xml LocalisationLoaderWebRequestXML");
                // missing.xml is listed first, so its failed download comes before the good one.
                foreach (string file in new[] { "missing.xml", "nl.xml" })
                {
                    var uri = new NordaVan.TCore.TFileIO.URIBuilder();
                    uri.Parse("http://127.0.0.1:" + port + "/" + file);
                    run.Get<LocalisationLoaderWebRequestXML>("Web/Xml").URIBuilders.Add(uri);
                }
                run.Run(Manager("Web", "@Web/Xml:LocalisationLoaderWebRequestXML", "Start", "SetLoadResults"));
                // Downloads finish on the network's timing, so the test steps one frame and sleeps
                // 10 ms per round, for up to 3000 rounds, until a language arrives.
                for (int i = 0; i < 3000 && manager.Languages.Count == 0; i++)
                {
                    run.Run("frames 1");
                    Thread.Sleep(10);
                }

                // The ?. turns a timeout with no language into a failed assertion instead of a
                // NullReferenceException.
                Assert.Equal("Hallo", manager.Language?.GetText("HELLO"));
                // The warning names the URL and, on its next line, the HTTP status line.
                Assert.Contains("[Warning] [LocalisationLoaderWebRequestXML.LoadAsync] Error while downloading http://127.0.0.1:" + port + "/missing.xml\nHTTP/1.1 404", run.Output);
                server.Stop();
            }
        }
    }
}
