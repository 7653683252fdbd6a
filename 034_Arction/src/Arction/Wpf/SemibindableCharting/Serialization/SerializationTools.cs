namespace Arction.Wpf.SemibindableCharting.Serialization
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Reflection;
    using System.Collections;
    using Arction.Wpf.SemibindableCharting.Gis;
    using Arction.RenderingDefinitions;

    class SerializationTools
    {
        
        static SerializationTools()
        {
        }

        /// <summary>
        /// When true, hash codes are added to the type line, property lines and list items.
        /// </summary>
        public static bool m_WriteHashes = false;
        public void DumpProperties(bool Serialize)
        {
            // Dumps this SerializationTools instance itself.
            DumpProperties(this, Serialize);
        }
        /// <summary>
        /// The file name is local time to the second plus the mode. Two calls in the same second
        /// and mode overwrite the same file. A missing folder throws.
        /// </summary>
        public static void DumpProperties(object obj, bool Serialize)
        {
            DateTime Now = DateTime.Now;
            string fn = @"d:\temp\objectdumps\" + Now.ToString("yyMMdd-HHmmss") + "_" + (Serialize ? "" : "De") + "Serialize" + ".txt";
            // A random key per dump keeps marks left on objects by earlier dumps from counting as
            // visited.
            Random r = new Random((int)DateTime.Now.ToFileTime());
            int ProcessKey = r.Next();
            string s = DumpProperties(obj, "", 0, ProcessKey);
            using (StreamWriter fs = new StreamWriter(fn))
            {
                fs.WriteLine(s);
                fs.Flush();
                fs.Close();
            }
        }
        
        /// <summary>
        /// Marks stay registered on each object after the dump. Only a matching key makes an object
        /// count as already visited, and it is then reported with an incremented use count.
        /// </summary>
        public static string DumpProperties(object item, string Intend, int CurDepth, int ProcessKey)
        {
            //If the object descriptor already has this attribute (and the ProcessKey is correct), we cannot process same item again (i.e. there are circular references)
            ProcessedAttribute PrevProcessAttr = TypeDescriptor.GetAttributes(item)[typeof(ProcessedAttribute)] as ProcessedAttribute;
            if (PrevProcessAttr != null)
            {
                if (PrevProcessAttr.ProcessKey == ProcessKey)
                    return "[SKIPPED, ALREADY PROCESSED, use number " + (++PrevProcessAttr.UseCount).ToString() + "] '" + item.ToString() + "'";
            }

            // Depth is capped at 100 nested calls, whatever the object graph.
            if (CurDepth >= 100)
            {
                return "STOPPED PROCESSING AT RECURSION LEVEL 100!!!";
            }

            //Add process attribute 
            Attribute[] prAttrs = new Attribute[1];
            // The mark is added before the properties are read, so a cycle back to this object is
            // reported instead of expanded.
            prAttrs[0] = new ProcessedAttribute(ProcessKey);
            TypeDescriptor.AddAttributes(item, prAttrs);

            string NewLine = "\r\n";
            string ristr = Intend + "\t";
            string Paska = "";

            Type item_type = item.GetType();

            string ns = item_type.Namespace;

            if (CurDepth == 0)
            {
                Paska = item_type.Name + " propertydump: " + (m_WriteHashes ? "( " + item.GetHashCode() + ")" : "");
                Paska += NewLine + "  Generated " + DateTime.Now;
                Paska += NewLine + "==================" + NewLine + NewLine;
            }

            // Types outside Arction namespaces, and primitives, are written via ToString and never
            // expanded.
            if (!ns.Contains("Arction."))
            {
                Paska += "'" + item.ToString() + "'";
            }
            else if (item_type.IsPrimitive)
            {
                Paska += "'" + item.ToString() + "'";
            }
            else
            {
                // Get list of all properties of this type
                PropertyInfo[] pi = item_type.GetProperties();
                string s = "";
                if (pi.Length == 0)
                {
                    Paska += "'" + item.ToString() + "' [No Properties]";
                }
                else
                {
                    Paska += "[" + pi.Length + " properties]";
                }

                int PropIdx = 0;
                foreach (PropertyInfo p in pi)
                {
                    PropIdx++;
                    s = NewLine + Intend + "#" + PropIdx + ": " + p.Name + (m_WriteHashes ? "( " + p.GetHashCode() + ")" : "") + ": ";
                    if (p.CanRead)
                    {
                        if (p.PropertyType.IsPrimitive)
                        {
                            // Indexed properties are named but never read, since they need index
                            // arguments.
                            if (p.GetIndexParameters().Length > 0)
                            {
                                s += "'" + p.ToString() + "' [INDEXED PROPERTY]";
                            }
                            else
                            {
                                // Getter exceptions for primitive properties are not caught here.
                                s += "'" + p.GetValue(item, null) + "'";
                            }
                        }
                        else
                        {
                            try
                            {
                                // Getter failures are caught below and written into the text in
                                // place of the value.
                                object entry = p.GetValue(item, null); // entry cannot be rof or out parameter
                                IList Nestvals = entry as IList;
                                if (Nestvals != null)
                                {
                                    s += "[LIST of " + Nestvals.Count + " items]";
                                    int i = 0;
                                    string OldRist = ristr;
                                    // List items are indented one tab deeper. The indent is
                                    // restored after the list.
                                    ristr += "\t";
                                    foreach (object o in Nestvals)
                                    {
                                        i++;
                                        s += NewLine + OldRist + "#" + i + ": " + (m_WriteHashes ? "( " + o.GetHashCode() + ")" : "") + DumpProperties(o, ristr, CurDepth + 1, ProcessKey);
                                    }
                                    ristr = OldRist;
                                }
                                else
                                {
                                    if (entry != null)
                                    {
                                        // A value of exactly the parent's type is only shown via
                                        // ToString, not expanded.
                                        if (entry.GetType() != item.GetType())
                                        {
                                            s += DumpProperties(entry, ristr, CurDepth + 1, ProcessKey);
                                        }
                                        else if (entry.GetType() == item.GetType())
                                        {
                                            s += "'" + entry.ToString() + "' [SKIPPED DUE SAME TYPE AS PARENT]";
                                        }
                                    }
                                    else
                                        s += "NULL";
                                }
                            }
                            catch (Exception e)
                            {
                                s += "Exception encountered: " + e.ToString();
                            }
                        }
                    }
                    else
                    {
                        s += " [UNREADABLE]";
                    }
                    if( s != "")
                        Paska += s;
                }
            }
            return Paska;
            
        }


    }
}
