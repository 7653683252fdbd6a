/*
 * Copies objects by turning them into a tree of ItemDataSet nodes and then building new instances
 * from that tree. ExtractItemInfo stores a serializable instance as one BinaryFormatter dump.
 * Otherwise it walks the instance's fields and/or public properties by reflection, as chosen by
 * the ItemMode flags, and recurses into each value. While an instance is being walked it carries a
 * ProcessKeyAttribute added through TypeDescriptor, so a reference back to it is recorded as
 * skipped instead of recursing forever. CreateFromDataSet reverses the process: it deserializes a
 * dump, or creates the named type and writes each child back by name.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;




namespace A
{
    /// <summary>
    /// Helper class for copy/paste objects using serialization
    /// </summary>
    internal class NG:IDisposable
    {
 
        /// <summary>
        /// process key for skip check
        /// </summary>
        [NonSerialized]
        public int ProcessKey=0;

        /// <summary>
        /// default constructor
        /// </summary>
        public NG()
        {
            // Seeds Random from the current file time truncated to int. SkipIt treats an instance
            // as already visited only when its mark carries this same key.
            ProcessKey=new Random((int)DateTime.Now.ToFileTime()).Next();
        }
        /// <summary>
        /// Defaults to fields only, so public properties are walked only after the PROPERTIES bit
        /// is set. For example, MG.FILEDS | MG.PROPERTIES (value 3) stores fields first and
        /// properties after them.
        /// </summary>
        public MG ItemMode = MG.FILEDS;
        /// <summary>
        /// constructor
        /// </summary>
        public NG(int Key)
        {
            // Zero is treated as no key and replaced by a random one. Passing the same nonzero
            // value lets several NG instances share one key.
            if(Key==0)
                ProcessKey=new Random((int)DateTime.Now.ToFileTime()).Next(); else
                ProcessKey=Key;
        }
        /// <summary>
        /// Shared instance, created when the type is initialized, with its own random key.
        /// </summary>
        [NonSerialized]
        internal static NG staticInstance=new NG();


        /// <summary>
        /// Forwards to Dispose(bool), whose body is empty, so disposing changes no state.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }




        #region PRIVATE_METHODS
        private void Dispose(bool disposing)
        {
        
        }


        /// <summary>
        /// check for skip for already processed item
        /// </summary>
        private static bool SkipIt(object Item, int Key, out TypeDescriptionProvider Mark)
        {
            // Mark stays null when the item is skipped, so in that case ExtractItemInfo returns
            // before it reaches RemoveProvider.
            Mark=null;
            //determine by key
            ProcessKeyAttribute At=TypeDescriptor.GetAttributes(Item)[typeof(ProcessKeyAttribute)] as ProcessKeyAttribute;
            // Only a mark with this exact key counts; a ProcessKeyAttribute holding another key
            // does not stop the walk.
            if(At!=null && At.ProcessKey==Key)return true;

            Attribute[] attrs=new Attribute[]{new ProcessKeyAttribute(Key)};
            // AddAttributes attaches the mark to this one instance, not to its type. It returns
            // the provider that ExtractItemInfo later passes to RemoveProvider.
            Mark=TypeDescriptor.AddAttributes(Item,attrs);

            return false;
        }



        #endregion  Private methods



        #region public methods

        /// <summary>
        /// Extracts  structure of instance to class ItemDataSet 
        /// </summary>
        public ItemDataSet ExtractItemInfo(object Item)
        {

            ItemDataSet ret=new ItemDataSet();
            if (Item == null)
            {
                // A null item gives a node with Null set and an empty TypeName, and
                // CreateFromDataSet turns that node back into null.
                ret.Null=true;
            }
            else
            {
                Type t=Item.GetType();
                // FullName has no assembly part, which is why CreateFromDataSet searches the
                // loaded assemblies for it.
                ret.TypeName=t.FullName;

                TypeDescriptionProvider Mark;
                ret.Skipped=SkipIt(Item, ProcessKey, out Mark);
                // A skipped node keeps only its TypeName. For example, if A's field holds B and
                // B's field holds A, the inner A is skipped and rebuilds as null.
                if (ret.Skipped)
                {
                    return ret;
                }

                // Serializable types are tried first as a single binary dump. If serialization
                // throws, for instance because a field has a non-serializable type, the reflection
                // walk below is used instead.
                bool Extracted=t.IsSerializable;
                if (Extracted)
                {
                    Exception ex=null;
                    Extracted=tryDumpSerialize(Item,ref ret.BinDump,out ex);
                    if(Extracted)
                        ret.Null=(ret.BinDump==null);
                    ret.Collection=false;
                }
                if (!Extracted)
                {
                    extractFields(Item,ret);
                    extractProperties(Item,ret);
                }
                //the mark comes off once the item is done, so only a loop back into it is skipped
                TypeDescriptor.RemoveProvider(Mark,Item);
            }
            return ret;
        }


        /// <summary>
        /// extract fields by reflection
        /// </summary>
        private void extractFields(object Item, ItemDataSet ds)
        {
            // Fields are walked only when ItemMode has the FILEDS bit.
            if(((ItemMode & MG.FILEDS)!= MG.FILEDS))return;
            
            Type type=Item.GetType();

            // Static fields are included, so their values are stored with every instance, and a
            // rebuild writes them back onto the type itself.
            FieldInfo[] fields= type.GetFields(BindingFlags.Instance
                                               | BindingFlags.Static
                                               | BindingFlags.Public
                                               | BindingFlags.NonPublic
                                              );
            ds.Collection=true;
            ds.Childs=new ItemDataSet[fields.Length];
            int count=0;
            foreach(FieldInfo fi in fields)
            {
                ItemDataSet item=new ItemDataSet();
                try
                {
                    item.ItemType=MG.FILEDS;
                    item.ItemName=fi.Name;
                    bool skiped=false;

                    // Fields marked [NonSerialized] are recorded by name as skipped, and their
                    // value is never read.
                    if((fi.Attributes & System.Reflection.FieldAttributes.NotSerialized)==System.Reflection.FieldAttributes.NotSerialized)
                    {
                        skiped=true;
                        item.Skipped=true;
                    }

                    if(!skiped)
                    {
                        // ExtractItemInfo returns a fresh node that replaces the one built above,
                        // so the type, name and skip flag must be set again on it.
                        item=this.ExtractItemInfo(fi.GetValue(Item));
                        item.ItemType=MG.FILEDS;
                        item.ItemName=fi.Name;
                        item.Skipped=false;
                        skiped=true;
                    }
                }
                catch(Exception)
                {
                    // If reading or extracting the value throws, the earlier node is kept with the
                    // field's declared type and marked skipped, so one bad field doesn't stop the
                    // rest.
                    item.TypeName=fi.FieldType.FullName;
                    item.Skipped=true;
                }

                ds.Childs[count++]=item;
            }
            Array.Resize<ItemDataSet>(ref ds.Childs,count);
        }

        /// <summary>
        /// extract properties by rflection
        /// </summary>
        private void extractProperties(object Item, ItemDataSet ds)
        {
            // Properties are walked only when ItemMode has the PROPERTIES bit.
            if( (ItemMode & MG.PROPERTIES)!= MG.PROPERTIES)return;

            Type type=Item.GetType();

            // GetProperties() with no flags returns public properties only.
            PropertyInfo[] properties= type.GetProperties();

            ds.Collection=true;
            //appended after the fields that extractFields stored, so with both modes both are kept
            int count=ds.Childs==null ? 0 : ds.Childs.Length;
            Array.Resize<ItemDataSet>(ref ds.Childs,count+properties.Length);
            foreach(PropertyInfo pi in properties)
            {
                ItemDataSet item=new ItemDataSet();
                item.ItemType=MG.PROPERTIES;
                try
                {
                    item.ItemName=pi.Name;
                    // An indexed property throws here because no index is passed, so it ends up as
                    // a skipped child.
                    item=this.ExtractItemInfo(pi.GetValue(Item,null));
                    item.ItemType=MG.PROPERTIES;
                    item.ItemName=pi.Name;
                    item.Skipped=false;
                }
                catch(Exception)
                {
                    item.TypeName=pi.PropertyType.FullName;
                    item.Skipped=true;
                }

                ds.Childs[count++]=item;
            }

        }



        /// <summary>
        /// A Sample that isn't an ItemDataSet becomes null through the cast, which gives a null
        /// result. Each call uses a new NG with a new random key.
        /// </summary>
        public static object CreateInstance(object Sample)
        {
            NG tempNG=new NG();
            object temp= tempNG.CreateFromDataSet(Sample as ItemDataSet);
            return temp;
        }

        /// <summary>
        /// Create new object with full copy of given data set
        /// </summary>
        public object CreateFromDataSet(ItemDataSet ds)
        {
            // Skipped nodes rebuild as null; these come from cycles, [NonSerialized] fields and
            // failed reads.
            if(ds==null || ds.Skipped )return null;
            try
            {
                // A dump is deserialized whole, through the same ItemDataSetBinder that
                // LoadFromStream uses, and Childs are not consulted.
                if(ds.BinDump!=null)
                {
                    BinaryFormatter bf=new BinaryFormatter();
                    bf.Binder=new Arction.RenderingDefinitions.ItemDataSetBinder();
                    System.IO.MemoryStream st=new System.IO.MemoryStream(ds.BinDump);
                    Object ret=bf.Deserialize(st);
                    st.Close();
                    st.Dispose();
                   return ret;
                }

                Type type;
                // An empty TypeName, as on a Null node, falls through to the final return null.
                if(ds.TypeName!="")
                {
                    // This lookup ignores case and returns null instead of throwing when the name
                    // isn't found.
                    type=Type.GetType(ds.TypeName,false,true);
                    //the name has no assembly, so the loaded assemblies are searched for it
                    if(type==null)
                        foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                        {
                            type=assembly.GetType(ds.TypeName,false,true);
                            if(type!=null)break;
                        }
                    // only the types a data set holds are built (ItemDataSetBinder.IsItemType)
                    if(type== null || !Arction.RenderingDefinitions.ItemDataSetBinder.IsItemType(type))return null;
                    object tempsample=null ;
                    try
                    {
                        // This needs a public parameterless constructor, which value types always
                        // have; without one the node rebuilds as null.
                        tempsample=Activator.CreateInstance(type);
                    }
                    catch(Exception)
                    { return null;}



                    // Children are applied in their stored order, fields before properties. A
                    // failure on one child is swallowed, so the remaining children are still set.
                    if(ds.Collection)
                    {
                        foreach(ItemDataSet item in ds.Childs)
                        {
                            try
                            {
                                if(item.ItemType==MG.PROPERTIES)
                                    this.CreateItemProperty(tempsample,type,item);
                                else
                                if(item.ItemType==MG.FILEDS)
                                    this.createItemFields(tempsample,type,item);
                            }
                            catch(Exception)
                            {}
                        }
                    }
                    return tempsample;
                }

            }
            catch(Exception)
            {}
            return null;

        }


        /// <summary>
        /// Sets a field of the parent to the value created by this.CreateFromDataSet
        /// </summary>       
        private void createItemFields(object Parent,Type ParenType, ItemDataSet ds)
        {
            // A node produced by the property walk is ignored here.
            if(ds.ItemType!=MG.FILEDS)return;
            //the same binding flags as extractFields, so non-public fields are found too
            FieldInfo fi= ParenType.GetField(ds.ItemName,BindingFlags.Instance
                                               | BindingFlags.Static
                                               | BindingFlags.Public
                                               | BindingFlags.NonPublic
                                              );
            if(fi==null)return;
            // A skipped or Null child gives null here, and that null is still written into the
            // field.
            object value=this.CreateFromDataSet(ds);
            fi.SetValue(Parent,value);
        }


        private void CreateItemProperty(object Parent,Type ParenType, ItemDataSet ds)
        {
            if(ds.ItemType!=MG.PROPERTIES)return;

            // Read-only properties, and properties not found by this name, keep whatever the
            // constructor set.
            PropertyInfo pi=ParenType.GetProperty(ds.ItemName);
            if(pi!=null && pi.CanWrite)
            {
                object valu=this.CreateFromDataSet(ds);
                pi.SetValue(Parent,valu,null);
            }
        }


        /// <summary>
        /// bin is assigned only when serialization succeeds, so on failure the caller's array keeps
        /// its previous value.
        /// </summary>
        private static bool tryDumpSerialize(object Obj,ref byte[] bin, out Exception ex)
        {
            try
            {
                BinaryFormatter bf=new BinaryFormatter();
                System.IO.MemoryStream st=new System.IO.MemoryStream();
                bf.Serialize(st,Obj);
                bin=st.ToArray();
                st.Close();
                st.Dispose();
            }
            catch (Exception exx)
            {
                ex=exx;
                return false;
            }
            ex=null;
            return true;
        }



        #endregion PUBLIC





        

        #region SERIALIZATION_HELPERS

        /// <summary>
        /// Represent  the stucture of object and allow help for serialization
        /// </summary>
        [Serializable]
        public class ItemDataSet
        {

            /// <summary>
            /// Records which member kind produced this child; CreateFromDataSet uses it to choose
            /// between the field setter and the property setter.
            /// </summary>
            public MG ItemType;
            /// <summary>
            /// Full type name without the assembly; it stays empty on a Null node.
            /// </summary>
            public string TypeName="";
            /// <summary>
            /// Member name within the parent; it is empty on the root node.
            /// </summary>
            public string ItemName="";
            public byte[] BinDump=null;

            public bool Null=false;
            public bool Skipped=false;
            public bool Collection=false;
            /// <summary>
            /// Child nodes, with fields first and then properties; filled only when Collection is
            /// set.
            /// </summary>
            public ItemDataSet[] Childs;

            /// <summary>
            /// Example: a field named X holding null gives "X__NULL_", and a root of type A.B
            /// stored as a 120-byte dump gives "A.B: &lt;BinaryBuffer 120&gt;".
            /// </summary>
            public override string ToString()
            {
                string res="";
                if(!string.IsNullOrEmpty(this.ItemName))
                    res+=this.ItemName+"_"; else
                    res+=this.TypeName+": ";

                if(this.Null) res+="_NULL_"; else
                if(this.Skipped) res+="<Skippedd>"; else
                if(this.BinDump!=null) res+="<BinaryBuffer " + BinDump.Length.ToString()+">"; else
                if(this.Collection) res+="[" + Childs.Length.ToString()+"]";

                return res;

            }

            /// <summary>
            /// Writes the whole node tree, children and dumps included, as one BinaryFormatter
            /// graph.
            /// </summary>
            public void SaveToStream(System.IO.Stream tosave)
            {
                BinaryFormatter bf=new BinaryFormatter();
                bf.Serialize(tosave,this);
            }

            public static ItemDataSet LoadFromStream(System.IO.Stream fromfile)
            {
                BinaryFormatter  bf=new BinaryFormatter ();
                bf.Binder=new Arction.RenderingDefinitions.ItemDataSetBinder();
                // The cast yields null when the stream's root object isn't an ItemDataSet.
                ItemDataSet temp=(bf.Deserialize(fromfile)) as ItemDataSet;
                return temp;
            }

        }


        #endregion  SERIALIZTION

        /// <summary>
        /// Extraction mode
        /// </summary>
        [System.Flags()]
        public enum MG
        {
            /// <summary>
            /// Flag values, combined in ItemMode by bitwise OR.
            /// </summary>
            PROPERTIES=1,
            FILEDS=2
        }

    }
}
