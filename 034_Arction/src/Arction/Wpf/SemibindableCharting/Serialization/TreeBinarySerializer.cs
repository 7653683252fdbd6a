namespace Arction.Wpf.SemibindableCharting.Serialization
{
    using System;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.IO;
    using System.Reflection;
    using System.ComponentModel;

    class TreeBinarySerializer
    {
        /// <summary>
        /// One tree node. Null, Skipped, BinDump or Collection with Childs says what it holds.
        /// PropName is empty on the root.
        /// </summary>
        public class ItemDataSet
        {
            public string TypeName = "";
            public string PropName = "";
            public byte[] BinDump;
            public bool Null;
            public bool Skipped;
            public bool Collection;
            public ItemDataSet[] Childs;

            public override string ToString()
            {
                string OutStr = "";
                if (!string.IsNullOrEmpty(this.PropName)) 
                    OutStr = this.PropName + ": ";
                else
                    OutStr = this.TypeName + "; ";
                if (this.Null)
                {
                    OutStr += "NULL";
                }
                else if (this.Skipped)
                {
                    OutStr += "Skipped";
                }
                else if (this.BinDump != null)
                {
                    OutStr += "Bin: " + this.BinDump.Length + " bytes";
                }
                else if (this.Collection)
                {
                    OutStr += "Collection of " + this.Childs.Length + " items";
                }
                return OutStr;
            }

        }




        public int ProcessKey;
        /// <summary>
        /// A key of 0 means a random key is picked, so 0 itself is never used as a key.
        /// </summary>
        public TreeBinarySerializer(int ProcessKey = 0)
        {
            if (ProcessKey == 0)
            {
                Random r = new Random((int)DateTime.Now.ToFileTime());
                this.ProcessKey = r.Next();
            }
            else
            {
                this.ProcessKey = ProcessKey;
            }
        }

        /// <summary>
        /// Calling this marks the object, so a second call with the same key returns true until
        /// Serialize takes the mark off again.
        /// </summary>
        static bool CheckProcessed(object item, int ProcessKey, out TypeDescriptionProvider mark)
        {
            mark = null;
            ProcessedAttribute ha = TypeDescriptor.GetAttributes(item)[typeof(ProcessedAttribute)] as ProcessedAttribute;
            if (ha != null && ha.ProcessKey == ProcessKey)
            {
                //If the object descriptor already has this attribute (and the ProcessKey is correct), we cannot process same item again
                return true;
            }

            Attribute[] prAttrs = new Attribute[1];
            prAttrs[0] = new ProcessedAttribute(ProcessKey);
            mark = TypeDescriptor.AddAttributes(item, prAttrs);
            return false;
        }

        public ItemDataSet Serialize(object item)
        {

            ItemDataSet root = new ItemDataSet();
            if (item == null)
            {
                root.Null = true;
            }
            else
            {
                Type item_type = item.GetType();
                root.TypeName = item_type.FullName;
                bool dumped = false;

                //If the object descriptor already has this attribute (and the ProcessKey is correct), we cannot process same item again
                TypeDescriptionProvider mark;
                root.Skipped = CheckProcessed(item, ProcessKey, out mark);
                if (root.Skipped)
                    return root;

                // Serializable types are stored whole as one BinaryFormatter dump. If that fails,
                // they fall back to per-property nodes.
                if (item_type.IsSerializable)
                {
                    dumped = GetItemDump(item, out root.BinDump);
                    if (dumped)
                        root.Null = (root.BinDump == null);
                    root.Collection = false;
                }
                if (!dumped)
                {
                    System.Reflection.PropertyInfo[] ChildProps = item_type.GetProperties();
                    root.Collection = true;
                    // One child per public property, in the order GetProperties returns them.
                    root.Childs = new ItemDataSet[ChildProps.Length];
                    int i = 0;
                    foreach (PropertyInfo prop in ChildProps)
                    {
                        ItemDataSet child = new ItemDataSet();

                        try
                        {
                            child = Serialize(prop.GetValue(item, null));
                            child.Skipped = false;
                        }
                        catch (Exception)
                        {
                            // A throwing getter, including an indexed property read with no
                            // arguments, gives a Skipped child named by the property type.
                            child.TypeName = prop.PropertyType.FullName;
                            child.Skipped = true;
                        }
                        child.PropName = prop.Name;
                        root.Childs[i++] = child;
                    }
                }
                // The mark comes off once the item is done, so only a loop back into it is skipped.
                TypeDescriptor.RemoveProvider(mark, item);
            }
            return root;
        }

        #region Binary Deserializer
        public object DeSerialize(ItemDataSet root)
        {
            // Null and Skipped nodes both come back as null.
            if (root.Null || root.Skipped)
                return null;

            if (root.BinDump != null)
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new Arction.RenderingDefinitions.ItemDataSetBinder();
                MemoryStream ms = new MemoryStream(root.BinDump);
                object o = bf.Deserialize(ms);
                ms.Close();
                ms.Dispose();
                return o;
            }

            if (root.TypeName != "")
            {
                // Resolved by name with case ignored and no throw. A type that cannot be found
                // gives null.
                Type t = Type.GetType(root.TypeName, false, true);
                // The name has no assembly, so the loaded assemblies are searched for it.
                if (t == null)
                {
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        t = assembly.GetType(root.TypeName, false, true);
                        if (t != null)
                            break;
                    }
                }
                // Only the types a data set holds are built (ItemDataSetBinder.IsItemType).
                if (t == null || !Arction.RenderingDefinitions.ItemDataSetBinder.IsItemType(t))
                    return null;
                object o = null;
                try
                {
                    // Needs a parameterless constructor. Otherwise the whole node becomes null.
                    o = Activator.CreateInstance(t);
                }
                catch (Exception)
                {
                    return null;
                }

                if (root.Collection)
                {
                    foreach (ItemDataSet ids in root.Childs)
                    {
                        PropertyInfo prop = t.GetProperty(ids.PropName);
                        // Properties missing on the type or read-only are left at their
                        // constructed values. SetValue exceptions propagate.
                        if (prop != null && prop.CanWrite)
                        {
                            object val = DeSerialize(ids);
                            prop.SetValue(o, val, null);
                        }
                    }
                }
                return o;
            }
            return null;
        }
        #endregion

        #region Helpers
        static bool GetItemDump(object item, out byte[] dump)
        {
            // Stays null when serialization throws, and the method then returns false.
            dump = null;
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                MemoryStream ms = new MemoryStream();
                bf.Serialize(ms, item);
                dump = ms.ToArray();
                ms.Close();
                ms.Dispose();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        #endregion
    }

    class TreeBinarySerialized
    {
    }
}
