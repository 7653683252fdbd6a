/*
 * Adds an offset in world values to a 3D bar series title. The offset is a child PointFloatXYZ
 * node held both in the WorldOffset dependency property and in m_worldOffset, which the change
 * callback keeps in step. A null offset is not kept: assigning null creates a fresh (0, 0, 0)
 * offset. SetSubNodeOwners fills in a missing field the same way and re-attaches an existing
 * offset to this title.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Windows;

using Arction.Wpf.Charting;

using Arction.Wpf.Charting.TypeConverters;

#endregion



namespace Arction.Wpf.Charting.Titles
{
	#region SeriesTitel3DBar
	/// <summary>
	/// Series3DBar title class.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Series3DBar title class.")]
	public class SeriesTitle3DBar : SeriesTitle3DBase
	{
		/// <summary>
		/// Field copy of WorldOffset, written by WorldOffset_privateSet, DefaultInit_Offset and
		/// SetSubNodeOwners.
		/// </summary>
		internal PointFloatXYZ m_worldOffset;

		#region Construction
		public SeriesTitle3DBar()
		{

		}

		public SeriesTitle3DBar(IChartNode owner) : base(owner)
		{

		}
		#endregion

        #region Static property members
        /// <summary>
        /// Set offset as world values.
        /// </summary>
        public static readonly DependencyProperty WorldOffsetProperty = DependencyProperty.Register("WorldOffset",
            typeof(PointFloatXYZ), typeof(SeriesTitle3DBar), new PropertyMetadata(null, new PropertyChangedCallback(WorldOffsetChanged)));
        #endregion

        internal static void WorldOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SeriesTitle3DBar castObject = (SeriesTitle3DBar)d;
            PointFloatXYZ newValue = (PointFloatXYZ)e.NewValue;
            // Returns early when the stored offset equals the new one. This early return is what
            // stops the SetCurrentValue call in DefaultInit_Offset from re-entering
            // WorldOffset_privateSet.
            if (castObject.m_worldOffset == newValue)
                return;

            #region Update property value
            castObject.WorldOffset_privateSet(newValue);
            #endregion

            castObject.NotifyOwnerChartChanged(0);
        }

		#region Properties
        /// <summary>
        /// Gets or sets offset as world values. This is a dependency property.
        /// </summary>
        [Description("Gets or sets offset as world values. This is a dependency property.")]
        public PointFloatXYZ WorldOffset
        {
            get
            {
                return (PointFloatXYZ)GetValue(WorldOffsetProperty);
            }
            set
            {
                SetValue(WorldOffsetProperty, value);
            }
        }
		#endregion


		#region Clone
		protected override System.Windows.Freezable CreateInstanceCore()
		{
			return new SeriesTitle3DBar();
		}
		#endregion

		#region Construct
        /// <summary>
        /// Internal construction.
        /// </summary>
        protected override void Construct()
        {
            // Runs base construction first, then sets the default offset.
            base.Construct();

            DefaultInit_Offset();
        }
        void DefaultInit_Offset()
        {
			// The field is written before SetCurrentValue, so WorldOffsetChanged finds the same
			// offset stored and returns without a chart notice.
			m_worldOffset = new PointFloatXYZ(this, 0, 0, 0);

            SetCurrentValue(WorldOffsetProperty, m_worldOffset);
        }

		void WorldOffset_privateSet(PointFloatXYZ value)
		{
			m_worldOffset = value;

            // For example, setting WorldOffset to null stores null, then DefaultInit_Offset
            // installs a new (0, 0, 0) offset in both the field and the property.
            if (m_worldOffset != null)
                m_worldOffset.SetSubNodeOwners(this);
            else
                DefaultInit_Offset();
		}
		#endregion

		#region SetSubNodeOwners
        /// <summary>
        /// Sets initial references to owner nodes.
        /// 1. Sets reference chart.
        /// 2. Sets initial viewport index of class object.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
            bool returnVal = base.SetSubNodeOwners(ownerNode);

			#region Fix Wizard Offset
            // Only the field gets the new (0, 0, 0) offset here, and the result is forced to true.
            if (m_worldOffset == null)
            {
				m_worldOffset = new PointFloatXYZ(this, 0, 0, 0);

                returnVal = true;
            }
            else
            {
                returnVal |= m_worldOffset.SetSubNodeOwners(this);
            }
			#endregion

            return returnVal;
		}
		#endregion
	}

	#endregion
}
