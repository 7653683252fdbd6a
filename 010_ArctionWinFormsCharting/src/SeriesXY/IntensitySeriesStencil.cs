/*
 * Holds two lists of StencilArea for an intensity series: additive areas act as a positive mask
 * and subtractive areas as a negative one. Whenever a list is assigned, each of its areas is
 * passed to YEC with this stencil, and then WEC is called with this stencil as both arguments. The
 * YEC override and OZD walk both lists the same way, additive areas first. The owner series
 * reference is kept in a field that is not serialized, and YEC sets it again from M.
 */
using System;
using System.Collections.Generic;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Views.ViewXY;
using System.ComponentModel;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Maps;
using System.Linq.Expressions;
using Arction.WinForms.Charting.Views.ViewPolar;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Extensions;
using System.Runtime.Serialization;
using System.ComponentModel.Design;
using Arction.WinForms.Charting.Views.ViewPie3D;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// IntensitySeries stencil. Use to mask drawable regions in/out.
    /// </summary>
    [Serializable]
    [Description("IntensitySeries stencil. Use to mask drawable regions in/out.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public partial class IntensitySeriesStencil : ChartNode
    {
        /// <summary>
        /// Not serialized, so after deserialization it stays null until YEC assigns it from M;
        /// Dispose always clears it.
        /// </summary>
        [NonSerialized]
        internal IntensitySeriesBase m_ownerSeries = null;

        /// <summary>
        /// Additive stencil areas. Used like positive mask.
        /// </summary>
        [Description("Additive stencil areas. Used like positive mask.")]
        public List<StencilArea> AdditiveAreas
        {
            get
            {
                return m_listAdditiveStencilData;
            }
            set
            {
                // A null list is accepted; the loop is then skipped, the getter returns null, and
                // the other members check for null before using it.
                m_listAdditiveStencilData = value;
                if (m_listAdditiveStencilData != null)
                {
                    foreach (StencilArea stencilArea in m_listAdditiveStencilData)
                    {
                        stencilArea.YEC(this);
                    }
                }
                // Called even when the new list is null or empty, so every assignment goes through
                // WEC.
                this.WEC(this, this, 0u, string.Empty);
            }
        }
        /// <summary>
        /// Starts as an empty list from Construct, not null, in both constructors.
        /// </summary>
        internal List<StencilArea> m_listAdditiveStencilData = null;

        /// <summary>
        /// Subtractive stencil areas. Used like negative mask.
        /// </summary>
        [Description("Subtractive stencil areas. Used like negative mask.")]
        public List<StencilArea> SubtractiveAreas
        {
            get
            {
                return m_listSubtractiveStencilData;
            }
            set
            {
                // Same handling as AdditiveAreas: null is stored as is, and each area in a
                // non-null list is passed to YEC with this stencil.
                m_listSubtractiveStencilData = value;
                if (m_listSubtractiveStencilData != null)
                {
                    foreach (StencilArea stencilArea in m_listSubtractiveStencilData)
                    {
                        stencilArea.YEC(this);
                    }
                }
                this.WEC(this, this, 0u, string.Empty);
            }
        }
        internal List<StencilArea> m_listSubtractiveStencilData = null;

        /// <summary>
        /// IntensitySeriesStencil constructs with default values
        /// </summary>
        public IntensitySeriesStencil()
        {
            // Both lists start empty, so a new stencil masks nothing until areas are added.
            this.Construct();
        }

        /// <summary>
        /// IntensitySeriesStencil constructs with default values
        /// </summary>
        /// <param name="owner">Owner series</param>
        public IntensitySeriesStencil(IntensitySeriesBase owner)
            : base(owner)
        {
            // Stored directly here; YEC may later replace it with M cast to IntensitySeriesBase.
            this.m_ownerSeries = owner;

            this.Construct();
        }



        protected override void Dispose(bool disposing)
        {
            // FB is called on the lists only when disposing is true, but the owner reference is
            // cleared in both cases.
            if (disposing)
            {
                if (m_listAdditiveStencilData != null)
                {
                    m_listAdditiveStencilData.FB();
                }

                if (m_listSubtractiveStencilData != null)
                {
                    m_listSubtractiveStencilData.FB();
                }
            }
            m_ownerSeries = null;
            base.Dispose(disposing);
        }

        [System.Runtime.Serialization.OnDeserializedAttribute()]
        protected void OnDeserialized(StreamingContext context)
        {
        }
        /// <summary>
        /// Calls OZD on every area in the additive list, then in the subtractive list; a null list
        /// is skipped.
        /// </summary>
        internal void OZD()
        {
            if (m_listAdditiveStencilData != null)
            {
                int num = m_listAdditiveStencilData.Count;
                for (int i = 0; i < num; i++)
                {
                    this.m_listAdditiveStencilData[i].OZD();
                }
            }

            if (m_listSubtractiveStencilData != null)
            {
                int num = m_listSubtractiveStencilData.Count;
                for (int i = 0; i < num; i++)
                {
                    this.m_listSubtractiveStencilData[i].OZD();
                }
            }
        }

        /// <summary>
        /// Passes the sender on to WEC, where the list setters pass this stencil.
        /// </summary>
        protected virtual void ItemListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            this.WEC(this, sender, 0u, string.Empty);
        }

        internal override bool YEC(A.JE parent)
        {
            bool changes = base.YEC(parent);

            // The as cast leaves the field null when M is not an IntensitySeriesBase.
            this.m_ownerSeries = this.M as IntensitySeriesBase;

            if (m_listAdditiveStencilData != null)
            {
                int num = m_listAdditiveStencilData.Count;
                for (int i = 0; i < num; i++)
                {
                    // The non-short-circuit | makes every area's YEC run even after an earlier
                    // call returned true; for example, results true then false still give true.
                    changes = changes | this.m_listAdditiveStencilData[i].YEC(this);
                }
            }

            if (m_listSubtractiveStencilData != null)
            {
                int num = m_listSubtractiveStencilData.Count;
                for (int i = 0; i < num; i++)
                {
                    changes = changes | this.m_listSubtractiveStencilData[i].YEC(this);
                }
            }

            // True if the base call or the YEC call on any area returned true.
            return changes;
        }

        public override string ToString()
        {
            // Returns an empty string rather than the type name.
            return string.Empty;
        }

        protected void Construct()
        {
            m_listAdditiveStencilData = new List<StencilArea>();
            m_listSubtractiveStencilData = new List<StencilArea>();
        }
    }

}
