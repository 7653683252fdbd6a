/*
 * Renders an object graph as a text dump through reflection and writes it to a file. LogThis picks
 * a random run key and calls WriteLow, which walks public properties recursively. Each visited
 * instance is tagged through TypeDescriptor with a ProcessKeyAttribute carrying that key, so
 * meeting it again in the same run prints a back-reference instead of recursing. The static fields
 * PrintHashCode, UseAttributes, SkipTypeFilter and NotDiggType are shared by every call and shape
 * each later dump. Getter failures are written into the text rather than thrown, so one bad
 * property does not stop the dump.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;

namespace A
{
    /// <summary>
    /// Loger
    /// </summary>
    internal class LG
    {
        public LG() {}

        /// <summary>
        /// Prints hashcode of object next to it's name if true.
        /// </summary>
        public static bool PrintHashCode = false;

        /// <summary>
        /// Determines if attributes such as DesignerSerializationVisibilityAttribute should be used to skip properties for logging.
        /// If true, performs better reflection, if false property skipping is performed with simple check for
        /// property types collection when it's false
        /// </summary>
        public static bool UseAttributes = false;
        /// <summary>
        /// Object types excluded from log
        /// </summary>
        public static List<Type> SkipTypeFilter = new List<Type>() { typeof(System.Windows.Forms.AccessibleObject) };
        /// <summary>
        /// Object types that should not be digged into. They are represented by object.ToString.
        /// </summary>
        public static List<Type> NotDiggType = new List<Type>() { typeof(string) };



        /// <summary>
        /// Writes current object reflection data to the log file
        /// </summary>
        public void LogThis( bool CleanBeforeWrite, string FileName)
        {
            // Dumps this LG instance itself, passing the flag and file name through unchanged.
            LogThis(this, CleanBeforeWrite, FileName);
        }


        /// <summary>
        /// Writes data to the log file
        /// </summary>
        public static void LogThis(object Data, bool CleanBeforeWrite, string FileName)
        {
            DateTime now = DateTime.Now;
            string filename = FileName;
            // A fresh random key per call keeps this run's visited marks apart from marks left on
            // objects by earlier runs; if two runs draw the same key, objects marked by the first
            // are printed only as back-references by the second.
            Random rnd = new Random(((int) DateTime.Now.ToFileTime()));
            // The whole dump is built in memory before the file is opened, starting at depth 0
            // with an empty name prefix so that the root gets the header block.
            string tofile = WriteLow(Data, "", 0, rnd.Next());
            // StreamWriter(path) creates the file or overwrites an existing one, so each call
            // replaces the previous log.
            System.IO.StreamWriter wr = new System.IO.StreamWriter(filename);
            try {
                wr.WriteLine(tofile);
                wr.Flush();
                wr.Close();
            } finally {
                if (wr != null) {
                	((System.IDisposable)wr).Dispose();
                }
            }
        }


        /// <summary>
        /// Writes object hierarchy descriptor as a string separated by lines
        /// </summary>
        public static string WriteLow(object Item, string Name, int Deepth, int curprocess)
        {

            // Reads the visited mark that an earlier WriteLow call may have attached to this exact
            // instance.
            ProcessKeyAttribute At = TypeDescriptor.GetAttributes(Item)[typeof(ProcessKeyAttribute)] as ProcessKeyAttribute;
            if((At!=null) && (At.ProcessKey==curprocess))
            {
                // On a revisit in the same run, UseCount on the shared mark is incremented and its
                // new value is printed with the object's ToString instead of descending again;
                // this is what ends reference cycles.
                return  "<previous_" + (++At.UseCount).ToString()+">" +Item.ToString()
                    +" ";
            }

            // Hard cap on nesting: at depth 100 or more only the overflow tag is returned, and the
            // item is not marked.
            if(Deepth>=100)return  "<DATA_OVER_FLOW/>";


            // The instance is tagged before its properties are walked, so a property chain leading
            // back to it is caught by the check above.
            System.Attribute[] attrs=new Attribute[]{new ProcessKeyAttribute(curprocess)};
            TypeDescriptor.AddAttributes(Item,attrs);

            string NewLine="\r\n";
            // Child dumps receive the caller's Name as their prefix, and property labels below are
            // built from it.
            string Indent=Name+"";



            string tg="";
            Type t=Item.GetType();
            string typenamespace=t.Namespace;

            if(Deepth==0)
            {
                // Only the root call writes the header: the type name, an optional hash code, the
                // current time after '[' and an opening '<' followed by blank lines.
                tg=t.Name + " : " + (PrintHashCode? "<hacode>"+ Item.GetHashCode().ToString()+"</hacode>": "" );

                tg=tg+NewLine+ "["+ DateTime.Now.ToString();
                tg=tg+NewLine+"<"+NewLine+NewLine;

            }


            // The namespace test chooses between ToString and reflection: a namespace containing
            // "System." such as System.Collections.Generic is reflected, while user types and
            // types directly in System, such as Int32 or String, are printed with ToString.
            if(!typenamespace.Contains("System."))
            {
                tg=tg+" "+ Item.ToString()+" ";
            }
            else
            {
                if(t.IsPrimitive)
                {
                    tg= tg+" "+Item.ToString()+" ";
                }
                else
                {

                    // Public properties, static ones included, are listed in the order that
                    // reflection returns them.
                    PropertyInfo[] pi= t.GetProperties();

                    string tg1="";

                    // A type with no public properties is printed via ToString with a zero count
                    // marker.
                    if(pi.Length==0)
                    {
                        tg= tg+" "+Item.ToString()+" Property count 0";
                    }
                    else
                    {
                        tg=tg+"property_count_"+pi.Length.ToString()+":";
                    }
                    int Counter=0;

                    foreach(PropertyInfo f in pi)
                    {
                        Counter++;
                        // Each property gets its own line labelled prefix_counter_name_; for
                        // example, Name "" and a third property Text give "_3_Text_".
                        tg1= NewLine+Name+"_"+ Counter.ToString()+ "_"+f.Name + (PrintHashCode? "<hacode>"+f.GetHashCode().ToString()+"</hacode>": "" )+"_";
                        if(f.CanRead)
                        {
                            bool skip=false;
                            string skipreason="";
                            // With UseAttributes on, only a Hidden DesignerSerializationVisibility
                            // skips a property and SkipTypeFilter is not consulted; with it off,
                            // only an exact type match in SkipTypeFilter skips, so derived types
                            // still get dumped.
                            if(UseAttributes)
                            {
                                object[] atrs=f.GetCustomAttributes(typeof(System.ComponentModel.DesignerSerializationVisibilityAttribute),true);
                                if(atrs.Length>0)
                                {
                                    skip=((atrs[0]) as System.ComponentModel.DesignerSerializationVisibilityAttribute).Visibility==
                                         System.ComponentModel.DesignerSerializationVisibility.Hidden;
                                    if(skip)skipreason="_beacause_<_property_is_hidden_from_Designer_because_attribute_DesignerSerializationVisibility/_>";

                                }
                            }
                            else
                            if(SkipTypeFilter.Contains(
                               f.PropertyType))
                            {
                                skip=true;
                                skipreason="_due_to_type_filter";
                            }

                            if(!skip)
                            {
                                // Primitive and NotDiggType properties are printed as values on
                                // the label line without recursion; an indexed one prints its
                                // signature, because it cannot be read without index arguments.
                                if(f.PropertyType.IsPrimitive || NotDiggType.Contains(f.PropertyType))
                                {
                                    try
                                    {
                                        if(f.GetIndexParameters().Length!=0)
                                        {
                                            tg1=tg1+" "+f.ToString() + "_indexed_";
                                        }else
                                        {
                                            tg1=tg1+" "+ f.GetValue(Item,null)+" ";
                                        }
                                    }
                                    catch(Exception exx)
                                    {
                                        // A throwing getter is recorded as _error_ plus the
                                        // exception text, and the loop moves on to the next
                                        // property.
                                        tg1= tg1+ string.Format("_error_{0}_",exx);
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        // Any other property value is read first; an indexed
                                        // property throws here and is recorded by the catch below.
                                        object vv=f.GetValue(Item,null);
                                        IList list=vv as IList;
                                        // A value implementing IList is printed with its count,
                                        // then each element goes on its own line, numbered from 1
                                        // and dumped one level deeper with the same run key.
                                        if(list!=null)
                                        {
                                            tg1= tg1 +
                                                "_IList_with_item_count_"+ list.Count.ToString()+"_";
                                            int i=0;
                                            string tmp=Indent;
                                            Indent+="";
                                            foreach(object o in list)
                                            {
                                                i++;
                                                tg1= tg1 + NewLine+ tmp
                                                    +"_"+i+"_"+(PrintHashCode? "<hacode>"+o.GetHashCode().ToString()+"</hacode>": "")
                                                    +WriteLow(o, Indent, Deepth+1,curprocess );
                                            }
                                            Indent=tmp;
                                        }
                                        else
                                        if(vv!=null)
                                        {
                                            // A value of exactly the owner's type is only printed
                                            // with ToString; values of other types are dumped
                                            // recursively, relying on the visited mark and the
                                            // depth cap to end recursion.
                                            if(vv.GetType() != Item.GetType())
                                            {
                                                tg1=tg1+WriteLow(vv, Indent, Deepth+1,curprocess );
                                            }
                                            else
                                            {
                                                tg1= tg1+" "+ vv.ToString()+"_sameTo_property_owner_";
                                            }
                                        }
                                        else
                                            tg1= tg1 + "_NULL_";

                                    }
                                    catch(Exception exx)
                                    {
                                        tg1= tg1+ string.Format("_error_{0}_",exx);
                                    }
                                }
                            }
                            else
                                tg1=tg1 + string.Format("_skipped_{0}_",skipreason);
                        }
                        else
                        {
                            // Write-only properties are labelled but never read.
                            tg1=tg1+"_no_read_method_";
                        }

                        if(tg1!="")
                        {
                            tg=tg+tg1;
                        }

                    }
                }
            }
            // The text carries no trailing newline; LogThis adds one through WriteLine.
            return tg;

        }

    }
}
