/*
 * Reads text commands one line at a time, splits each into a command word and the rest, and
 * dispatches it to object creation, member reads and writes through reflection, method calls,
 * event wiring, simulated input or frame stepping. The constructor resets and boots EngineHost and
 * routes Unity's log messages to the same writer as command results, so logs and results appear in
 * the order they happen. Objects are named by slash paths from a root, and "path:Component.member"
 * chains reach into components through fields and properties. Text values go through Parse, which
 * reads null, quoted strings, @references, new instances, enums, numbers, lists and Unity vector
 * types. Every input command sets InputState and then steps frames, and an error in a line is
 * printed before the next line runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;

namespace Player
{
    // Unity's part and no more: composes scenes as the editor does, feeds input, and runs the player loop between
    // commands (the command language is in README.md). Tests drive jobs through this same class.
    public class Interpreter
    {
        /// <summary>
        /// The fixed step given to every EngineHost.Frame call here; wait and realtime turn seconds
        /// into a count of these steps, so 1 s gives 60 frames.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        /// <summary>
        /// Instance members of any visibility; static members are never found by Member or Methods.
        /// These flags are joined with DeclaredOnly there, so each base type is searched one level
        /// at a time.
        /// </summary>
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        readonly TextWriter _output;
        /// <summary>
        /// Set only by the quit command; Finished is also true once EngineHost reports that the app
        /// has quit.
        /// </summary>
        bool _bQuit;

        public Interpreter(TextWriter output)
        {
            _output = output;
            EngineHost.Reset();
            // Subscribing before Boot means messages logged while booting are printed too.
            Application.logMessageReceived += PrintLog;
            EngineHost.Boot();
        }

        public bool Finished { get { return _bQuit || EngineHost.HasQuit; } }

        public void RunScript(TextReader input)
        {
            string line;
            // Reading stops at the end of input or as soon as Finished is true, so lines after a
            // quit are never read.
            while (!Finished && (line = input.ReadLine()) != null)
                Execute(line);
        }

        // Runs one command line; an error in it is printed, and the run goes on.
        public void Execute(string line)
        {
            // Blank lines, lines starting with '#' and every line after the run has finished do
            // nothing.
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#") || Finished)
                return;
            // The command is everything up to the first space and the rest is trimmed, e.g. "set
            // Ball:Rigidbody.mass 2.5" gives "set" and "Ball:Rigidbody.mass 2.5".
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            try
            {
                Dispatch(command, rest);
                // a quit asked outside the loop (a call, a boot hook) ends after the next frame
                if (EngineHost.QuitRequested)
                    Frames(1);
            }
            catch (Exception e)
            {
                // method.Invoke wraps an exception thrown by the called code, so it is unwrapped
                // to report the real type and message.
                if (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                // A CommandException is printed with the whole line for context; any other
                // exception is printed with its type name only.
                _output.WriteLine(e is CommandException ? "[Error] " + line + ": " + e.Message : "[Exception] " + e.GetType().Name + ": " + e.Message);
            }
        }

        void Dispatch(string command, string rest)
        {
            // Commands that take free text (set, call, type, listen, load, click, dump with a
            // path) cut it from rest rather than from words, so spaces inside it are kept.
            string[] words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (command)
            {
                case "new":
                    // Create also builds any missing parents; each later word names a component
                    // type to add.
                    GameObject created = Create(words[0]);
                    foreach (string typeName in words.Skip(1))
                        created.AddComponent(FindType(typeName, typeof(Component)));
                    break;
                case "add":
                    Find(words[0]).AddComponent(FindType(words[1], typeof(Component)));
                    break;
                case "active":
                    Find(words[0]).SetActive(bool.Parse(words[1]));
                    break;
                case "destroy":
                    Object.Destroy(Find(words[0]));
                    break;
                case "set":
                    // The value is the text after the reference, e.g. Set("Ball:Rigidbody.mass",
                    // "2.5").
                    Set(words[0], rest.Substring(words[0].Length).Trim());
                    break;
                case "listen":
                    // The optional third part is all the text after the method reference, parsed
                    // against the type of the method's single parameter.
                    Listen(words[0], words[1], words.Length > 2 ? rest.Substring(rest.IndexOf(words[1]) + words[1].Length).Trim() : null);
                    break;
                case "call":
                    Call(words[0], rest.Substring(words[0].Length).Trim());
                    break;
                case "get":
                    _output.WriteLine(Format(GetMember(words[0])));
                    break;
                case "dump":
                    if (words.Length > 0)
                        Dump(Find(rest).transform, 0);
                    else
                    {
                        // Without a path, every root is dumped, followed by the recorded GUI
                        // labels when there are any.
                        foreach (GameObject root in EngineHost.RootObjects.ToList())
                            Dump(root.transform, 0);
                        if (GuiRecord.Labels.Count > 0)
                            _output.WriteLine("GUI: " + string.Join(" | ", GuiRecord.Labels));
                    }
                    break;
                case "click":
                    Click(Find(rest));
                    break;
                case "type":
                    Type(Find(words[0]), rest.Substring(words[0].Length).Trim());
                    break;
                case "key":
                    // Names are matched case-insensitively. "key Space down" sets the key and runs
                    // one frame; "key Space" presses and releases it over two frames, so the press
                    // and the release each get a frame of their own.
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[0], true);
                    if (words.Length > 1)
                    {
                        InputState.SetKey(key, words[1] == "down");
                        Frames(1);
                    }
                    else
                    {
                        InputState.SetKey(key, true);
                        Frames(1);
                        InputState.SetKey(key, false);
                        Frames(1);
                    }
                    break;
                case "mouse":
                    // The position is set before the button, so the press happens at the new
                    // position within the same frame.
                    InputState.SetMousePosition(new Vector2(ParseFloat(words[2]), ParseFloat(words[3])));
                    InputState.SetMouseButton(int.Parse(words[0]), words[1] == "down");
                    Frames(1);
                    break;
                case "move":
                    InputState.SetMousePosition(new Vector2(ParseFloat(words[0]), ParseFloat(words[1])));
                    Frames(1);
                    break;
                case "scroll":
                    InputState.Scroll(ParseFloat(words[0]));
                    Frames(1);
                    break;
                case "touch":
                    // Arguments: finger id, phase name (case-insensitive), x, y.
                    InputState.SetTouch(int.Parse(words[0]), (TouchPhase)Enum.Parse(typeof(TouchPhase), words[1], true), new Vector2(ParseFloat(words[2]), ParseFloat(words[3])));
                    Frames(1);
                    break;
                case "frames":
                    Frames(int.Parse(words[0]));
                    break;
                case "wait":
                    Frames(FrameCount(ParseFloat(words[0])));
                    break;
                case "realtime":
                    RealTime(ParseFloat(words[0]));
                    break;
                case "load":
                    EngineHost.LoadScene(rest);
                    break;
                case "quit":
                    _bQuit = true;
                    break;
                default:
                    throw new CommandException("unknown command");
            }
        }

        public void Frames(int count)
        {
            // The loop stops early if the app quits partway through.
            for (int i = 0; i < count && !EngineHost.HasQuit; i++)
                EngineHost.Frame(FrameTime);
        }

        static int FrameCount(float seconds)
        {
            // The 0.001 keeps float error from adding a frame: a quotient of 30.00001 gives 30,
            // while 30.5 still gives 31. Zero or negative seconds give no frames.
            return Mathf.CeilToInt(seconds / FrameTime - 0.001f);
        }

        // Frames paced at real time, one each 1/60 s, so that the app's worker threads (downloads, web requests) go on beside them.
        void RealTime(float seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            int count = FrameCount(seconds);
            // Frame i is due i/60 s after the start, and only the remaining time is slept, so a
            // slow frame shortens the next wait instead of adding drift; e.g. frame 3 is due at 50
            // ms, and at 45 ms elapsed the loop sleeps 5 ms.
            for (int i = 1; i <= count && !EngineHost.HasQuit; i++)
            {
                EngineHost.Frame(FrameTime);
                int due = (int)(i * FrameTime * 1000f - clock.ElapsedMilliseconds);
                if (due > 0)
                    Thread.Sleep(due);
            }
        }

        void PrintLog(string condition, string stackTrace, LogType type)
        {
            // Assert is printed as Error; every other type is printed under its enum name. The
            // stack trace is not printed.
            string kind = type == LogType.Assert ? "Error" : type.ToString();
            _output.WriteLine("[" + kind + "] " + condition);
        }

        #region Objects and members

        public static GameObject Find(string path)
        {
            GameObject found = Lookup(path);
            if (found == null)
                throw new CommandException("no object " + path);
            return found;
        }

        static GameObject Lookup(string path)
        {
            // Each segment takes the first root, or child of the previous match, with exactly that
            // name, so among duplicates the first one in order wins.
            string[] names = path.Split('/');
            Transform current = null;
            foreach (string name in names)
            {
                IEnumerable<Transform> candidates = current == null
                    ? EngineHost.RootObjects.Select(go => go.transform)
                    : Enumerable.Range(0, current.childCount).Select(current.GetChild);
                // Unity's == makes destroyed objects equal null, so destroyed transforms are
                // skipped.
                current = candidates.FirstOrDefault(t => t != null && t.name == name);
                if (current == null)
                    return null;
            }
            return current.gameObject;
        }

        static GameObject Create(string path)
        {
            // The last segment is always a new object, even when one of that name exists; missing
            // parents are found or created recursively, so "A/B/C" also makes A and B. A path
            // starting with '/' gives a root.
            int slash = path.LastIndexOf('/');
            GameObject created = new GameObject(path.Substring(slash + 1));
            if (slash > 0)
            {
                string parentPath = path.Substring(0, slash);
                GameObject parent = Lookup(parentPath) ?? Create(parentPath);
                // worldPositionStays is false, so the new object keeps its local position,
                // rotation and scale under the parent.
                created.transform.SetParent(parent.transform, false);
            }
            return created;
        }

        /// <summary>
        /// Built on the first FindType call and never refreshed; each type is listed under both its
        /// short name and its full name.
        /// </summary>
        static ILookup<string, Type> s_types;

        static Type FindType(string name, Type baseType)
        {
            s_types = s_types ?? AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .SelectMany(t => new[] { new KeyValuePair<string, Type>(t.Name, t), new KeyValuePair<string, Type>(t.FullName, t) })
                .ToLookup(p => p.Key, p => p.Value);
            // Distinct is needed because a type whose Name equals its FullName appears twice; only
            // non-abstract types assignable to baseType count.
            Type[] matches = s_types[name].Distinct().Where(t => baseType.IsAssignableFrom(t) && !t.IsAbstract).ToArray();
            if (matches.Length == 0)
                throw new CommandException("no type " + name);
            // a full name, or a global type of that name, before same-named types in namespaces; the project's before the stand-in's
            Type exact = matches.FirstOrDefault(t => t.FullName == name);
            // Assembly-CSharp is the assembly Unity builds the project's own scripts into.
            Type project = matches.FirstOrDefault(t => t.Assembly.GetName().Name == "Assembly-CSharp");
            return exact ?? project ?? matches[0];
        }

        // "<path>:<Component>" → the component; "<path>" → the GameObject
        static object Target(string reference, Type wanted)
        {
            int colon = reference.LastIndexOf(':');
            if (colon < 0)
            {
                GameObject go = Find(reference);
                // Without a colon, a Component-typed target takes the object's component of that
                // type, so "@Player" given to a Rigidbody field yields Player's Rigidbody.
                if (wanted != null && typeof(Component).IsAssignableFrom(wanted))
                    return go.GetComponent(wanted) ?? throw new CommandException(reference + " has no " + wanted.Name);
                return go;
            }
            GameObject owner = Find(reference.Substring(0, colon));
            Type type = FindType(reference.Substring(colon + 1), typeof(Component));
            return owner.GetComponent(type) ?? throw new CommandException(reference + " not found");
        }

        // "<path>[:<Component>[.<member>...]]" → the object, the component, or a value it holds (an asset it refers to)
        static object Reference(string reference, Type wanted)
        {
            int colon = reference.LastIndexOf(':');
            // A dot after the colon means a member chain: "Hud:Image.sprite" gives the sprite
            // value, while "Hud:Image" gives the component.
            return colon >= 0 && reference.IndexOf('.', colon) > 0 ? GetMember(reference) : Target(reference, wanted);
        }

        // "<path>:<Component>.<member>[.<sub>]" → the component and the member chain
        static object Owner(string reference, out string[] chain)
        {
            int colon = reference.LastIndexOf(':');
            if (colon < 0)
                throw new CommandException("expected <path>:<Component>.<member>");
            string[] parts = reference.Substring(colon + 1).Split('.');
            chain = parts.Skip(1).ToArray();
            return Target(reference.Substring(0, colon) + ":" + parts[0], null);
        }

        static MemberInfo Member(Type type, string name)
        {
            // Walking the base types with DeclaredOnly finds private members declared in base
            // classes, which a single GetField call with NonPublic does not return. At each level
            // a field is tried before a property.
            for (Type t = type; t != null; t = t.BaseType)
            {
                MemberInfo member = (MemberInfo)t.GetField(name, Members | BindingFlags.DeclaredOnly) ?? t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
                if (member != null)
                    return member;
            }
            throw new CommandException(type.Name + " has no member " + name);
        }

        static object Read(object owner, MemberInfo member)
        {
            return member is FieldInfo field ? field.GetValue(owner) : ((PropertyInfo)member).GetValue(owner, null);
        }

        static Type TypeOf(MemberInfo member)
        {
            return member is FieldInfo field ? field.FieldType : ((PropertyInfo)member).PropertyType;
        }

        static void Write(object owner, MemberInfo member, object value)
        {
            if (member is FieldInfo field)
                field.SetValue(owner, value);
            else
                ((PropertyInfo)member).SetValue(owner, value, null);
        }

        static object GetMember(string reference)
        {
            object value = Owner(reference, out string[] chain);
            foreach (string name in chain)
                value = int.TryParse(name, out int index) ? ((IList)value)[index] : Read(value, Member(value.GetType(), name));
            return value;
        }

        void Set(string reference, string text)
        {
            object owner = Owner(reference, out string[] chain);
            SetChain(owner, chain, 0, text);
        }

        // Sets owner.chain[index...] and writes value types back up the chain.
        static object SetChain(object owner, string[] chain, int index, string text)
        {
            // A numeric segment on a list: the last segment replaces the element; an earlier one
            // recurses into the element, creating it when null, and stores the result back.
            if (owner is IList list && int.TryParse(chain[index], out int element))
            {
                // The element type comes from the array type, or else from the list's first
                // generic argument.
                Type elementType = list.GetType().IsArray ? list.GetType().GetElementType() : list.GetType().GetGenericArguments()[0];
                list[element] = index == chain.Length - 1 ? Parse(text, elementType) : SetChain(list[element] ?? EngineHost.CreateSerialized(elementType), chain, index + 1, text);
                return owner;
            }
            MemberInfo member = Member(owner.GetType(), chain[index]);
            if (index == chain.Length - 1)
                Write(owner, member, Parse(text, TypeOf(member)));
            else
            {
                // Read gives a boxed copy of a struct member, so the changed copy must be written
                // back: "set Cube:Transform.localPosition.x 2" reads localPosition, sets x on the
                // box and then writes the box back to localPosition.
                object inner = Read(owner, member) ?? EngineHost.CreateSerialized(TypeOf(member));
                Write(owner, member, SetChain(inner, chain, index + 1, text));
            }
            return owner;
        }

        void Listen(string eventReference, string methodReference, string argument)
        {
            // The event member is reached with the same chain syntax as get.
            UnityEventBase unityEvent = GetMember(eventReference) as UnityEventBase;
            if (unityEvent == null)
                throw new CommandException(eventReference + " is no UnityEvent");
            int dot = methodReference.LastIndexOf('.');
            object target = Target(methodReference.Substring(0, dot), null);
            string methodName = methodReference.Substring(dot + 1);
            object value = null;
            if (argument != null)
            {
                // With an argument, the first one-parameter overload in Methods order, derived
                // types first, decides which type the argument is parsed as.
                MethodInfo method = Methods(target.GetType(), methodName).FirstOrDefault(m => m.GetParameters().Length == 1)
                    ?? throw new CommandException(target.GetType().Name + " has no method " + methodName + " with one parameter");
                value = Parse(argument, method.GetParameters()[0].ParameterType);
            }
            unityEvent.AddPersistentListener((Object)target, methodName, value);
        }

        void Call(string reference, string arguments)
        {
            int dot = reference.LastIndexOf('.');
            object target = Target(reference.Substring(0, dot), null);
            string methodName = reference.Substring(dot + 1);
            string[] args = SplitArguments(arguments);
            // the first overload whose parameters read the arguments, as the Inspector binds an event by its argument type
            foreach (MethodInfo method in Methods(target.GetType(), methodName).Where(m => m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length))
            {
                object[] values = ReadArguments(method.GetParameters(), args);
                if (values != null)
                {
                    method.Invoke(target, values);
                    return;
                }
            }
            throw new CommandException(target.GetType().Name + " has no method " + methodName + " taking " + arguments);
        }

        static object[] ReadArguments(ParameterInfo[] parameters, string[] args)
        {
            try
            {
                // Missing trailing arguments take the parameter's default value. These four
                // exceptions mean "not this overload" and give null; a CommandException from Parse
                // is not caught and ends the whole call.
                return parameters.Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            }
            catch (FormatException) { return null; }
            catch (ArgumentException) { return null; }
            catch (OverflowException) { return null; }
            catch (InvalidCastException) { return null; }
        }

        static IEnumerable<MethodInfo> Methods(Type type, string name)
        {
            // Methods are yielded from the most derived type first, then from each base type.
            for (Type t = type; t != null; t = t.BaseType)
                foreach (MethodInfo method in t.GetMethods(Members | BindingFlags.DeclaredOnly).Where(m => m.Name == name && !m.IsGenericMethodDefinition))
                    yield return method;
        }

        #endregion

        #region Values

        /// <summary>
        /// Spaces split arguments except inside quotes or square brackets, and the quotes and
        /// brackets are kept for Parse: "\"a b\" [1; 2] 3" gives three pieces.
        /// </summary>
        static string[] SplitArguments(string text)
        {
            List<string> args = new List<string>();
            StringBuilder current = new StringBuilder();
            bool quoted = false;
            int depth = 0;
            foreach (char c in text)
            {
                if (c == '"')
                    quoted = !quoted;
                if (!quoted && c == '[') depth++;
                if (!quoted && c == ']') depth--;
                if (c == ' ' && !quoted && depth == 0)
                {
                    if (current.Length > 0)
                        args.Add(current.ToString());
                    current.Clear();
                }
                else
                    current.Append(c);
            }
            if (current.Length > 0)
                args.Add(current.ToString());
            return args.ToArray();
        }

        static float ParseFloat(string text)
        {
            // The invariant culture makes "0.5" read the same under any system locale.
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        public static object Parse(string text, Type type)
        {
            text = text.Trim();
            if (text == "null")
                return null;
            bool quoted = text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"';
            // Quoted text is accepted only for string or object; for any other type the
            // FormatException lets Call try another overload.
            if (quoted && type != typeof(string) && type != typeof(object))
                throw new FormatException("text given for " + type.Name);
            if (type == typeof(string))
                return text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"' ? text.Substring(1, text.Length - 2) : text;
            if (Nullable.GetUnderlyingType(type) != null)
                return Parse(text, Nullable.GetUnderlyingType(type));
            if (text.StartsWith("@"))
                return Reference(text.Substring(1), type);
            if (text.StartsWith("new "))
                return EngineHost.CreateSerialized(FindType(text.Substring(4).Trim(), type));
            if (type.IsEnum)
                return Enum.Parse(type, text.Replace('|', ','), true);
            if (type == typeof(bool))
                return bool.Parse(text);
            if (type.IsPrimitive || type == typeof(decimal))
                return Convert.ChangeType(double.Parse(text, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                // Lists are written "[a; b]", and each item is parsed against the element type;
                // empty items are skipped, so "[]" gives an empty list.
                string inner = text.TrimStart('[').TrimEnd(']');
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (string item in inner.Split(';').Where(s => s.Trim().Length > 0))
                    items.Add(Parse(item, element));
                if (!type.IsArray)
                    return items;
                Array array = Array.CreateInstance(element, items.Count);
                items.CopyTo(array, 0);
                return array;
            }
            // Every remaining type is read as comma-separated floats, so text that is not a number
            // throws FormatException here, before the final CommandException is reached.
            float[] numbers = text.Split(',').Select(ParseFloat).ToArray();
            // Missing numbers count as 0, so "1,2" read as a Vector3 gives (1, 2, 0).
            float N(int i) => i < numbers.Length ? numbers[i] : 0f;
            if (type == typeof(Vector2)) return new Vector2(N(0), N(1));
            if (type == typeof(Vector3)) return new Vector3(N(0), N(1), N(2));
            if (type == typeof(Vector4)) return new Vector4(N(0), N(1), N(2), N(3));
            // Three numbers are read as Euler angles in degrees; any other count is read as raw x,
            // y, z, w.
            if (type == typeof(Quaternion)) return numbers.Length == 3 ? Quaternion.Euler(N(0), N(1), N(2)) : new Quaternion(N(0), N(1), N(2), N(3));
            // Alpha is 1 (or 255 for Color32) when only three numbers are given; the byte casts
            // drop any fraction.
            if (type == typeof(Color)) return new Color(N(0), N(1), N(2), numbers.Length > 3 ? N(3) : 1f);
            if (type == typeof(Color32)) return new Color32((byte)N(0), (byte)N(1), (byte)N(2), numbers.Length > 3 ? (byte)N(3) : (byte)255);
            if (type == typeof(Vector2Int)) return new Vector2Int((int)N(0), (int)N(1));
            if (type == typeof(Rect)) return new Rect(N(0), N(1), N(2), N(3));
            throw new CommandException("cannot read " + text + " as " + type.Name);
        }

        public static string Format(object value)
        {
            // A destroyed Unity object compares equal to null and is printed as "null".
            if (value == null || (value is Object unityObject && unityObject == null))
                return "null";
            if (value is Object named)
                return named.name;
            if (value is string s)
                return s;
            // Up to four decimals are printed, with trailing zeros dropped: 0.5f gives "0.5" and
            // 1f gives "1".
            if (value is float f)
                return f.ToString("0.####", CultureInfo.InvariantCulture);
            if (value is double d)
                return d.ToString("0.####", CultureInfo.InvariantCulture);
            // This comes after the string case because a string is also IEnumerable.
            if (value is IEnumerable items)
                return "[" + string.Join("; ", items.Cast<object>().Select(Format)) + "]";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Dump and UI input

        void Dump(Transform transform, int depth)
        {
            GameObject go = transform.gameObject;
            // Each level of depth is indented by two spaces.
            StringBuilder line = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
            if (!go.activeSelf)
                line.Append(" (inactive)");
            foreach (Component component in go.GetComponents<Component>())
            {
                // A null entry is a component whose script is missing; a plain Transform is left
                // out, while a RectTransform is listed because its type differs.
                if (component == null || component is Transform && component.GetType() == typeof(Transform))
                    continue;
                line.Append(" [").Append(component.GetType().Name);
                if (component is Behaviour behaviour && !behaviour.enabled)
                    line.Append(" disabled");
                // Each of these public properties is shown when the component has it, e.g. isOn on
                // a Toggle.
                foreach (string shown in new[] { "text", "value", "isOn", "interactable" })
                {
                    PropertyInfo property = component.GetType().GetProperty(shown, BindingFlags.Instance | BindingFlags.Public);
                    if (property != null && property.GetIndexParameters().Length == 0)
                        line.Append(' ').Append(shown).Append('=').Append(Format(property.GetValue(component, null)));
                }
                line.Append(']');
            }
            _output.WriteLine(line.ToString());
            for (int i = 0; i < transform.childCount; i++)
                Dump(transform.GetChild(i), depth + 1);
        }

        // A click on an object as the pointer gives it. A UI object: through the EventSystem (or straight to its
        // handlers without one). Another object: the mouse pressed and released over it as an enabled camera sees it,
        // with Unity's mouse messages to its behaviours.
        void Click(GameObject target)
        {
            // A RectTransform marks an object as UI.
            if (target.transform is RectTransform)
            {
                UiInput.Click(target, FrameTime);
                return;
            }
            // The first enabled camera that FindObjectsOfType returns is used; without one, the
            // mouse position stays as it was.
            Camera camera = Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled);
            if (camera != null)
                InputState.SetMousePosition(camera.WorldToScreenPoint(target.transform.position));
            // Press in one frame and release in the next; after each frame, the matching mouse
            // messages are invoked directly, using the first parameterless method of each name
            // found on each behaviour.
            foreach (bool down in new[] { true, false })
            {
                InputState.SetMouseButton(0, down);
                Frames(1);
                foreach (string message in down ? new[] { "OnMouseDown" } : new[] { "OnMouseUp", "OnMouseUpAsButton" })
                    foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
                        foreach (MethodInfo method in Methods(behaviour.GetType(), message).Where(m => m.GetParameters().Length == 0).Take(1))
                            method.Invoke(behaviour, null);
            }
        }

        void Type(GameObject target, string text)
        {
            // Surrounding quotes are stripped, and a false result from UiInput.Type means the
            // object accepts no text.
            if (!UiInput.Type(target, text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"' ? text.Substring(1, text.Length - 2) : text))
                throw new CommandException(target.name + " takes no text");
            Frames(1);
        }

        #endregion
    }

    public class CommandException : Exception
    {
        public CommandException(string message) : base(message)
        {
        }
    }
}
