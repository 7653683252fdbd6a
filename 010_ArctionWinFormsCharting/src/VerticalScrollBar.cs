using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Reflection.Emit;
//native imports
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Licensing;
#if NET45
using Arction.RenderingEngine11;
#else
using Arction.RenderingEngine9;
#endif

#region Using Directives

using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.TypeConverters;

#endregion

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Represents a vertical scroll bar control. Values use unsigned 64-bit integer 
    /// value range.
    /// </summary>
    [Serializable]
	[Description( "Represents a vertical scroll bar control. Values use unsigned 64-bit integer value range." )]
    [System.ComponentModel.TypeConverter( typeof( GeneralTypeConverter ) )]
    public class VerticalScrollBar : ScrollBarBase
    {
		#region Fields (1)

        internal VerticalScrollBarAlignment m_alignment = VerticalScrollBarAlignment.RightToGraph;

		#endregion

		#region Constructors (3)

        /// <summary>
        /// Default constructor.
        /// </summary>
        public VerticalScrollBar()
            : base()
        {
            InitializeDefaults();
        }

        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner"></param>
        public VerticalScrollBar( LightningChartUltimate owner )
            : base( owner )
        {
            InitializeDefaults();
        }
         
        internal VerticalScrollBar( IChartNode ownerNode )
            : base( ownerNode )
        {
            InitializeDefaults();
        }
        #endregion

        #region Destructor

        /// <summary>
        /// Disposes any resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
        }

        #endregion

		#region Methods (3)

			#region Private Methods (1)

			/// <summary>
			/// Initializes default parameters to this object.
			/// This method is called from all constructors.
			/// </summary>
			void InitializeDefaults()
			{
				this.m_backgroundFill.m_dGradientDirection = 180.0;

				this.m_buttonOptions.m_buttonShape.m_enumLinearGradientDirection = Direction.Right;
				this.m_buttonOptions.m_symbol.m_fAngle = 180;
				this.m_scrollThumbOptions.m_buttonShape.m_enumLinearGradientDirection = Direction.Right;

				m_size = new System.Drawing.Size( 20, 100 );
			}

			#endregion
		#endregion

		#region Properties (1)

        /// <summary>
        /// Holds alignment.
        /// </summary>
		[Description( "Alignment." )]
		[DefaultValue( VerticalScrollBarAlignment.RightToGraph )]
		public VerticalScrollBarAlignment Alignment
		{
			get
			{
				return m_alignment;
			}
			set
			{
				m_alignment = value;
				OnParamsChanged(this, this, 512, "");
			}
		}

		#endregion
    }
}
