/*
 * Base for entries that collect several values. AddValue appends a value only after Validate
 * accepts it, and Reset empties the list between mappings.
 */
using System;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.IO;
using BRANELOR.Cyrarex.Core;
using System.Collections.Generic;
using System.Linq;

namespace BRANELOR.Cyrarex.FastInterface
{
    /// <summary>
    /// Provides basic MultiEntry functionality.
    /// </summary>
    public abstract class MultiEntry : FastFileEntry
    {
        [System.Xml.Serialization.XmlIgnore()]
        public List<string> Values  { get; private set; }

        /// <summary>
        /// True once any value has been accepted, so an empty list means the entry was never
        /// mapped.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        protected bool ValueSet { get { return Values.Count() > 0; } }

        public MultiEntry()
        {
            Values                  = new List<string>();
        }

        public override bool AddValue(string val, string entryName = null) 
        {
            if (!Validate(val, entryName))          { return false; }

            Values.Add(val);

            return true;
        }

        internal override void Reset()
        {
            Values.Clear();
        }
    } 
}
