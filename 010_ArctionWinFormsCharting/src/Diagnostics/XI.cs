/*
 * Walks object graphs by reflection in two ways. ObjectDumper writes an object's public readable
 * properties as indented, numbered text to a file. ObjectSnapshot captures an object into a tree
 * of ItemDataSet nodes and can rebuild an object from such a tree. For the tree, ObjectSnapshot
 * uses binary serialization when the type allows it, and otherwise reads fields and properties one
 * by one. Both classes mark each visited object by attaching a ProcessedMarkAttribute through
 * TypeDescriptor, keyed by a random number per run, and a later visit with the same key is treated
 * as a revisit. ItemDataSet trees can also be saved to a stream and loaded back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using System.ComponentModel;

namespace Arction.WinForms.Charting.Diagnostics
{
    /// <summary>
    /// Marks one object instance as visited; ProcessKey tells which run set the mark, so a mark
    /// with another run's key is ignored.
    /// </summary>
    class ProcessedMarkAttribute : Attribute
    {
        public int ProcessKey;
        /// <summary>
        /// Starts at 1 for the first visit; ObjectDumper pre-increments it on each revisit, so the
        /// second visit prints 2, the third 3.
        /// </summary>
        public int UseCount = 1;
        public ProcessedMarkAttribute(int key)
        {
            this.ProcessKey = key;
        }
    }

    class ObjectDumper
    {
        public ObjectDumper()
        {

        }
        #region Members
        /// <summary>
        /// When true, hash codes of the root, of each property's PropertyInfo and of each list item
        /// are added to the text.
        /// </summary>
        public static bool ShowHashCodes = false;
        /// <summary>
        /// When true, properties whose DesignerSerializationVisibility is Hidden are hidden, and
        /// HiddenTypes is then not consulted at all (the two checks are if/else).
        /// </summary>
        public static bool CheckDesignerVisibility = false;
        /// <summary>
        /// Matched by exact property type through List.Contains, so a property declared as a
        /// subclass of a listed type is still dumped.
        /// </summary>
        public static List<System.Type> HiddenTypes = new List<System.Type> { typeof(System.Windows.Forms.AccessibleObject) };
        /// <summary>
        /// Types listed here are printed by value on one line like primitives instead of being
        /// expanded.
        /// </summary>
        public static List<System.Type> DirectValueTypes = new List<System.Type> { typeof(string) };
        #endregion
        #region Virtuals (public)

        /// <summary>
        /// Dumps this ObjectDumper instance itself through DumpToFile.
        /// </summary>
        public void Dump(bool flag, string fileName)
        {
            DumpToFile(this, flag, fileName);
        }

        public static void DumpToFile(object target, bool flag, string fileName)
        {
            string path = fileName;
            // A new key is drawn on each call from a time-seeded Random, so marks left on objects
            // by earlier dumps usually carry a different key and are not taken as revisits.
            int _key = new Random((int)DateTime.Now.ToFileTime()).Next();
            // Depth 0 makes DumpObject start the text with the header line for the root.
            string _r = DumpObject(target, "", 0, _key);
            // StreamWriter with only a path replaces any existing file rather than appending.
            using (StreamWriter sw = new StreamWriter(path))
            {
                sw.WriteLine(_r);
                sw.Flush();
                sw.Close();
            }
        }

        #endregion
        /// <summary>
        /// Builds the text recursively and returns it; each call handles one object and recurses
        /// into property values and list items with depth + 1. Marks are never removed here, so
        /// within one run an object is expanded only once and every later occurrence prints a short
        /// back-reference.
        /// </summary>
        public static string DumpObject(object target, string indent, int depth, int processKey)
        {
            ProcessedMarkAttribute mark = TypeDescriptor.GetAttributes(target)[typeof(ProcessedMarkAttribute)] as ProcessedMarkAttribute;
            // A mark with the same key means this instance was already expanded in this run, so
            // only its repeat count and ToString are returned.
            if (mark != null && mark.ProcessKey == processKey)
                return $"<< ÒÎ {mark.UseCount += 1}, >" + target.ToString() + "<";

            // Stops recursion at 100 levels; the object is returned as a fixed marker without
            // being marked.
            if (depth >= 100)
            {
                return $"<.ÂÛØÅ ÇÀ ÄÎÏÓÑÒÈÌÎÅ>";
            }

            System.Attribute[] _attr = new System.Attribute[1];
            _attr[0] = new ProcessedMarkAttribute(processKey);
            // Attaches the mark to this instance only (the object overload), so other instances of
            // the same type stay unmarked.
            TypeDescriptor.AddAttributes(target, _attr);

            string newLine = Environment.NewLine;
            // Each nesting level adds two underscores to the indent used for child items.
            string childIndent = indent + "__";
            string _r = "";
            Type type = target.GetType();
            string namespaceName = type.Namespace;
            // Only the root gets the header of type name, optional hash code and current time.
            if (depth == 0)
            {
                _r = type.Name + " (" + (ShowHashCodes ? $" < GUID: { target.GetHashCode()})" : "") + $"{newLine}{DateTime.Now}{newLine}{newLine}{newLine}";
            }
            // Types whose namespace lacks "System" are not expanded, only printed through
            // ToString; so only framework types get their properties listed.
            if (!namespaceName.Contains("System"))
            {
                _r += $"{"<" + target.ToString() + ">"}";
                return _r;
            }
            // Primitive values are printed directly; nothing below runs for them.
            if (type.IsPrimitive)
            {
                _r += $"{"<" + target.ToString() + ">"}";
                return _r;
            }

            // GetProperties without flags returns public instance and static properties.
            var properties = type.GetProperties();
            string line = "";
            // With no properties the object's ToString is shown with (0); otherwise the property
            // count is shown in brackets.
            if (properties.Length == 0)
                _r += $" <{target.ToString()}>(0).";
            else
            {
                _r += $" [{properties.Length}]. ";
            }
            int index = 0;
            foreach (var property in properties)
            {
                index++;
                // Each property starts a new line numbered from 1 at the current indent.
                line = $"{newLine}{indent} {index}. {property.Name}{(ShowHashCodes ? $" < GUID: { property.GetHashCode()})" : "")}. ";
                if (property.CanRead)
                {
                    bool hidden = false;
                    string hiddenReason = "";
                    if (CheckDesignerVisibility)
                    {
                        object[] attributes = property.GetCustomAttributes(typeof(DesignerSerializationVisibilityAttribute), true);
                        if (attributes.Length > 0)
                        {
                            hidden = (attributes[0] as DesignerSerializationVisibilityAttribute).Visibility == DesignerSerializationVisibility.Hidden;
                            if (hidden)
                                hiddenReason = "0";
                        }
                    }
                    else if (HiddenTypes.Contains(property.PropertyType))
                    {
                        hidden = true;
                        hiddenReason = "";
                    }

                    if (!hidden)
                    {
                        // Indexers are shown by their signature because they cannot be read
                        // without index arguments.
                        if (property.PropertyType.IsPrimitive || DirectValueTypes.Contains(property.PropertyType))
                        {
                            try
                            {
                                if (property.GetIndexParameters().Length > 0)
                                {
                                    line += $"< {property.ToString()} >.";
                                }
                                else
                                    line += $"< {property.GetValue(target, null)} >.";
                            }
                            catch (Exception ex)
                            {
                                // A failing getter does not stop the dump; the exception text,
                                // including its stack trace, becomes the value.
                                line += $"<{ex}>.";
                            }
                        }
                        else
                        {
                            try
                            {
                                object value = property.GetValue(target, null);
                                // Lists print their count and then each item, numbered and dumped
                                // one level deeper with two more underscores; the indent is put
                                // back afterwards so later properties use the original
                                // childIndent.
                                if (value is IList)
                                {
                                    IList list = value as IList;
                                    line += $" {list.Count} Î÷. .";
                                    int itemIndex = 0;
                                    string oldIndent = childIndent;
                                    childIndent += "__";
                                    foreach (object item in list)
                                    {
                                        itemIndex++;
                                        line += $"{newLine}{oldIndent} {itemIndex}. {(ShowHashCodes ? $" < GUID: { item.GetHashCode()})" : "")}{DumpObject(item, childIndent, depth + 1, processKey)}";
                                    }
                                    childIndent = oldIndent;
                                }
                                else if (value != null)
                                {
                                    // A value of the same runtime type as its owner is printed by
                                    // ToString only; for example DateTime.Date returns another
                                    // boxed DateTime, which would otherwise be expanded level
                                    // after level until the depth cap.
                                    if (value.GetType() != target.GetType())
                                        line += (DumpObject(value, childIndent, depth + 1, processKey));
                                    else
                                        line += $"<{value.ToString()}>. ";
                                }
                                else
                                {
                                    // A null property value gets a fixed marker.
                                    line += $"<ÏÓÑÒÎÉ>" + ".";
                                }
                            }
                            catch (Exception ex)
                            {
                                line += $"<{ex}>.";
                            }
                        }
                    }
                    else
                    {
                        // Hidden properties print a marker with the reason, "0" for
                        // designer-hidden and empty for a HiddenTypes match.
                        line += $"<ÑÊÐÛÒÀ ÑÈÑÒÅÌÍÛÌ ÏÀÐÀÌÅÒÐÎÌ {hiddenReason}, >";
                    }
                }
                else
                {
                    // Properties without a getter are listed but not read.
                    line += $"<<Only WRITE>>.";
                }
                if (line != "")
                    _r += line;
            }
            return _r;
        }
    }

    /// <summary>
    /// Captures objects into ItemDataSet trees and restores them; ProcessKey is the run key used
    /// for the visit marks.
    /// </summary>
    class ObjectSnapshot : IDisposable
    {
        #region Data
        [NonSerialized]
        public int ProcessKey;
        #endregion
        #region Constructors (public)

        /// <summary>
        /// Passing 0 makes the other constructor draw a random key.
        /// </summary>
        public ObjectSnapshot()
            : this(0)
        {

        }
        #endregion
        #region Members
        /// <summary>
        /// By default only fields are captured; add Level.Properties to capture public properties
        /// as well.
        /// </summary>
        public Level DumpLevel = Level.Fields;
        #endregion
        #region Constructors (public)

        /// <summary>
        /// Zero is reserved as "pick a random key", so it can never be used as an explicit key.
        /// </summary>
        public ObjectSnapshot(int processKey)
        {
            if (processKey == 0)
            {
                this.ProcessKey = new Random((int)DateTime.Now.ToFileTime()).Next();
            }
            else
                this.ProcessKey = processKey;
        }
        #endregion

        #region Static members and properties
        [NonSerialized]
        internal static ObjectSnapshot Default = new ObjectSnapshot();
        [NonSerialized]
        static string LogFileName = "_.txt";

        /// <summary>
        /// Tries for about one second by Environment.TickCount, swallowing every exception, so a
        /// file locked by another writer is retried until the time runs out; each successful write
        /// replaces the file.
        /// </summary>
        static void WriteLog(string text)
        {
            int start = Environment.TickCount;
            bool written = false;
            while (!written && Environment.TickCount < start + 1000)
            {
                try
                {
                    StreamWriter sw = new StreamWriter(LogFileName);
                    sw.WriteLine(text);
                    sw.Dispose();
                    written = true;
                }
                catch
                {
                }
            }
        }
        #endregion
        #region Interfaces

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        void Dispose(bool disposing)
        {

        }
        #endregion
        #endregion
        /// <summary>
        /// Checks the mark and adds it in one step: it returns false when an object is met and
        /// true when it is met again while its mark is on (Capture takes it off when done).
        /// </summary>
        static bool IsProcessed(object target, int processKey, out TypeDescriptionProvider added)
        {
            // Stays null on a revisit, so nothing is passed back for Capture to remove.
            added = null;

            ProcessedMarkAttribute mark = TypeDescriptor.GetAttributes(target)[typeof(ProcessedMarkAttribute)] as ProcessedMarkAttribute;
            if (mark != null && mark.ProcessKey == processKey)
                return true;

            System.Attribute[] _attr = new System.Attribute[1];
            _attr[0] = new ProcessedMarkAttribute(processKey);
            // AddAttributes returns the provider that carries the mark; Capture later hands it to
            // RemoveProvider.
            added = TypeDescriptor.AddAttributes(target, _attr);
            return false;
        }
        /// <summary>
        /// Returns one node per object: a Null node for null, a Skipped node for an object already
        /// being captured, a BinDump node for a type that serializes whole, and otherwise a node
        /// with child nodes for fields and properties built by recursive Capture calls.
        /// </summary>
        public ItemDataSet Capture(object target)
        {

            ItemDataSet data = new ItemDataSet();

            if (target == null)
            {
                data.Null = true;
                return data;
            }
            Type _type = target.GetType();
            data.TypeName = _type.FullName;

            // A visit back into an object still being captured gives back only the type name, so
            // cyclic references are not captured twice.
            TypeDescriptionProvider mark;
            data.Skipped = IsProcessed(target, this.ProcessKey, out mark);
            if (data.Skipped)
                return data;
            // Serializable types are first tried as one binary blob; if that works, no fields or
            // properties are read.
            bool _bin = _type.IsSerializable;
            if (_bin)
            {
                Exception error = null;
                // The serialization error is dropped; on failure BinDump stays null and the field
                // and property walk below is used instead.
                _bin = TrySerialize(target, out data.BinDump, out error);
                if (_bin)
                {
                    data.Null = data.BinDump == null;
                }
                // Binary nodes are not collections, so ToString shows the byte count and Restore
                // deserializes them.
                data.Collection = false;
            }

            if (!_bin)
            {
                CaptureFields(target, data);
                // Properties are added after the fields in data.Childs, so with both set, both
                // are kept.
                CaptureProperties(target, data);
            }

            // The mark comes off once the object is captured, so a shared object is captured each time.
            TypeDescriptor.RemoveProvider(mark, target);
            return data;
        }
        /// <summary>
        /// Reads public and non-public, instance and static fields of the runtime type; private
        /// fields declared in base classes are not returned by this lookup.
        /// </summary>
        void CaptureFields(object target, ItemDataSet data)
        {
            if (!DumpLevel.HasFlag(Level.Fields))
                return;

            FieldInfo[] _fields = target.GetType().GetFields
                (BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            // Set even when the type has no fields, leaving an empty Childs array.
            data.Collection = true;
            data.Childs = new ItemDataSet[_fields.Length];
            int count = 0;
            foreach (FieldInfo field in _fields)
            {
                ItemDataSet item = new ItemDataSet();
                try
                {
                    item.ItemType = Level.Fields;
                    item.ItemName = field.Name;
                    bool handled = false;
                    // Fields marked [NonSerialized] are recorded by name as Skipped and never
                    // read.
                    if (field.Attributes.HasFlag(FieldAttributes.NotSerialized))
                    {
                        handled = true;
                        item.Skipped = true;
                    }
                    if (!handled)
                    {
                        // Capture builds a new node, so kind and name are set again on it after
                        // the call.
                        item = Capture(field.GetValue(target));
                        item.ItemType = Level.Fields;
                        item.ItemName = field.Name;
                        item.Skipped = false;
                        handled = true;
                    }

                }
                catch (Exception ex)
                {
                    // A field that fails to read keeps its declared type name and is marked
                    // Skipped.
                    item.TypeName = field.FieldType.FullName;
                    item.Skipped = true;
                }

                data.Childs[count++] = item;
            }
            Array.Resize(ref data.Childs, count);
        }
        /// <summary>
        /// Appends one node per public property after any field nodes; for example 3 fields and 2
        /// properties give Childs of length 5, fields at 0–2 and properties at 3–4.
        /// </summary>
        void CaptureProperties(object target, ItemDataSet data)
        {
            if (!DumpLevel.HasFlag(Level.Properties))
                return;

            PropertyInfo[] properties = target.GetType().GetProperties();

            data.Collection = true;
            int i = data.Childs == null ? 0 : data.Childs.Length;
            Array.Resize(ref data.Childs, i + properties.Length);
            foreach (PropertyInfo _prop in properties)
            {
                ItemDataSet item = new ItemDataSet();
                item.ItemType = Level.Properties;
                try
                {
                    item.ItemName = _prop.Name;
                    // Indexers and throwing getters fail here and end up as Skipped nodes with the
                    // declared property type.
                    item = Capture(_prop.GetValue(target, null));
                    item.ItemType = Level.Properties;
                    item.ItemName = _prop.Name;
                    item.Skipped = false;
                }
                catch (Exception ex)
                {
                    item.TypeName = _prop.PropertyType.FullName;
                    item.Skipped = true;
                }
                data.Childs[i++] = item;
            }
        }

        /// <summary>
        /// Uses a fresh snapshot; an argument that is not an ItemDataSet becomes null and gives
        /// back null.
        /// </summary>
        public static object RestoreObject(object data)
        {
            ObjectSnapshot snapshot = new ObjectSnapshot();
            return snapshot.Restore(data as ItemDataSet);

        }
        /// <summary>
        /// Rebuilds an object from a node: binary nodes are deserialized, other nodes get a new
        /// instance by parameterless constructor and then have each child applied as a field or
        /// property. Any failure gives null instead of an exception.
        /// </summary>
        public object Restore(ItemDataSet data)
        {


            if (data == null)
                return null;
            if (data.Skipped)
                return null;
            try
            {
                if (data.BinDump != null)
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter _bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    // The binder restricts which types deserialization may bind to.
                    _bf.Binder = new Arction.RenderingDefinitions.ItemDataSetBinder();
                    MemoryStream stream = new MemoryStream(data.BinDump);
                    object result = _bf.Deserialize(stream);
                    stream.Close();
                    stream.Dispose();

                    return result;
                }

                // Null nodes keep TypeName empty, so they fall through to the final return null.
                if (data.TypeName != "")
                {
                    // The search ignores case; if the name is not found this way, every loaded
                    // assembly is tried in turn.
                    System.Type type = System.Type.GetType(data.TypeName, false, true);
                    if (type == null)
                    {
                        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                        {
                            type = assembly.GetType(data.TypeName, false, true);
                            if (type != null)
                                break;
                        }
                    }
                    // Only the types a snapshot holds are built (ItemDataSetBinder.IsItemType).
                    if (type == null || !Arction.RenderingDefinitions.ItemDataSetBinder.IsItemType(type))
                    {
                        return null;
                    }

                    object instance = null;

                    try
                    {
                        // Types without a public parameterless constructor cannot be built and
                        // give null.
                        instance = System.Activator.CreateInstance(type);
                    }
                    catch (Exception ex)
                    {
                        return null;
                    }
                    if (data.Collection)
                    {
                        // A failing child is skipped, and the remaining children are still
                        // applied.
                        foreach (ItemDataSet _Ds in data.Childs)
                        {
                            try
                            {
                                if (_Ds.ItemType == Level.Properties)
                                {
                                    RestoreProperty(instance, type, _Ds);
                                }
                                else if (_Ds.ItemType == Level.Fields)
                                {
                                    RestoreField(instance, type, _Ds);
                                }

                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                    return instance;
                }
            }
            catch (Exception ex)
            {
            }
            return null;
        }
        /// <summary>
        /// Looks the field up by name with the same flags as capture and writes the restored child
        /// value into it.
        /// </summary>
        void RestoreField(object instance, System.Type type, ItemDataSet data)
        {
            if (data.ItemType != Level.Fields)
                return;

            // Uses the same binding flags as capture, so non-public fields are found too.
            FieldInfo field = type.GetField(data.ItemName,
                BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                object value = Restore(data);
                // A Skipped or Null child restores to null, and that null is still written.
                field.SetValue(instance, value);
            }
        }
        /// <summary>
        /// Only public properties with a setter are restored; read-only ones are left as the
        /// constructor set them.
        /// </summary>
        void RestoreProperty(object instance, System.Type type, ItemDataSet data)
        {
            if (data.ItemType != Level.Properties)
                return;

            PropertyInfo property = type.GetProperty(data.ItemName);
            if (property != null && property.CanWrite)
            {
                object value = Restore(data);
                property.SetValue(instance, value, null);

            }
        }
        /// <summary>
        /// Serializes the whole object graph in memory; any exception, such as a member of a type
        /// that cannot be serialized, gives false with bytes null and the exception in error.
        /// </summary>
        static bool TrySerialize(object target, out byte[] bytes, out Exception error)
        {

            try
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                MemoryStream stream = new MemoryStream();
                formatter.Serialize(stream, target);
                bytes = stream.ToArray();
                stream.Close();
                stream.Dispose();
            }
            catch (Exception ex)
            {
                bytes = null;
                error = ex;
                return false;
            }
            error = null;
            return true;
        }

        /// <summary>
        /// One node of a capture tree: a null, a skipped object, a serialized blob, or a collection
        /// of child nodes. ItemType and ItemName tell where a child came from, and both stay at
        /// their defaults on the root.
        /// </summary>
        [Serializable]
        public class ItemDataSet
        {
            public Level ItemType;
            public string TypeName = "";
            public string ItemName = "";
            public byte[] BinDump;
            public bool Null;
            public bool Skipped;
            public bool Collection;
            public ItemDataSet[] Childs;

            #region Methods (public)

            /// <summary>
            /// The prefix is the item name if set, else the type name; then only the first matching
            /// state is shown, checked in the order Null, Skipped, BinDump, Collection.
            /// </summary>
            public override string ToString()
            {
                string _r = "";
                if (!string.IsNullOrEmpty(ItemName))
                    _r = ItemName + ". ";
                else
                    _r = TypeName + "{.";
                if (Null)
                    _r += $"<.ÏÓÑÒÎÉ>";
                else if (Skipped)
                    _r += "<<ÏÐÎÏÓÙÅÍ>.";
                else if (BinDump != null)
                    _r += $"«{BinDump.Length} .ÁÀÉÒ.»";
                else if (Collection)
                    _r += $", [{Childs.Length} .ÝËÅÌÅÍÒÎÂ].";
                return _r;
            }

            /// <summary>
            /// Serializes the whole tree, including any BinDump bytes, to the stream.
            /// </summary>
            public void Save(Stream stream)
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter _bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                _bf.Serialize(stream, this);
            }
            /// <summary>
            /// Deserializes through the same binder as Restore; a stream holding another type
            /// yields null from the cast.
            /// </summary>
            public static ItemDataSet Load(Stream stream)
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter _bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                _bf.Binder = new Arction.RenderingDefinitions.ItemDataSetBinder();
                return _bf.Deserialize(stream) as ItemDataSet;
            }
            #endregion
        }
        /// <summary>
        /// Flags, so both levels combine as Properties | Fields (value 3).
        /// </summary>
        [Flags]
        public enum Level
        {
            Properties = 1,
            Fields = 2,
        }
    }
}
