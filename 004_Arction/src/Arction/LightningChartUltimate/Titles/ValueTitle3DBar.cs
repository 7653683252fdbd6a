/*
 * Value title for 3D bar series with a world-space offset that Construct creates as (0, 0, 0).
 * Text is hidden from the property grid and only reads m_strTitleText. WorldOffset reports each
 * assignment through ChildPropertyChanged after SetWorldOffset has stored or replaced the value.
 */
using Arction.WinForms.Charting.TypeConverters;
using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting.Titles
{
    [Description("3DBar value title class.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Serializable]
    public partial class ValueTitle3DBar : SeriesTitle3DBase
    {
        [Browsable(false)]
        [Description("Title text. Not applicable with value title!")]
        public string Text
        {
            get
            {
                // There is no setter here, so callers read whatever m_strTitleText holds.
                return this.m_strTitleText;
            }
        }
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
        public ValueTitle3DBar()
        {
        }
        public ValueTitle3DBar(IChartNode owner) : base(owner)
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
            // Assigning null yields a fresh (0, 0, 0) offset, so WorldOffset does not read back as
            // null after a set.
            this.m_worldOffset = offset;
            if (this.m_worldOffset != null)
                this.m_worldOffset.SetSubNodeOwners(this);
            else
                this.CreateWorldOffset();
        }
    }
}
