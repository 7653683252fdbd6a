using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Arction.Wpf.BindableCharting.TypeConverters
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): turns an object into an item
    /// data set (its binary form) and back, for GeneralTypeConverter's byte array conversions.
    /// </summary>
    internal class Binder_For_ItemDataSet : IDisposable
    {
        internal enum BinderMode
        {
            Default,
        }

        internal BinderMode Mode;

        /// <summary>
        /// An object in binary form; Null marks a null object.
        /// </summary>
        internal class ItemDataSet
        {
            internal bool Null;
            internal byte[] BinDump;

            internal void SerializeToStream(Stream stream)
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(Null);
                if (!Null)
                {
                    writer.Write(BinDump.Length);
                    writer.Write(BinDump);
                }
                writer.Flush();
            }

            internal static ItemDataSet DeserializeFromStream(Stream stream)
            {
                BinaryReader reader = new BinaryReader(stream);
                ItemDataSet set = new ItemDataSet();
                set.Null = reader.ReadBoolean();
                if (!set.Null)
                    set.BinDump = reader.ReadBytes(reader.ReadInt32());
                return set;
            }
        }

        internal ItemDataSet SerializeAsItemDataSet(object value)
        {
            ItemDataSet set = new ItemDataSet();
            set.Null = value == null;
            if (!set.Null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    new BinaryFormatter().Serialize(stream, value);
                    set.BinDump = stream.ToArray();
                }
            }
            return set;
        }

        internal static object DeserializeFromItemDataSet(ItemDataSet set)
        {
            if (set.Null)
                return null;
            using (MemoryStream stream = new MemoryStream(set.BinDump))
            {
                return new BinaryFormatter { Binder = new Arction.RenderingDefinitions.ItemDataSetBinder() }.Deserialize(stream);
            }
        }

        public void Dispose()
        {
            // The binder holds nothing to release: its streams are closed where they are opened.
        }
    }
}
