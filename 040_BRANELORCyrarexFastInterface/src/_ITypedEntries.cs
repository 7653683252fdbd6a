namespace BRANELOR.Cyrarex.FastInterface
{
    using System;
    using System.CodeDom.Compiler;

    /// <remarks/>
    [SerializableAttribute()]
    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    public enum InputTypes : int
    {
        Integer,
        Float,
        String,
        Path,
        Flag
    }

    interface ITypedEntry
    {
        InputTypes Type { get; }
    }
}
