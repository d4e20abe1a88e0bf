// Stand-in for the modelling tool's automation API (namespace EA), not the tool's own library.
// It holds a model in memory, loaded by Repository.OpenFile from the plain text form that README.md
// describes, with only the members that 001, 006 and 016 call, and prints what the tool would show.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace EA
{
    public enum ObjectType { otNone, otPackage, otElement, otDiagram, otAttribute, otMethod, otParameter, otConnector, otDiagramObject, otTaggedValue, otConnectorTag, otPropertyType }

    /// <summary>A list the API hands out; AddNew makes an item through the owner's factory.</summary>
    public class Collection : IEnumerable
    {
        internal readonly List<object> _items = new List<object>();
        readonly Func<string, string, object> _create;

        internal Collection(Func<string, string, object> create = null) { _create = create; }

        public short Count { get { return (short)_items.Count; } }
        public dynamic GetAt(short index) { return _items[index]; }
        public void DeleteAt(short index, bool refresh) { _items.RemoveAt(index); }
        /// <summary>
        /// Refresh does nothing here, because items are added and removed in place; in EA it
        /// reloads the collection's contents from the repository.
        /// </summary>
        public void Refresh() { }
        public IEnumerator GetEnumerator() { return _items.ToList().GetEnumerator(); }

        public dynamic AddNew(string name, string type)
        {
            // Every collection in this stub except Repository.PropertyTypes is made without a
            // factory, so AddNew on it throws NotSupportedException, whereas EA's collections
            // create a new item of the given type.
            if (_create == null) throw new NotSupportedException("AddNew");
            object item = _create(name, type);
            _items.Add(item);
            return item;
        }

        internal void Add(object item) { _items.Add(item); }
    }

    public class TaggedValue { public string Name = ""; public string Value = ""; }
    public class ConnectorTag { public string Name = ""; public string Value = ""; }

    public class PropertyType
    {
        public string Tag = "";
        public string Description = "";
        public string Detail = "";
        /// <summary>
        /// Update stores nothing and always returns true; in EA it saves the property type's
        /// changes to the repository.
        /// </summary>
        public bool Update() { return true; }
    }

    public class Parameter
    {
        public string Name = "";
        public string Type = "";
        public bool IsConst;
    }

    public class Attribute
    {
        public string Name = "", Type = "", Stereotype = "", StereotypeEx = "", AttributeGUID = "";
        public bool IsConst, IsStatic;
        public int ParentID;
        public ObjectType ObjectType { get { return ObjectType.otAttribute; } }
    }

    public class Method
    {
        public string Name = "", ReturnType = "", Stereotype = "", StereotypeEx = "", MethodGUID = "";
        public bool IsConst, IsStatic, Abstract;
        public int ParentID;
        public Collection Parameters = new Collection();
        public ObjectType ObjectType { get { return ObjectType.otMethod; } }
    }

    public class Element
    {
        public string Name = "", Type = "", Stereotype = "", StereotypeEx = "", ElementGUID = "", Genfile = "", Abstract = "0";
        public int ElementID, ParentID, ClassifierID, PackageID;
        public Collection Attributes = new Collection(), Methods = new Collection(), Elements = new Collection(),
            Diagrams = new Collection(), TaggedValuesEx = new Collection();
        public ObjectType ObjectType { get { return ObjectType.otElement; } }
    }

    public class Package
    {
        public string Name = "", StereotypeEx = "", PackageGUID = "";
        public int PackageID, ParentID;
        public Element Element;
        public Collection Packages = new Collection(), Elements = new Collection(), Diagrams = new Collection();
        public ObjectType ObjectType { get { return ObjectType.otPackage; } }
    }

    public class DiagramObject { public int ElementID; }

    public class Connector
    {
        public string Name = "", Type = "";
        public int ConnectorID, SupplierID;
        public Collection TaggedValues = new Collection();
        public ObjectType ObjectType { get { return ObjectType.otConnector; } }
    }

    public class Diagram
    {
        public string Name = "", Type = "", Stereotype = "", DiagramGUID = "";
        public int DiagramID, PackageID, ParentID;
        internal readonly List<DiagramObject> _objects = new List<DiagramObject>();
        internal readonly List<Connector> _connectors = new List<Connector>();
        public Collection SelectedObjects = new Collection();
        public Connector SelectedConnector;
        public ObjectType ObjectType { get { return ObjectType.otDiagram; } }
    }

    public class Repository
    {
        readonly List<object> _all = new List<object>();
        readonly List<Package> _models = new List<Package>();
        object _treeSelection;
        Diagram _currentDiagram;
        bool _diagramActive;

        public string ConnectionString { get; private set; } = "";
        public Collection PropertyTypes = new Collection((tag, description) => new PropertyType { Tag = tag, Description = description });
        /// <summary>What the tool has shown, in order (also printed).</summary>
        public readonly List<string> Shown = new List<string>();

        #region the API's members
        public Element GetElementByID(int id) { return _all.OfType<Element>().FirstOrDefault(e => e.ElementID == id); }
        public Element GetElementByGuid(string guid) { return _all.OfType<Element>().FirstOrDefault(e => e.ElementGUID == guid); }
        public Package GetPackageByGuid(string guid) { return _all.OfType<Package>().FirstOrDefault(p => p.PackageGUID == guid); }
        public dynamic GetDiagramByGuid(string guid) { return _all.OfType<Diagram>().FirstOrDefault(d => d.DiagramGUID == guid); }
        public Attribute GetAttributeByGuid(string guid) { return _all.OfType<Attribute>().FirstOrDefault(a => a.AttributeGUID == guid); }
        public Method GetMethodByGuid(string guid) { return _all.OfType<Method>().FirstOrDefault(m => m.MethodGUID == guid); }
        public Diagram GetCurrentDiagram() { return _currentDiagram; }

        public ObjectType GetTreeSelectedItem(out object item)
        {
            item = _treeSelection;
            return TypeOf(item);
        }

        public ObjectType GetContextItemType() { return TypeOf(GetContextObject()); }

        public dynamic GetContextObject()
        {
            if (!_diagramActive) return _treeSelection;
            Diagram d = _currentDiagram;
            if (d == null || d.SelectedObjects.Count > 1) return null;
            if (d.SelectedObjects.Count == 1) return GetElementByID(((DiagramObject)d.SelectedObjects._items[0]).ElementID);
            return (object)d.SelectedConnector ?? d;
        }

        public void ShowInProjectView(object item)
        {
            _treeSelection = item;
            _diagramActive = false;
            Show("project view", item);
        }

        public void OpenDiagram(int diagramID)
        {
            _currentDiagram = _all.OfType<Diagram>().First(d => d.DiagramID == diagramID);
            _currentDiagram.SelectedObjects._items.Clear();
            _currentDiagram.SelectedConnector = null;
            _diagramActive = true;
            Show("diagram", _currentDiagram);
        }

        static readonly Regex _genFileQuery = new Regex(
            "^SELECT ea_guid AS CLASSGUID FROM t_object WHERE t_object\\.GenFile = \"((?:[^\"]|\"\")*)\"$", RegexOptions.IgnoreCase);

        /// <summary>Evaluates the one query form the add-ins send: the elements generated from a file.</summary>
        public string SQLQuery(string sql)
        {
            Match m = _genFileQuery.Match(sql.Trim());
            // Any SQL other than this one GenFile query throws NotSupportedException here, whereas
            // EA runs the statement against the repository and returns its rows as XML.
            if (!m.Success) throw new NotSupportedException("stand-in SQL: " + sql);
            string genFile = m.Groups[1].Value.Replace("\"\"", "\"");
            var rows = _all.OfType<Element>().Where(e => string.Equals(e.Genfile, genFile, StringComparison.OrdinalIgnoreCase))
                .Select(e => new XElement("Row", new XElement("CLASSGUID", e.ElementGUID)));
            return new XElement("EADATA", new XElement("Dataset_0", new XElement("Data", rows))).ToString();
        }
        #endregion

        #region the user's part (the tool's own window)
        /// <summary>Loads a model file (format in README.md); the file's path is the connection string.</summary>
        public bool OpenFile(string path)
        {
            // EA opens a project file or database, but this stub reads the indented plain text
            // form line by line. A line with an unknown keyword throws FormatException instead of
            // giving false, and the method never returns false.
            CloseFile();
            var parents = new List<KeyValuePair<int, object>>();
            var refs = new List<Action>();
            int id = 0;
            foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                string line = raw.TrimEnd();
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                int indent = line.Length - line.TrimStart().Length;
                string[] head = line.Trim().Split(new[] { ' ' }, 2);
                var f = head.Length < 2 ? new Dictionary<string, string>() : head[1].Split(';').Select(s => s.Split(new[] { '=' }, 2))
                    .ToDictionary(kv => kv[0].Trim(), kv => kv.Length > 1 ? kv[1].Trim() : "");
                Func<string, string> get = k => f.ContainsKey(k) ? f[k] : "";
                Func<string, bool> flag = k => get(k) == "1" || get(k) == "true";
                Func<string> guid = () => f.ContainsKey("guid") ? f["guid"] : "{" + Guid.NewGuid().ToString().ToUpper() + "}";
                while (parents.Count > 0 && parents[parents.Count - 1].Key >= indent) parents.RemoveAt(parents.Count - 1);
                object parent = parents.Count > 0 ? parents[parents.Count - 1].Value : null;
                string stereo = get("stereotype");
                object item;
                switch (head[0])
                {
                    case "package":
                        var pkg = new Package { Name = get("name"), StereotypeEx = stereo, PackageGUID = guid(), PackageID = ++id };
                        pkg.Element = new Element { Name = pkg.Name, Type = "Package", Stereotype = stereo.Split(',')[0], StereotypeEx = stereo, ElementGUID = pkg.PackageGUID, ElementID = ++id };
                        _all.Add(pkg.Element);
                        if (parent is Package) { ((Package)parent).Packages.Add(pkg); pkg.ParentID = ((Package)parent).PackageID; }
                        else _models.Add(pkg);
                        item = pkg;
                        break;
                    case "element":
                        var elm = new Element { Name = get("name"), Type = f.ContainsKey("type") ? f["type"] : "Class", Stereotype = stereo.Split(',')[0], StereotypeEx = stereo,
                            ElementGUID = guid(), Genfile = get("genfile"), Abstract = f.ContainsKey("abstract") ? f["abstract"] : "0", ElementID = ++id };
                        if (parent is Package) { ((Package)parent).Elements.Add(elm); elm.PackageID = ((Package)parent).PackageID; }
                        else { ((Element)parent).Elements.Add(elm); elm.ParentID = ((Element)parent).ElementID; elm.PackageID = ((Element)parent).PackageID; }
                        if (f.ContainsKey("classifier")) refs.Add(() => elm.ClassifierID = ((Element)Find(f["classifier"])).ElementID);
                        item = elm;
                        break;
                    case "attribute":
                        var att = new Attribute { Name = get("name"), Type = get("type"), Stereotype = stereo.Split(',')[0], StereotypeEx = stereo, AttributeGUID = guid(),
                            IsConst = flag("const"), IsStatic = flag("static"), ParentID = ((Element)parent).ElementID };
                        ((Element)parent).Attributes.Add(att);
                        item = att;
                        break;
                    case "method":
                        var met = new Method { Name = get("name"), ReturnType = get("return"), Stereotype = stereo.Split(',')[0], StereotypeEx = stereo, MethodGUID = guid(),
                            IsConst = flag("const"), IsStatic = flag("static"), Abstract = flag("abstract"), ParentID = ((Element)parent).ElementID };
                        ((Element)parent).Methods.Add(met);
                        item = met;
                        break;
                    case "parameter":
                        item = new Parameter { Name = get("name"), Type = get("type"), IsConst = flag("const") };
                        ((Method)parent).Parameters.Add(item);
                        break;
                    case "diagram":
                        var dia = new Diagram { Name = get("name"), Type = f.ContainsKey("type") ? f["type"] : "Logical", Stereotype = stereo, DiagramGUID = guid(), DiagramID = ++id };
                        if (parent is Package) { ((Package)parent).Diagrams.Add(dia); dia.PackageID = ((Package)parent).PackageID; }
                        else { ((Element)parent).Diagrams.Add(dia); dia.ParentID = ((Element)parent).ElementID; }
                        item = dia;
                        break;
                    case "object":
                        var obj = new DiagramObject();
                        ((Diagram)parent)._objects.Add(obj);
                        refs.Add(() => obj.ElementID = ElementOf(Find(f["ref"])).ElementID);
                        item = obj;
                        break;
                    case "connector":
                        var con = new Connector { Name = get("name"), Type = get("type"), ConnectorID = ++id };
                        ((Diagram)parent)._connectors.Add(con);
                        refs.Add(() => con.SupplierID = ElementOf(Find(f["supplier"])).ElementID);
                        item = con;
                        break;
                    case "tag":
                        if (parent is Connector) item = new ConnectorTag { Name = get("name"), Value = get("value") };
                        else item = new TaggedValue { Name = get("name"), Value = get("value") };
                        (parent is Connector ? ((Connector)parent).TaggedValues : ElementOf(parent).TaggedValuesEx).Add(item);
                        break;
                    case "select":
                        string sel = get("ref");
                        refs.Add(() => _treeSelection = Find(sel));
                        continue;
                    default:
                        throw new FormatException(path + ": " + line);
                }
                _all.Add(item);
                parents.Add(new KeyValuePair<int, object>(indent, item));
            }
            refs.ForEach(r => r());
            ConnectionString = path;
            Console.WriteLine("[file] {0}", path);
            return true;
        }

        public void CloseFile()
        {
            _all.Clear();
            _models.Clear();
            _treeSelection = null;
            _currentDiagram = null;
            ConnectionString = "";
        }

        /// <summary>An item by its GUID, or else the first item of that name in file order.</summary>
        public object Find(string guidOrName)
        {
            var items = _all.Where(o => !(o is Element && ((Element)o).Type == "Package")).ToList();
            return items.FirstOrDefault(o => GuidOf(o) == guidOrName) ?? items.FirstOrDefault(o => NameOf(o) == guidOrName);
        }

        /// <summary>The user selects an item in the project tree.</summary>
        public void SelectInTree(object item)
        {
            _treeSelection = item;
            _diagramActive = false;
            Show("tree selection", item);
        }

        /// <summary>The user opens a diagram and selects some of its objects (elements or packages) or one of its connectors.</summary>
        public void SelectInDiagram(Diagram diagram, IEnumerable<object> items)
        {
            OpenDiagram(diagram.DiagramID);
            foreach (object item in items)
            {
                if (item is Connector) diagram.SelectedConnector = (Connector)item;
                else diagram.SelectedObjects.Add(diagram._objects.First(o => o.ElementID == ElementOf(item).ElementID));
                Show("diagram selection", item);
            }
        }
        #endregion

        static Element ElementOf(object item) { return item is Package ? ((Package)item).Element : (Element)item; }

        static ObjectType TypeOf(object item)
        {
            return item is Package ? ObjectType.otPackage : item is Element ? ObjectType.otElement : item is Diagram ? ObjectType.otDiagram
                : item is Attribute ? ObjectType.otAttribute : item is Method ? ObjectType.otMethod : item is Connector ? ObjectType.otConnector : ObjectType.otNone;
        }

        static string GuidOf(object o)
        {
            return o is Package ? ((Package)o).PackageGUID : o is Element ? ((Element)o).ElementGUID : o is Diagram ? ((Diagram)o).DiagramGUID
                : o is Attribute ? ((Attribute)o).AttributeGUID : o is Method ? ((Method)o).MethodGUID : null;
        }

        static string NameOf(object o)
        {
            var field = o.GetType().GetField("Name");
            return field == null ? null : (string)field.GetValue(o);
        }

        void Show(string where, object item)
        {
            string text = string.Format("[{0}] {1} {2} {3}", where, item == null ? "-" : TypeOf(item).ToString().Substring(2), item == null ? "" : NameOf(item), item == null ? "" : GuidOf(item)).TrimEnd();
            lock (Shown) Shown.Add(text);
            Console.WriteLine(text);
        }
    }
}
