using System;
using System.ComponentModel;
using System.Drawing;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting.Views
{
	/// <summary>
	/// Border rendered around graph area.
	/// </summary>
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable()]
	[Description("Border rendered around graph area.")]
	public partial class ThinBorder
		: ChartNode
	{
		#region Members

		internal Color m_Color = DefaultColors.GraphBorder;
		internal bool m_Visible = true;

		#endregion


		#region Constructors

        
        public ThinBorder()
            : base()
        {
        }

        public ThinBorder(IChartNode Owner, bool Visible = true)
			: base(Owner)
		{
			m_Visible = Visible;
		}
        #endregion

        #region Protected methods

        /// <summary>
        /// The base border has no custom shape; derived borders override this.
        /// </summary>
        /// <summary>Whether the border is drawn behind the series (written from its callers; the XY border keeps it).</summary>
        internal virtual bool MFC()
        {
            // Only the XY view's border (ThinBorderXY) can be drawn behind the series; it overrides this.
            return false;
        }

        internal virtual bool HasCustomBorder()
        {
            return false;
        }

        internal virtual bool IsBorderVisible()
        {
            return this.m_Visible;
        }

        #endregion

        #region Public methods

        public override string ToString()
        {
            // Returns a fixed display name for property grids.
            return A.HM.C(35716);
        }

        #endregion

        #region Destructors

        protected override void Dispose(bool disposing)
        {
            // Base.
            base.Dispose(disposing);
        }

        #endregion

        #region Properties

        public bool Visible
        {
            get
            {
                return m_Visible;
            }
            set
            {
                m_Visible = value;
                WEC(this, this, ViewChange.Render, "");
            }
        }
        public Color Color
		{
			get
			{
				// The color is stored in WinForms form and changed back to the current platform's
				// color on read.
				return m_Color.ToCurrentPlat();
			}
			set
			{
				m_Color = value.ToWinFormsColor();
				WEC(this, this, ViewChange.Render, "");
			}
		}
        #endregion
    }
}
