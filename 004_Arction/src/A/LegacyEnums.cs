/*
 * Declares internal enumerations, an error-handler delegate and a struct of eight corner vectors
 * for chart code in namespace A. None of it holds logic, so what each member means comes from the
 * code that switches on these values or fills these fields.
 */
namespace A
{
    using System;
    using System.ComponentModel;
    using Arction.LightningChartUltimate;
    using Arction.LightningChartUltimate.Axes;
    using Arction.LightningChartUltimate.ChartLightning;
    using Arction.LightningChartUltimate.ChartLightning.JobQueue;
    using Arction.LightningChartUltimate.DataCursorFramework;
    using Arction.LightningChartUltimate.Direct3DEngine;
    using Arction.LightningChartUltimate.EventMarkers;
    using Arction.LightningChartUltimate.ExportEngine;
    using Arction.LightningChartUltimate.FastLine;
    using Arction.LightningChartUltimate.LicenseMix;
    using Arction.LightningChartUltimate.LineAxis;
    using Arction.LightningChartUltimate.Maps;
    using Arction.LightningChartUltimate.OpenGl;
    using Arction.LightningChartUltimate.SeriesXY;
    using SharpDX;
    
    /// <summary>
    /// Division options.
    /// </summary>
    internal enum DivisionOption
    {
        /// <summary>
        /// Members without explicit values take 0, 1, 2 and so on in declaration order. Inserting
        /// or reordering members shifts the numeric value of every later member, which matters
        /// wherever a value is cast to or stored as an integer.
        /// </summary>
        Option1,
        Option2,
        Option3,
        Option4,
        Option5,
        Option6,
        Option7,
    }

    /// <summary>
    /// Series drawing filter/order options.
    /// </summary>
    [Description("Series drawing filter/order options.")]
    internal enum SeriesDrawFilter
    {
        /// <summary>
        /// Draw series that are behind the data series.
        /// </summary>
        [Description("Draw series that are behind the data series")]
        BehindData,

        /// <summary>
        /// Draw series that are on front of the data series.
        /// </summary>
        [Description("Draw series that are on front of the data series")]
        InFrontOfData
    }

    internal enum RenderStage
    {
        Stage1,
        Stage2,
        Stage3,
        Stage4,
        Stage5,
    }

    internal enum UpdateKind
    {
        Kind1,
        Kind2,
        Kind3,
        Kind4,
        Kind5,
        Kind6,
        Kind7,
        Kind8,
        Kind9,
    }

    /// <summary>
    /// Draw data type.
    /// </summary>
    [Description("Draw data type.")]
    internal enum DrawDataType
    {
        /// <summary>
        /// Numbering starts at 1, so the default value of a DrawDataType field or array element is
        /// 0, which matches no named member. For example, a new DrawDataType[3] holds three zeros
        /// that equal none of Type1 to Type7.
        /// </summary>
        Type1 = 1,
        Type2 = 2,
        Type3 = 3,
        Type4 = 4,
        Type5 = 5,
        Type6 = 6,
        Type7 = 7,
    }  

    internal enum ElementKind
    {
        Kind1,
        Kind2,
        Kind3,
        Kind4,
        Kind5,
        Kind6,
        Kind7,
        Kind8,
        Kind9,
        Kind10,
        Kind11,
    }

	internal enum ThreeWayOption
	{
		Option1,
		Option2,
		Option3,
	}

	internal enum FourWayOption
	{
		Option1,
		Option2,
		Option3,
		Option4,
	}

    /// <summary>
    /// The sender is typed as KB while source is a plain Object, so a handler must cast source
    /// before using any of its members.
    /// </summary>
    internal delegate void ChartErrorHandler(ErrorType errorType, string errorDescription, string details, KB sender, Object source, DateTime timeStamp);

    /// <summary>
    /// This is a value type, so assigning or passing it copies all eight SharpDX Vector3 fields (96
    /// bytes). Changes made to a copy do not reach the original.
    /// </summary>
    internal struct BoxCorners
    {
        internal Vector3 Corner1;
        internal Vector3 Corner2;
        internal Vector3 Corner3;
        internal Vector3 Corner4;
        internal Vector3 Corner5;
        internal Vector3 Corner6;
        internal Vector3 Corner7;
        internal Vector3 Corner8;
    }
}
