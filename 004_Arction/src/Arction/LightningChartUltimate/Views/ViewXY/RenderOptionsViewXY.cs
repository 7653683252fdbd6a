using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Arction.WinForms.Charting.Views.ViewXY
{
	/// <summary>
	/// The [Serializable] attribute is paired with OnDeserialized below to restore node owners
	/// after load.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
	[Description("View rendering options.")]
   /// <summary>
   /// Class for view rendering options.
   /// </summary>
	public class RenderOptionsViewXY : ChartNode, IDisposable
	{
	   #region Fields

	   private bool m_bDisposed = false;
	   internal bool m_bGDIRendering = false;
	   internal bool m_bGDILineSeriesCompression = true;
	   internal EnhancedAntiAliasing m_enhancedAA = EnhancedAntiAliasing.Off;

	   #endregion

	   #region Constructors

	   /// <summary>
	   /// Constructor.
	   /// </summary>
	   public RenderOptionsViewXY()
	   {
         m_bDisposed = false;
	   }
      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="owner">Owner.</param>
      public RenderOptionsViewXY(IChartNode owner)
         : base(owner)
      {
         m_bDisposed = false;
      }
	   ~RenderOptionsViewXY()
	   {
	      // The finalizer passes false. DoDispose treats both paths alike and only detaches the
	      // owner.
	      DoDispose(false);
	   }

	   #endregion

	   #region Methods - Public

	   /// <summary>
	   /// Disposes the object.
	   /// </summary>
	   public void Dispose()
	   {
	      DoDispose(true);
	      // Disposal only clears the owner reference, so no finalizer run is needed afterward.
	      GC.SuppressFinalize(this);
	   }
      private void DoDispose(bool explicitDisposal)
      {
         // The owner is cleared on the first call only. Later calls just set the flag again.
         if (!m_bDisposed)
         {
            m_owner = null;
         }
         m_bDisposed = true;
      }

      [System.Runtime.Serialization.OnDeserialized]
      protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
      {
         // Owners are not serialized, so child links are rebuilt after load with this object as
         // owner.
         this.SetSubNodeOwners(this);
      }

      /// <summary>
      /// Creates a string that represents the node's children.
      /// </summary>
      /// <returns>string</returns>
      public override string ToString()
      {
          // An empty string, so property grids that use this converter show no summary text.
          return "";
      }

      /// <summary>
      /// Compress series' data before GDI rendering.
      /// </summary>
      [DefaultValue(true)]
      [Description("Compress GDI line series data.")]
      public bool GDILineSeriesCompression
      {
         get
         {
            return m_bGDILineSeriesCompression;
         }
         set
         {
            m_bGDILineSeriesCompression = value;
            // Flag 0 means no extra update bits are requested for this change.
            ChildPropertyChanged(this, this, 0u, "");
         }
      }

      /// <summary>
      /// Sets line series enhanced anti-aliasing final render. Jaggies are still visible in trace domain.
      /// </summary>
      [DefaultValue(EnhancedAntiAliasing.Off)]
      [Description("Line series enhanced anti-aliasing.")]
      public EnhancedAntiAliasing LineSeriesEnhancedAntiAliasing
      {
         get
         {
            return m_enhancedAA;
         }
         set
         {
            // Per the summary, only the final render is smoothed, and jaggies stay in the trace
            // domain.
            m_enhancedAA = value;
            ChildPropertyChanged(this, this, 0u, "");
         }
      }


      #endregion

	}
}
