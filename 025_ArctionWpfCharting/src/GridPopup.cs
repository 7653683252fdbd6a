/*
 * Holds grid line settings for chart axes: a base node with visibility, colour, pattern and
 * pattern scale, an angular variant that adds nothing, and a Smith variant with custom extra
 * gridlines, a line source and label visibility. Each setter stores its value and calls OnChange,
 * which climbs the class chain and ends in GridOptions. On the way, the Smith grid marks its
 * gridline settings dirty and the round base sets its per-frame change flag. GridOptions then
 * flags a polar owner's grid lines dirty and forwards the change to the owner. Before a frame, the
 * Smith grid's CheckBeforeRender also polls each custom line, and SetTips turns the custom lines
 * into grid nodes for the axis.
 */
using System;
using System.Drawing;
using Arction.Wpf;
using Arction.Wpf.Charting;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{

	/// <summary>
	/// Will contain and calculate grid lines.
	/// </summary>
	[Serializable]
	[System.ComponentModel.TypeConverterAttribute(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
	[System.ComponentModel.Description("Grid options.")]
    public partial class GridOptions : ChartNode, IGridOptions
    {
        #region members

        internal bool m_bVisible = true;
		/// <summary>
		/// The colour is stored as a System.Drawing colour; the Color property converts it to and
		/// from the WPF colour type on each access.
		/// </summary>
		internal System.Drawing.Color m_color = System.Drawing.Color.Black;
		internal LinePattern m_enumPattern = LinePattern.Solid;
		internal int m_iPatternScale = 1;

		#endregion

		#region construction
		/// <summary>
		/// Standard constructor
		/// </summary>
		public GridOptions()
			: base()
		{

		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public GridOptions(IChartNode owner)
			: base(owner)
		{
			// Owned grids start black, the Color property's DefaultValue.
			m_color = System.Drawing.Color.Black;
		}
		#endregion
		#region properties

		/// <summary>
		/// Is grid visible or not.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Description("Is grid visible or not.")]
		public bool Visible
		{
			get
            {
                return m_bVisible;
            }
			set
            {
                m_bVisible = value; OnChange(this, this, 0, ""); 
            }
		}



		/// <summary>
		/// Line color.
		/// </summary>
		[System.ComponentModel.Description("Line color.")]
		[System.ComponentModel.DefaultValue(typeof(System.Windows.Media.Color), "Black")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		public System.Windows.Media.Color Color
		{
			get { return ConversionRoutines.ToCurrentPlat(m_color); }
			set { m_color = ConversionRoutines.ToSystemDrawingColor(value); OnChange(this, this, 0, ""); }
		}
	
		/// <summary>
		/// Line pattern.
		/// </summary>
		[System.ComponentModel.Description("Line pattern.")]
		[System.ComponentModel.DefaultValue(LinePattern.Solid)]
		public LinePattern Pattern
		{
			get
            {
                return m_enumPattern;
            }
			set
            {
                m_enumPattern = value; OnChange(this, this, 0, ""); 
            }
		}


		/// <summary>
		/// Pattern scale.
		/// </summary>
		[System.ComponentModel.Description("Pattern scale.")]
		[System.ComponentModel.DefaultValue(1)]
		public int PatternScale 
		{
			get {  return m_iPatternScale; }
			// Values below 1 are raised to 1, so 0 or -3 becomes 1; a change is raised even if the
			// stored value is unchanged.
			set { m_iPatternScale = Math.Max(value, 1); OnChange(this, this, 0, ""); }
		}
        #endregion

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs after the formatter has deserialized the object, passing this node to
        /// SetReferenceToOwner.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            SetReferenceToOwner(this);
        }

        #region internal
        internal override void OnChange(object sender, object oInitiator, uint mask, string sPathEnd)
		{
			// A grid without an owner raises nothing, so changes to a detached grid are only
			// stored.
			if (this.m_Owner != null)
			{
                // A polar axis owner gets its grid-line dirty flag set before the change is
                // forwarded, so the flag is already set when the owner handles the forwarded
                // change.
                if (this.m_Owner is Arction.Wpf.Charting.Axes.AxisPolarBase)
                    (this.m_Owner as Arction.Wpf.Charting.Axes.AxisPolarBase).m_bIsGridLinesDirty = true;
                m_Owner.OnChange(this, oInitiator, mask, sPathEnd);
			}
        }

        

        /// <summary>
        /// Returns an empty string.
        /// </summary>
        public override string ToString()
		{
			return "";
		}

        #endregion
    }

    /// <summary>
    /// Grid options for angular grid.
    /// </summary> 
    [Serializable]
    [System.ComponentModel.TypeConverterAttribute(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [System.ComponentModel.Description("Grid options for angular grid.")]
    public class GridOptionsAngular : GridOptionsRound
    {
        /// <summary>
        /// Construcotr.
        /// </summary>
        public GridOptionsAngular() : base()
        { }

        /// <summary>
        /// Construcotr.
        /// </summary>
        public GridOptionsAngular(IChartNode owner) : base(owner)
        { }
    }

    /// <summary>
    /// Extends standard GridOptions.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverterAttribute(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [System.ComponentModel.Description("Grid options of Smith view.")]
    public class GridOptionsSmith : GridOptionsRound
    {

        #region members

        internal GridLineSource m_GridSource = GridLineSource.Both;
        /// <summary>
        /// Starts true, so the first render check reports the Smith settings as dirty;
        /// CheckBeforeRender ORs into it without clearing it, and OnChange sets it again.
        /// </summary>
        internal bool m_bIsGridlineSettingsDirty = true;

        /// <summary>
        /// Created only by the owner constructor or by assigning CustomGridLines; after the
        /// parameterless constructor it is null, which CheckBeforeRender and SetTips treat as no
        /// custom lines.
        /// </summary>
        protected System.Collections.Generic.List<GridOptionsSmithExtraLine> m_CustomGridVals;

        internal bool m_bLabelsVisible = true;
        #endregion

        #region construction
        /// <summary>
        /// Standard constructor
        /// </summary>
        public GridOptionsSmith() : base()
        { }

        /// <summary>
        /// Constructor.
        /// </summary>
        public GridOptionsSmith(IChartNode owner)
            : base(owner)
        {
            Construct_GridOptionSmith();
        }
        #endregion

        #region destruction
        protected override void Dispose(bool disposing)
        {
            // The list is emptied only when disposing managed state, but the reference is dropped
            // in both cases.
            if (disposing)
            {
                if (m_CustomGridVals != null)
                    m_CustomGridVals.Clear();
            }
            m_CustomGridVals = null;

            base.Dispose(disposing);
        }
        #endregion

        internal override bool CheckBeforeRender(IChartNode parentAxis)
        {
            bool oldValue = m_bIsGridlineSettingsDirty;
            m_bIsGridlineSettingsDirty |= base.CheckBeforeRender(parentAxis);
            // A null list is replaced by an empty array, so the loop runs zero times.
            var values = m_CustomGridVals ?? (System.Collections.Generic.IList<GridOptionsSmithExtraLine>)new GridOptionsSmithExtraLine[0];
            // Each custom line is checked with this grid as its parent. The result and the stored
            // flag become the prior dirty flag ORed with every line's answer, while the base call
            // runs to clear the round grid's per-frame flag.
            foreach (var item in values)
                oldValue |= item.CheckBeforeRender(this);
            m_bIsGridlineSettingsDirty = oldValue;
            return oldValue;
        }
        internal override void OnChange(object sender, object oInitiator, uint mask, string sPathEnd)
        {
            // Marks the Smith settings dirty, then passes this grid as the sender up to the round
            // base, which sets its own change flag and forwards to the owner.
            m_bIsGridlineSettingsDirty = true;
            base.OnChange(this, oInitiator, mask, sPathEnd);
        }


        private void SetCustomGridLine(System.Collections.Generic.List<GridOptionsSmithExtraLine> value)
        {
            // The previous list is cleared only when a different list replaces it, which also
            // empties that list object for any other holder; assigning the same list keeps its
            // items.
            if (m_CustomGridVals != null && m_CustomGridVals != value)
                m_CustomGridVals.Clear();
            // Null is turned into a fresh empty list, so after this setter the field is never
            // null.
            if (value == null)
                m_CustomGridVals = new System.Collections.Generic.List<GridOptionsSmithExtraLine>();
            else
                m_CustomGridVals = value;
        }  

        private void SetGridSource(GridLineSource value)
        {
            // Raises a change only when the source differs from the stored one.
            if (m_GridSource != value)
            {
                m_GridSource = value;
                OnChange(this, this, 0, "");
            }
        }
        internal System.Collections.Generic.List<GridOptionsNode> SetTips(Axes.AxisSmith axis, AxisType fastLineType, System.Drawing.RectangleF aArea)
        {
            // A new root is built for the axis on each call, so nodes from earlier calls are not
            // reused.
            GridOptionsRoot root = new GridOptionsRoot(axis, 0.0);
            if (m_CustomGridVals != null)
            {
                root.gridValSets = new GridOptionsNode[m_CustomGridVals.Count];
                GridOptionsNode len;
                foreach (var extraLine in m_CustomGridVals)
                {
                    // Each custom line becomes a node for the given axis type, placed at the
                    // axis's NormImg of the line's value. The node is added to the root's list at
                    // that type's index, its string length is computed, and the extra line is kept
                    // as its options.
                    len = new GridOptionsNode(root, fastLineType, null, axis.NormImg(extraLine.Value));
                    root.GridOptionTips[fastLineType.Index()].Add(len);
                    len.CalcStrLen();
                    len.Options = extraLine;
                }
            }
            else
            {
                // With no custom list the value-set array is empty, and the returned list gets no
                // nodes from this method.
                root.gridValSets = new GridOptionsNode[0];
            } 
            return root.GridOptionTips[fastLineType.Index()];
        }



        private void Construct_GridOptionSmith()
        {
            m_CustomGridVals = new System.Collections.Generic.List<GridOptionsSmithExtraLine>();
        }

        #region properties
        /// <summary>
        /// List of manually defined gridlines..
        /// </summary> 
        [System.ComponentModel.Description("List of manually defined gridlines..")]
        [System.ComponentModel.Category("Chart")]
        public System.Collections.Generic.List<GridOptionsSmithExtraLine> CustomGridLines
        {
            get { return m_CustomGridVals; }
            set
            {
                SetCustomGridLine(value);
                // Uses mask 1024, as LabelsVisible does, where the other setters pass 0.
                OnChange(this, this, 1024, "");
            }
        }

        /// <summary>
        /// Source of the rendered gridlines. 
        /// </summary>
        [System.ComponentModel.Description("Source of the rendered gridlines.")]
        [System.ComponentModel.DefaultValue(typeof(GridLineSource), "Both")]
        [System.ComponentModel.Category("Chart")]
        public GridLineSource Source
        {
            get { return m_GridSource; }
            set { SetGridSource(value); OnChange(this, this, 0, ""); }
        }

        /// <summary>
        /// Grid labels visible.
        /// </summary> 
        [System.ComponentModel.Description("Grid labels visible.")]
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Category("Chart")]
        public bool LabelsVisible
        {
            get { return m_bLabelsVisible; }
            set { m_bLabelsVisible = value; OnChange(this, this, 1024, null); }
        }
        #endregion

       
    }
}
