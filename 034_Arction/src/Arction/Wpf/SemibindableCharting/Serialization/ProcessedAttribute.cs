namespace Arction.Wpf.SemibindableCharting.Serialization
{
    using System;

    /// <summary>
    /// Marks an object as visited in one walk. ProcessKey tells walks apart.
    /// </summary>
    class ProcessedAttribute : Attribute
    {
        public int ProcessKey;
        public int UseCount = 1;

        public ProcessedAttribute(int ProcessKeyParam)
        {
            this.ProcessKey = ProcessKeyParam;
        }
    }
}
