/*
 * Gives a 3D series title a world-space offset on top of the shared 3D title base. Construct
 * creates the offset as (0, 0, 0), and assigning null through WorldOffset yields a new zero point.
 * SetSubNodeOwners re-attaches an existing offset to this title or creates it when it is absent.
 */
using Arction.WinForms.Charting.TypeConverters;
using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting.Titles
{
    [Description("Series3D title class.")]
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public partial class SeriesTitle3D : SeriesTitle3DBase
    {
        [Description("Offset as world values.")]
        public PointFloatXYZ WorldOffset
        {
            get
            {
                return this.m_worldOffset;
            }
            set
            {
                this.SetWorldOffset(value);
                this.ChildPropertyChanged(this, this, 0U, "");
            }
        }
        internal PointFloatXYZ m_worldOffset;
        public SeriesTitle3D()
        {
        }
        public SeriesTitle3D(IChartNode owner) : base(owner)
        {
        }
        protected override void Construct()
        {
            base.Construct();
            this.CreateWorldOffset();
        }
        private void CreateWorldOffset()
        {
            this.m_worldOffset = new PointFloatXYZ(this, 0.0f, 0.0f, 0.0f);
        }
        private void SetWorldOffset(PointFloatXYZ offset)
        {
            // A non-null value is re-parented to this title so its changes are routed through it.
            this.m_worldOffset = offset;
            if (this.m_worldOffset != null)
                this.m_worldOffset.SetSubNodeOwners(this);
            else
                this.CreateWorldOffset();
        }
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool flag = base.SetSubNodeOwners(ownerNode);

            if (this.m_worldOffset != null)
            {
                flag |= this.m_worldOffset.SetSubNodeOwners(this);
            }
            else
            {
                // Creating the absent offset counts as a change, so the result is true whatever
                // the base reported.
                this.m_worldOffset = new PointFloatXYZ(this, 0.0f, 0.0f, 0.0f);
                flag = true;
            }

            return flag;
        }
    }
}
