/*
 * Drives add-ins the way the modelling tool does. It creates each listed add-in by reflection,
 * connects it, optionally opens a file, and then runs one command per input line. Every EA_* call
 * goes through Call, which skips an add-in lacking that entry and prints its errors. The add-ins
 * share one repository, and each command ends with any change of property types and a "[done]"
 * line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace SYMERIX.Examples
{
    /// <summary>
    /// Does the modelling tool's part for its add-ins on the EA stand-in: loads them, calls their EA_* entries as the tool
    /// does, and takes the user's actions from standard input, one a line (README.md lists them).
    /// </summary>
    public static class EAHost
    {
        /// <summary>
        /// Assembly-qualified type names; GetType with throwOnError true stops startup if one
        /// cannot be loaded.
        /// </summary>
        static readonly string[] _addIns = { "SYMERIX.EAGUIDLink.Main, SYMERIX.EAGUIDLink", "SYMERIX.EAOutputClassStructure.Main, SYMERIX.EAOutputClassStructure" };
        /// <summary>
        /// List order is the order of every EA_* broadcast and of the menu search in Click, where
        /// the first add-in holding a path wins.
        /// </summary>
        static readonly List<object> _loaded = new List<object>();
        static readonly EA.Repository _repository = new EA.Repository();
        /// <summary>
        /// Text of the property types last printed; it starts empty, so a model without types
        /// prints nothing.
        /// </summary>
        static string _propertyTypes = "";

        [STAThread]
        public static int Main(string[] args)
        {
            // Polling starts before any add-in is created, so boxes shown during EA_Connect are
            // answered too.
            MessageBoxEcho.Start();
            foreach (string name in _addIns)
            {
                object addIn = Activator.CreateInstance(Type.GetType(name, true));
                _loaded.Add(addIn);
                Call(addIn, "EA_Connect", _repository);
            }
            // A file named on the command line is opened as the user would open it, so add-ins get
            // EA_FileOpen.
            if (args.Length > 0) Open(args[0], "EA_FileOpen");
            PrintPropertyTypes();
            Console.WriteLine("[ready]");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Splits into at most two parts; "menu TreeView -Top/Item" gives "menu" and
                // "TreeView -Top/Item".
                string[] words = line.Trim().Split(new[] { ' ' }, 2);
                string rest = words.Length > 1 ? words[1].Trim() : "";
                try
                {
                    switch (words[0])
                    {
                        case "open": Open(rest, "EA_FileOpen"); break;
                        case "new":
                            // Writes a one-package model at the path, replacing any file there,
                            // before the add-ins get EA_FileNew.
                            File.WriteAllText(rest, "package name=Model\n");
                            Open(rest, "EA_FileNew");
                            break;
                        case "close": Close(); break;
                        case "tree": _repository.SelectInTree(Find(rest)); break;
                        case "diagram":
                            string[] refs = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            // The first reference must be a diagram; the others are the elements
                            // selected in it.
                            _repository.SelectInDiagram((EA.Diagram)Find(refs[0]), refs.Skip(1).Select(Find));
                            break;
                        case "menus": PrintMenus(rest); break;
                        case "menu": Click(rest); break;
                        // The queues are read by MessageBoxEcho's timer thread, hence the lock.
                        case "button": lock (MessageBoxEcho.Answers) MessageBoxEcho.Answers.Enqueue(rest); break;
                        case "file": case "form": lock (DialogEcho.Answers) DialogEcho.Answers.Enqueue(rest); break;
                        case "quit":
                            _loaded.ForEach(a => Call(a, "EA_Disconnect"));
                            Console.WriteLine("[quit]");
                            return 0;
                        case "": break;
                        default: Console.WriteLine("[error] unknown command: " + line); break;
                    }
                }
                catch (Exception e)
                {
                    // Reflection wraps an add-in's exception in TargetInvocationException, so the
                    // inner one is printed instead.
                    Console.WriteLine("[error] " + (e is TargetInvocationException ? e.InnerException : e));
                }
                // Runs after errors as well, so every command ends with an optional property-types
                // line and then "[done]".
                PrintPropertyTypes();
                Console.WriteLine("[done] " + line);
            }
            return 0;
        }

        static object Find(string guidOrName)
        {
            object item = _repository.Find(guidOrName);
            if (item == null) throw new ArgumentException("not in the model: " + guidOrName);
            return item;
        }

        static void Open(string path, string entry)
        {
            // A non-empty ConnectionString means a file is open; it is closed first so add-ins get
            // EA_FileClose before the new entry.
            if (_repository.ConnectionString != "") Close();
            _repository.OpenFile(Path.GetFullPath(path));
            _loaded.ForEach(a => Call(a, entry, _repository));
        }

        static void Close()
        {
            // Add-ins are told before the repository closes, while they can still read it.
            _loaded.ForEach(a => Call(a, "EA_FileClose", _repository));
            _repository.CloseFile();
            Console.WriteLine("[file] closed");
        }

        /// <summary>The tagged-value types of the model, when an action has changed them.</summary>
        static void PrintPropertyTypes()
        {
            // Tags A and B described x and y give "A=x, B=y".
            string types = string.Join(", ", _repository.PropertyTypes.Cast<EA.PropertyType>().Select(p => p.Tag + "=" + p.Description));
            if (types != _propertyTypes) Console.WriteLine("[property types] " + types);
            _propertyTypes = types;
        }

        /// <summary>Calls an add-in's entry if it has one, as the tool does; the tool's own error box becomes a line.</summary>
        static object Call(object addIn, string entry, params object[] args)
        {
            MethodInfo method = addIn.GetType().GetMethod(entry);
            if (method == null) return null;
            try { return method.Invoke(addIn, args); }
            catch (TargetInvocationException e) { Console.WriteLine("[error] {0}.{1}: {2}", addIn.GetType().Namespace, entry, e.InnerException); return null; }
        }

        /// <summary>An add-in's menu items below menuName: EA_GetMenuItems answers one name or a list.</summary>
        static IEnumerable<string> Items(object addIn, string location, string menuName)
        {
            object items = Call(addIn, "EA_GetMenuItems", _repository, location, menuName);
            // An empty string means no items, and any other string is a single item.
            if (items is string) return (string)items == "" ? new string[0] : new[] { (string)items };
            // Any other value must be a sequence of objects; a string[] qualifies through
            // covariance.
            return items == null ? new string[0] : ((IEnumerable<object>)items).Cast<string>();
        }

        static bool[] State(object addIn, string location, string menuName, string item)
        {
            // Invoke writes the by-reference flags back into this array; an add-in without
            // EA_GetMenuState leaves the defaults, enabled and unchecked.
            object[] args = { _repository, location, menuName, item, true, false };
            MethodInfo method = addIn.GetType().GetMethod("EA_GetMenuState");
            if (method != null) method.Invoke(addIn, args);
            return new[] { (bool)args[4], (bool)args[5] };
        }

        static void PrintMenus(string location)
        {
            foreach (object addIn in _loaded)
                PrintMenus(addIn, location, "", "");
        }

        static void PrintMenus(object addIn, string location, string menuName, string indent)
        {
            foreach (string item in Items(addIn, location, menuName))
            {
                bool[] state = State(addIn, location, menuName, item);
                Console.WriteLine("[menu] {0}{1}{2}{3}", indent, item, state[0] ? "" : " (disabled)", state[1] ? " (checked)" : "");
                // Items starting with "-" are submenus and are listed under their own name,
                // indented two more spaces.
                if (item.StartsWith("-")) PrintMenus(addIn, location, item, indent + "  ");
            }
        }

        /// <summary>"menu &lt;location&gt; &lt;top&gt;/&lt;sub&gt;/&lt;item&gt;": the add-in whose menus hold the path gets EA_MenuClick.</summary>
        static void Click(string rest)
        {
            string[] words = rest.Split(new[] { ' ' }, 2);
            string location = words[0];
            string[] path = words[1].Split('/');
            foreach (object addIn in _loaded)
            {
                string menuName = "";
                bool found = true;
                foreach (string item in path)
                {
                    if (!Items(addIn, location, menuName).Contains(item)) { found = false; break; }
                    // Tracks the parent of the last item; for "-Top/-Sub/Item" it ends as "-Sub",
                    // and for a one-item path it stays "".
                    if (item != path[path.Length - 1]) menuName = item;
                }
                if (!found) continue;
                string itemName = path[path.Length - 1];
                // The first add-in holding the whole path decides; a disabled item ends the search
                // without trying other add-ins.
                if (!State(addIn, location, menuName, itemName)[0]) { Console.WriteLine("[menu] disabled: " + itemName); return; }
                // Clearing first means only text this click puts on the clipboard gets printed;
                // clipboard failures are ignored.
                try { Clipboard.Clear(); } catch (Exception) { }
                Call(addIn, "EA_MenuClick", _repository, location, menuName, itemName);
                string clip = ClipboardText();
                if (clip != "") Console.WriteLine("[clipboard] " + clip);
                return;
            }
            Console.WriteLine("[menu] no such item: " + words[1]);
        }

        static string ClipboardText()
        {
            // An unreadable clipboard counts as empty, so nothing is printed.
            try { return Clipboard.GetText(); } catch (Exception) { return ""; }
        }
    }
}
