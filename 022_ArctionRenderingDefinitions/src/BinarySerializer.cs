/*
 * Turns an object graph into a tree of ItemDataSet nodes and rebuilds objects from such a tree.
 * Each node holds one of two things. It may hold a BinaryFormatter dump of the whole value. When
 * the type is not marked serializable or the dump fails, it instead holds one child per field
 * and/or property, built by recursing through Serialize. While an object is being walked, it
 * carries a ProcessedAttribute with the serializer's key, attached through TypeDescriptor, so a
 * reference back into it yields a Skipped node instead of endless recursion. DeSerialize walks the
 * tree back: it restores dumps through ItemDataSetBinder, and for other nodes it creates an
 * instance and assigns the named fields and writable properties, with IsItemType limiting which
 * types either path constructs. Member failures are absorbed and show up as Skipped nodes or null
 * values.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;//for SerializationBinder 
using System.Runtime.Serialization.Formatters.Binary;//for BinaryFormatter 
using System.IO;//for MemoryStream 
using System.Reflection;//for FieldInfo 
using System.ComponentModel;

namespace Arction.RenderingDefinitions
{
    /// <summary>
    /// Marks one object instance as being walked by the run whose key it holds; CheckProcessed
    /// attaches it per instance through TypeDescriptor, so the type's own metadata is not touched.
    /// </summary>
    class ProcessedAttribute : Attribute
    {
        public int ProcessKey;
        public int UseCount = 1;

        public ProcessedAttribute(int ProcessKeyParam)
        {

            ProcessKey = ProcessKeyParam;
        }
    }

    class TreeBinarySerializer : IDisposable
    {
        [NonSerialized]
        public int ProcessKey = 0;

        [NonSerialized]
        static string m_path = @"d:\temp\bindumps\log2.txt";
        /// <summary>
        /// Shared counter that hands out process keys; it is incremented atomically, so serializers
        /// created on different threads get distinct keys, starting at 1.
        /// </summary>
        static int m_iProcessKey = 0;

        /// <summary>
        /// Opens the log file without append, so each call replaces the file with the single
        /// message. After any exception it retries until the write succeeds or about 1000 ms of
        /// TickCount have passed, and then the message is dropped.
        /// </summary>
        static void Log(string msg)
        {
            var start = Environment.TickCount;
            bool ok = false;
            while (!ok && Environment.TickCount < start + 1000)
            {
                try
                {
                    var stream = new System.IO.StreamWriter(m_path);
                    stream.WriteLine(msg);
                    stream.Dispose();
                    ok = true;
                }
                catch
                {
                }
            }
        }

        #region IDisposable Members

        public void Dispose()
        {

            Dispose(true);
        }
        private void Dispose(bool disposing)
        {
        }
        #endregion



        public TreeBinarySerializer() : this(0) { }

        /// <summary>
        /// Defaults to fields only, so properties are walked only when the Properties flag is
        /// added.
        /// </summary>
        [NonSerialized]
        public SerializedThings SerializationSelection = SerializedThings.Fields;

        [NonSerialized]
        internal static TreeBinarySerializer Instance = new TreeBinarySerializer();
        /// <summary>
        /// A key of 0 asks the counter for a fresh key; any other key is used as given, so
        /// serializers built with the same key treat each other's marked objects as already
        /// processed.
        /// </summary>
        public TreeBinarySerializer(int ProcessKey)
        {
            if (ProcessKey == 0)
            {
                this.ProcessKey = System.Threading.Interlocked.Increment(ref m_iProcessKey);
            }
            else
            {
                this.ProcessKey = ProcessKey;
            }
        }
        /// <summary>
        /// Returns true when item already carries a mark with this key, meaning it is still being
        /// walked higher up in this run. In that case mark stays null, which is why Serialize
        /// returns before RemoveProvider. Otherwise it attaches a new mark and returns its provider
        /// so Serialize can detach it. A mark with a different key does not count, so separate runs
        /// over shared objects do not skip each other's items.
        /// </summary>
        static bool CheckProcessed(object item, int ProcessKey, out TypeDescriptionProvider mark)
        {
            mark = null;
            var pa = TypeDescriptor.GetAttributes(item)[typeof(ProcessedAttribute)] as ProcessedAttribute;

            if (pa != null && pa.ProcessKey == ProcessKey)
            {
                return true;
            }

            mark = TypeDescriptor.AddAttributes(item, new ProcessedAttribute(ProcessKey));
            return false;
        }
        /// <summary>
        /// One node of the tree. A node with BinDump set is a leaf restored by BinaryFormatter. A
        /// node with Collection set keeps its members in Childs, each tagged by ItemType and
        /// ItemName. Null and Skipped nodes deserialize to null.
        /// </summary>
        [Serializable]
        public class ItemDataSet
        {
            public string TypeName = "";
            public string ItemName = "";
            public SerializedThings ItemType;
            public byte[] BinDump;
            public bool Null;
            public bool Skipped;
            public bool Collection;
            public ItemDataSet[] Childs;

            /// <summary>
            /// debug helper
            /// </summary>
            public override string ToString()
            {
                // The checks run Null, Skipped, BinDump, Collection in that order and only the
                // first that applies is shown; e.g. a field Color with a 20-byte dump reads
                // "Color: Bin: 20 bytes", while an unnamed node starts with its type name and ";
                // ".
                string result = "";
                if (!string.IsNullOrEmpty(ItemName))
                {
                    result = ItemName + ": ";
                }
                else
                {
                    result = TypeName + "; ";
                }

                if (Null)
                {
                    result += "NULL";
                }
                else
                {
                    if (Skipped)
                    {
                        result += "Skipped";
                    }
                    else
                    {
                        if (BinDump != null)
                        {
                            result += "Bin: " + BinDump.Length + " bytes";
                        }
                        else
                        {
                            if (Collection)
                            {
                                result += "Collection of " + Childs.Length + " items";
                            }
                        }
                    }
                }

                return result;
            }

            public void WriteTo(Stream stream)
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, this);
            }
            /// <summary>
            /// The binder makes every type in the stream pass IsItemType, ItemDataSet and
            /// SerializedThings included; a stream whose root is some other type comes back as null
            /// through the as cast.
            /// </summary>
            public static ItemDataSet ReadFrom(Stream stream)
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new ItemDataSetBinder();
                return formatter.Deserialize(stream) as ItemDataSet;
            }
        }

        [Flags]
        public enum SerializedThings
        {
            Properties = 1,
            Fields = 2,
        }



        /// <summary>
        /// dives in to nested objects
        /// </summary>
        public ItemDataSet Serialize(object item)
        {
            ItemDataSet result = new ItemDataSet();

            if (item == null)
            {
                result.Null = true;
                return result;
            }

            Type t = item.GetType();
            result.TypeName = t.FullName;

            TypeDescriptionProvider mark;
            result.Skipped = CheckProcessed(item, this.ProcessKey, out mark);//to break loop
            if (result.Skipped)
            {
                return result;
            }

            // IsSerializable only tells that the type is marked; the dump can still fail when an
            // object reachable from it is not serializable, and Serialize then falls back to
            // walking its members.
            bool serializable = t.IsSerializable;

            if (serializable)
            {
                Exception ex = null;
                serializable = GetItemDump(item, out result.BinDump, out ex);//try to serialize with BinaryFormatter

                if (serializable)
                {
                    // GetItemDump fills the dump whenever it returns true, so Null ends up false
                    // here.
                    result.Null = result.BinDump == null;
                }

                result.Collection = false;
            }

            if (!serializable)
            {
                // The order matters: SerializeFields replaces Childs outright, so calling it
                // second would discard the property entries.
                SerializeFields(item, result);
                SerializeProperties(item, result);
            }

            // the mark comes off once the item is done, so only a loop back into it is skipped
            TypeDescriptor.RemoveProvider(mark, item);
            return result;
        }

        private void SerializeProperties(object item, ItemDataSet ds)
        {
            if (!SerializationSelection.HasFlag(SerializedThings.Properties))
            {
                return;
            }
            //serialize properties:
            var properties = item.GetType().GetProperties();
            ds.Collection = true;
            // appended after the fields that SerializeFields stored, so with both selected both are kept
            int i = ds.Childs == null ? 0 : ds.Childs.Length;
            Array.Resize(ref ds.Childs, i + properties.Length);
            foreach (var property in properties)
            {
                ItemDataSet child = new ItemDataSet();
                child.ItemType = SerializedThings.Properties;
                try
                {
                    // The name is set before the value is read, so a property whose read throws
                    // (such as an indexer, which GetValue without index arguments cannot read)
                    // still keeps its name, plus its declared type, in the catch below.
                    child.ItemName = property.Name;
                    // Serialize returns a new node, so the kind and name are written onto it again
                    // afterwards.
                    child = Serialize(property.GetValue(item, null));
                    child.ItemType = SerializedThings.Properties;
                    child.ItemName = property.Name;
                    child.Skipped = false;
                }
                catch (System.Exception)
                {
                    child.TypeName = property.PropertyType.FullName;
                    child.Skipped = true;
                }

                ds.Childs[i++] = child;
            }
        }

        void DeSerializeField(object item, Type type, ItemDataSet child)
        {
            if (child.ItemType != SerializedThings.Fields)
            {
                return;
            }
            // the same binding flags as SerializeFields, so non-public fields are found too
            var field = type.GetField(child.ItemName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic);
            if (field == null)
            {
                return;
            }

            // A skipped, null or unbuildable child yields null, and that null is still assigned to
            // the field.
            object v = DeSerialize(child);
            field.SetValue(item, v);
        }
        void DeSerializeProperty(object item, Type type, ItemDataSet child)
        {
            if (child.ItemType != SerializedThings.Properties)
            {
                return;
            }

            // Only public properties are looked up, unlike the field search; an ambiguous name
            // throws, and the per-child catch in DeSerialize drops that child.
            var property = type.GetProperty(child.ItemName);
            if (property == null)
            {
                return;
            }

            if (!property.CanWrite)
            {
                return;
            }

            object v = DeSerialize(child);
            property.SetValue(item, v, null);
        }

        void SerializeFields(object item, ItemDataSet ds)
        {
            if (!SerializationSelection.HasFlag(SerializedThings.Fields))
            {
                return;
            }

            Type t = item.GetType();
            // Static and non-public fields are included, so the compiler-generated backing fields
            // of auto-properties are stored here as well.
            FieldInfo[] fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic);

            ds.Collection = true;
            ds.Childs = new ItemDataSet[fields.Length];
            int i = 0;
            foreach (var field in fields)
            {
                ItemDataSet child = new ItemDataSet();
                try
                {
                    child.ItemType = SerializedThings.Fields;
                    child.ItemName = field.Name;
                    bool ok = false;

                    // Fields marked NonSerialized keep their name but are stored as Skipped, so
                    // deserializing later writes null to them.
                    if (field.Attributes.HasFlag(FieldAttributes.NotSerialized))
                    {
                        ok = true;
                        child.Skipped = true;
                    }

                    if (!ok)
                    {
                        child = Serialize(field.GetValue(item));
                        child.ItemType = SerializedThings.Fields;
                        child.ItemName = field.Name;
                        child.Skipped = false;
                        ok = true;
                    }
                }
                catch (System.Exception)
                {
                    child.TypeName = field.FieldType.FullName;
                    child.Skipped = true;
                }
                ds.Childs[i++] = child;
            }

            Array.Resize(ref ds.Childs, i);
        }

        /// <summary>
        /// Builds a fresh serializer with a new key; an argument that is not an ItemDataSet becomes
        /// a null root and yields null.
        /// </summary>
        public static Object Deserialize(object itemdataset)
        {
            TreeBinarySerializer se = new TreeBinarySerializer();
            return se.DeSerialize(itemdataset as ItemDataSet);
        }

        public Object DeSerialize(ItemDataSet root)
        {
            if (root == null || root.Skipped)
            {
                return null;
            }

            try
            {
                if (root.BinDump != null)
                {
                    var formatter = new BinaryFormatter();
                    formatter.Binder = new ItemDataSetBinder();
                    var stream = new MemoryStream(root.BinDump);
                    Object deserialized = formatter.Deserialize(stream);
                    stream.Dispose();
                    return deserialized;
                }
                else
                {
                    // Null nodes keep TypeName "" because Serialize returns before setting it, so
                    // they fall through to the final null.
                    if (root.TypeName != "")
                    {
                        // The third argument makes the match ignore case, and the assembly search
                        // below ignores case too.
                        Type type = Type.GetType(root.TypeName, false, true);
                        if (type == null)
                        {
                            // the name has no assembly, so the loaded assemblies are searched for it
                            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                            {
                                type = assembly.GetType(root.TypeName, false, true);
                                if (type != null)
                                {
                                    break;
                                }
                            }
                        }
                        // Only the types a data set holds are built (ItemDataSetBinder.IsItemType).
                        if (type == null || !ItemDataSetBinder.IsItemType(type))
                        {
                            return null;
                        }

                        object item;

                        try
                        {
                            // Requires a parameterless constructor or a value type; otherwise the
                            // node yields null instead of an empty object.
                            item = Activator.CreateInstance(type);
                        }
                        catch (Exception)
                        {
                            return null;
                        }

                        if (root.Collection)
                        {
                            // Each child is assigned inside its own try, so one failing member
                            // leaves the others set; children whose ItemType is neither flag are
                            // ignored.
                            foreach (var child in root.Childs)
                            {
                                try
                                {
                                    if (child.ItemType == SerializedThings.Properties)
                                    {
                                        DeSerializeProperty(item, type, child);
                                    }
                                    else
                                    {
                                        if (child.ItemType == SerializedThings.Fields)
                                        {
                                            DeSerializeField(item, type, child);
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }

                        return item;
                    }
                }
            }
            catch
            {
            }

            // Reached for an empty TypeName and after any exception above, e.g. the binder
            // refusing a type named in a dump.
            return null;
        }

        /// <summary>
        /// Serializes the whole object graph reachable from item. On failure it returns false, with
        /// dump null and the exception handed out; on success dump holds every byte written.
        /// </summary>
        static bool GetItemDump(object item, out byte[] dump, out Exception exception)
        {
            try
            {
                var formatter = new BinaryFormatter();
                var stream = new MemoryStream();
                formatter.Serialize(stream, item);
                dump = stream.ToArray();
                stream.Dispose();
            }
            catch (Exception ex)
            {
                dump = null;
                exception = ex;
                return false;
            }

            exception = null;
            return true;
        }
    }

    /// <summary>
    /// Lets the binary formatter build only the types a data set holds; a stream that names any
    /// other type is refused. The chart assemblies' own serializers read their data sets through it.
    /// </summary>
    public sealed class ItemDataSetBinder : SerializationBinder
    {
        /// <summary>
        /// Joins the names into an assembly-qualified name, which may load that assembly. An
        /// unknown or disallowed type throws here, which aborts the whole Deserialize call; in
        /// DeSerialize the node then becomes null.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName, false);
            if (type == null || !IsItemType(type))
            {
                throw new SerializationException("An item data set does not hold the type " + typeName + ".");
            }
            return type;
        }

        /// <summary>
        /// The types of the chart's own assemblies, value types, strings, and arrays and
        /// collections of these.
        /// </summary>
        public static bool IsItemType(Type type)
        {
            // Arrays are judged by their element type, so int[][] passes through int[] down to
            // int.
            if (type.IsArray)
            {
                return IsItemType(type.GetElementType());
            }
            // Every generic argument must pass before the type itself is checked. For example,
            // List<string> passes, Dictionary<string, object> fails on object, and
            // KeyValuePair<string, object> fails even though it is a value type.
            if (type.IsGenericType && !type.GetGenericArguments().All(IsItemType))
            {
                return false;
            }
            // The prefix test admits any type from an assembly whose name starts with "Arction.",
            // whatever its namespace, and a non-generic System.Collections type passes on its
            // namespace alone.
            return type.IsValueType || type == typeof(string)
                || type.Namespace == "System.Collections" || type.Namespace == "System.Collections.Generic"
                || type.Assembly.GetName().Name.StartsWith("Arction.");
        }
    }
}
