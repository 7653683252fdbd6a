namespace BRANELOR.Cyrarex.Core
{
    using System.Xml.Serialization;

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.branelor.com/2009/schemas/KeywordSyntax")]
    public enum RelationshipTypes {
        
        /// <remarks/>
        None,
        
        /// <remarks/>
        Ignore,
        
        /// <remarks/>
        Generated,
        
        /// <remarks/>
        Reference,
        
        /// <remarks/>
        RestartAndData,
        
        /// <remarks/>
        RestartOnly,
    }

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.branelor.com/2009/schemas/KeywordSyntax")]
    public enum UsageRights {
        
        /// <remarks/>
        Allowed,
        
        /// <remarks/>
        Ignored,
        
        /// <remarks/>
        Required,
        
        /// <remarks/>
        Prohibited,
    }

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.branelor.com/2009/schemas/KeywordSyntax")]
    public enum InvalidWhenLevel {
        
        /// <remarks/>
        Error,
        
        /// <remarks/>
        Warning,
        
        /// <remarks/>
        Info,
    }

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.branelor.com/2009/schemas/KeywordSyntax")]
    public enum KeywordOptionalSyntaxType {
        
        /// <remarks/>
        Inclusive,
        
        /// <remarks/>
        Exclusive,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.branelor.com/2009/schemas/KeywordSyntax")]
    public enum KeywordEntrySyntaxDimension {
        
        /// <remarks/>
        None,
        
        /// <remarks/>
        Acceleration,
        
        /// <remarks/>
        Angle,
        
        /// <remarks/>
        Area,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Bending Stiffness")]
        BendingStiffness,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Coupled Damping")]
        CoupledDamping,
        
        /// <remarks/>
        Curvature,
        
        /// <remarks/>
        Damping,
        
        /// <remarks/>
        Force,
        
        /// <remarks/>
        Frequency,
        
        /// <remarks/>
        Inertia,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Inertia/Length")]
        InertiaLength,
        
        /// <remarks/>
        Length,
        
        /// <remarks/>
        Mass,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Mass Density")]
        MassDensity,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Mass/Length")]
        MassLength,
        
        /// <remarks/>
        Moment,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Pitch Damping")]
        PitchDamping,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Quadratic Damping")]
        QuadraticDamping,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Rao Rotational")]
        RaoRotational,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Rao Translational")]
        RaoTranslational,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Roll and Pitch Stiffness")]
        RollandPitchStiffness,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Translation-Rotation Coupling Stiffness")]
        TranslationRotationCouplingStiffness,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Moment RAO")]
        MomentRAO,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Second Moment of Area")]
        SecondMomentofArea,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Drag Moment of Area")]
        DragMomentofArea,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Spectral Value")]
        SpectralValue,
        
        /// <remarks/>
        Stiffness,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Stiffness/Length")]
        StiffnessLength,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Stress/Pressure")]
        StressPressure,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Stress Range")]
        StressRange,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Temperature Differential")]
        TemperatureDifferential,
        
        /// <remarks/>
        Percentage,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Thermal Expansion")]
        ThermalExpansion,
        
        /// <remarks/>
        Time,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Time in Hours")]
        TimeinHours,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Torsional Stiffness")]
        TorsionalStiffness,
        
        /// <remarks/>
        Twist,
        
        /// <remarks/>
        Velocity,
        
        /// <remarks/>
        Viscosity,
        
        /// <remarks/>
        Volume,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Rotational Velocity")]
        RotationalVelocity,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Rotational Acceleration")]
        RotationalAcceleration,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Weight/Length")]
        WeightLength,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Circular Frequency")]
        CircularFrequency,
        
        /// <remarks/>
        Impulse,
        
        /// <remarks/>
        Power,
    }

    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SyntaxLineType {
        
        /// <remarks/>
        Unmatched,
        
        /// <remarks/>
        Matched,
        
        /// <remarks/>
        Comment,
        
        /// <remarks/>
        WhiteSpace,
        
        /// <remarks/>
        Keyword,
        
        /// <remarks/>
        Section,
        
        /// <remarks/>
        PreprocessorDirective,
    }

    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum IssueLevels {
        
        /// <remarks/>
        Debug = -1,
        
        /// <remarks/>
        None = 0,
        
        /// <remarks/>
        Info = 1,
        
        /// <remarks/>
        Warning = 2,
        
        /// <remarks/>
        Error = 3,
    }

    
    /// <remarks/>
    public enum MenuItemStates {
        
        /// <remarks/>
        Indeterminate,
        
        /// <remarks/>
        Unmapped,
        
        /// <remarks/>
        Mapped,
    }

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.branelor.com/2009/schemas/Constraint")]
    public enum TestType {
        
        /// <remarks/>
        Integer,
        
        /// <remarks/>
        Float,
        
        /// <remarks/>
        Equal,
        
        /// <remarks/>
        NotEqual,
        
        /// <remarks/>
        EqualOrLess,
        
        /// <remarks/>
        EqualOrGreater,
        
        /// <remarks/>
        Less,
        
        /// <remarks/>
        Greater,
        
        /// <remarks/>
        Even,
        
        /// <remarks/>
        Odd,
        
        /// <remarks/>
        StringContains,
        
        /// <remarks/>
        StringNotContains,
        
        /// <remarks/>
        StringEqualIgnoreCase,
        
        /// <remarks/>
        StringNotEqualIgnoreCase,
        
        /// <remarks/>
        Path,
        
        /// <remarks/>
        FileName,
        
        /// <remarks/>
        Folder,
        
        /// <remarks/>
        Defined,
        
        /// <remarks/>
        DefinedInBraces,
        
        /// <remarks/>
        Regex,
        
        /// <remarks/>
        ParameterizedPath,
        
        /// <remarks/>
        ParameterizedFileName,
        
        /// <remarks/>
        NotReservedWord,
    }

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.branelor.com/2009/schemas/Menus")]
    public enum MenuDefinitionType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1D")]
        Item1D,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2D")]
        Item2D,
        
        /// <remarks/>
        Grid,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.branelor.com/2009/schemas/Menus")]
    public enum SlotDefinitionOptional {
        
        /// <remarks/>
        Required,
        
        /// <remarks/>
        Optional,
        
        /// <remarks/>
        ExceptInFirst,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.branelor.com/2009/schemas/Menus")]
    public enum SlotDefinitionValidateAs {
        
        /// <remarks/>
        SingleValue,
        
        /// <remarks/>
        SimpleList,
        
        /// <remarks/>
        ListWithGenStartEnd,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.branelor.com/2009/schemas/MenuKeywordMap")]
    public enum MapConditionWhenType {
        
        /// <remarks/>
        Equals,
        
        /// <remarks/>
        NotEquals,
        
        /// <remarks/>
        Number,
        
        /// <remarks/>
        NotNumber,
        
        /// <remarks/>
        NumberOrLabel,
        
        /// <remarks/>
        NotNumberOrLabel,
        
        /// <remarks/>
        Blank,
        
        /// <remarks/>
        NotBlank,
        
        /// <remarks/>
        Exists,
        
        /// <remarks/>
        NotExists,
        
        /// <remarks/>
        GenPattern,
        
        /// <remarks/>
        NotGenPattern,
    }
    
    
    /// <summary>
    /// A serializable storage interface for keyword dependent storage tasks.
    /// </summary>
    public interface IKeywordSerializable
    {
        void SerializeToXML(System.IO.StreamWriter XMLStorageStream);
        void SerializeToText(System.IO.StreamWriter TXTStorageStream, bool includeExternalContent, ref bool isNewStream);
    }

    ///<summary>
    ///Provides the slot indices of a grid.
    ///</summary>
    public struct GridSlotIndices
    {
        /// <summary>
        /// Column Index
        /// </summary>
        public const int ColumnIndex = 0;
        /// <summary>
        /// Row Index
        /// </summary>
        public const int RowIndex = 1;
        /// <summary>
        /// Cell Value Index
        /// </summary>
        public const int CellValueIndex = 2;
        /// <summary>
        /// Block Number Index
        /// </summary>
        public const int BlockNumberIndex = 3;
        /// <summary>
        /// Reference Index
        /// </summary>
        public const int ReferenceIndex = 4;
    }

    /// <summary>
    /// Provides read and write locks.
    /// </summary>
    public interface ISynchronizable
    {
        /// <summary>
        /// Write Lock that must be disposed of after use
        /// </summary>
        /// <returns> A disposable class for releasing the lock </returns>
        System.IDisposable WaitToWriteLock();

        /// <summary>
        /// Read Lock that must be disposed of after use
        /// </summary>
        /// <returns> A disposable class for releasing the lock </returns>
        System.IDisposable WaitToReadLock();
    }

    public interface IStorageContainer
    {
        bool IsEmpty {  get; }
    }

    public interface IStorageContainer<childT> : IStorageContainer
        where childT : IStorageContent
    {
        void SetContent(System.Collections.Generic.IEnumerable<childT> newContent);

        ObservableStorageCollection<childT> Content { get; }
    }

    public interface IStorageContent
    {
        IStorageContainer Parent { get; set; }
    }

    public enum KeywordSyntaxBaseArea
    {
        Lines,
        Sections,
        Optionals,
        Mixed
    }

    public enum MappingDirection
    {
        /// <summary>
        /// Data flows from the Menu to the keywordsFile
        /// </summary>
        Generation = 0,
        /// <summary>
        /// Data flows from the keywordsFile to the MenuData
        /// </summary>
        Import = 1
    }

    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.branelor.com/2009/schemas/KeywordSyntax")]
    public enum DefinitionScopes {
        
        /// <remarks/>
        Global,
        
        /// <remarks/>
        SectionOnly,
        
        /// <remarks/>
        Override,
    }
}

namespace BRANELOR.Cyrarex.Core.Converters {
    
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.IO;
    using System.Security.Permissions;
    
    /// <summary>
    /// Data access helpers
    /// </summary>
    public static class KeywordToTextConverter
    {
        /// <summary>
        /// Save to a text string in memory
        /// </summary>
        /// <param name="storage">Memory structure that will be written to disk in a specific format</param>
        /// <param name="includeExternalContent">Flag that specifies if externally managed content is written</param>
        /// <returns>Equivalent string of the input storage.</returns>
        public static string ConvertToText(IKeywordSerializable storage, bool includeExternalContent)
        {
            if (storage != null)
            {
                using (MemoryStream strm = new MemoryStream())
                using (StreamReader rdr = new StreamReader(strm))
                {
                    if (ConvertToTextStream(storage, strm, includeExternalContent))
                    {
                        strm.Seek(0, SeekOrigin.Begin);
                        return rdr.ReadToEnd();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Save to a text stream
        /// </summary>
        /// <param name="storage">Memory structure that will be written to disk in a specific format</param>
        /// <param name="resultStream">stream to write the data to - consider wrapping with a bufferedStream for better performance</param>
        /// <param name="includeExternalContent">Flag that specifies if externally managed content is written</param>
        /// <returns>True if the storage was written to the stream.</returns>
        public static bool ConvertToTextStream(IKeywordSerializable storage, Stream resultStream, bool includeExternalContent)
        {
            if ((storage == null) || (resultStream == null))
            {
                return false;
            }

            var txtStrm = new StreamWriter(resultStream, new UTF8Encoding(false));
            bool isNew = true;
            storage.SerializeToText(txtStrm, includeExternalContent, ref isNew);

            txtStrm.Flush();

            return true;
        }

    }
}
