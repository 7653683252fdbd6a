/*
 * Holds a three-component float point as a chart node whose X, Y and Z live both in WPF dependency
 * properties and in mirrored fields. Dependency property changes flow through the change callbacks
 * into the fields and then up to the owning chart, which redraws once the outermost notification
 * unwinds. Bulk updates write the fields first so that the callbacks see no difference and stay
 * silent. A small event-argument class also carries a map item and its layer index for mouse-over
 * events.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;

using Arction.Wpf.Charting;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting {
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Serializable]
    [Description("3D point")]
    public partial class PointFloatXYZ : ChartNode {
        /// <summary>
        /// Each property defaults to 0 and routes every change through its callback, which keeps
        /// the matching m_f field in step.
        /// </summary>
        public static readonly DependencyProperty XProperty = DependencyProperty.Register(global::A.StringResources.GetString(1376), typeof(float), typeof(PointFloatXYZ), new PropertyMetadata(0.0f, new PropertyChangedCallback(PointFloatXYZ.XChanged)));
        public static readonly DependencyProperty YProperty = DependencyProperty.Register(global::A.StringResources.GetString(1379), typeof(float), typeof(PointFloatXYZ), new PropertyMetadata(0.0f, new PropertyChangedCallback(PointFloatXYZ.YChanged)));
        public static readonly DependencyProperty ZProperty = DependencyProperty.Register(global::A.StringResources.GetString(32624), typeof(float), typeof(PointFloatXYZ), new PropertyMetadata(0.0f, new PropertyChangedCallback(PointFloatXYZ.ZChanged)));

        /// <summary>
        /// These fields mirror the dependency property values and are written before syncing, so
        /// the change callbacks can detect that a value is already current.
        /// </summary>
        internal float m_fX;
        internal float m_fY;
        internal float m_fZ;
        /// <summary>
        /// SetCurrentValue in the sync call fires the callbacks, but the fields already hold the
        /// new values, so no chart notification is raised here.
        /// </summary>
        public PointFloatXYZ(IChartNode owner, float x, float y, float z) : base(owner) {
            this.m_fX = x;
            this.m_fY = y;
            this.m_fZ = z;
            this.SyncDependencyProperties();
        }

        /// <summary>
        /// No sync is needed because zero fields match the registered default of 0.
        /// </summary>
        public PointFloatXYZ() {
            this.m_fX = 0.0f;
            this.m_fY = 0.0f;
            this.m_fZ = 0.0f;
        }

        /// <summary>
        /// With x=1, y=2 and z=3, the sync raises three callbacks that each return early because
        /// the fields already match. The single ChildPropertyChanged call then reports the whole
        /// update once rather than three times.
        /// </summary>
        public void SetValues(float x, float y, float z) {
            this.m_fX = x;
            this.m_fY = y;
            this.m_fZ = z;
            this.SyncDependencyProperties();
            this.ChildPropertyChanged(this, this, 0u, "");
        }

        /// <summary>
        /// Relinks child nodes to this instance after deserialization, because ownership links are
        /// restored only by this call.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context) {
            this.SetSubNodeOwners(this);
        }

        public override string ToString() {
            return "";
        }

        /// <summary>
        /// The equality check stops a change that came from SyncDependencyProperties from notifying
        /// a second time.
        /// </summary>
        internal static void XChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            PointFloatXYZ pointFloatXYZ = (PointFloatXYZ)d;
            float value = (float)e.NewValue;
            if (pointFloatXYZ.m_fX == value) {
                return;
            }
            pointFloatXYZ.m_fX = value;
            pointFloatXYZ.NotifyChartChanged(0u);
        }

        internal static void YChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            PointFloatXYZ pointFloatXYZ = (PointFloatXYZ)d;
            float value = (float)e.NewValue;
            if (pointFloatXYZ.m_fY == value) {
                return;
            }
            pointFloatXYZ.m_fY = value;
            pointFloatXYZ.NotifyChartChanged(0u);
        }

        internal static void ZChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            PointFloatXYZ pointFloatXYZ = (PointFloatXYZ)d;
            float value = (float)e.NewValue;
            if (pointFloatXYZ.m_fZ == value) {
                return;
            }
            pointFloatXYZ.m_fZ = value;
            pointFloatXYZ.NotifyChartChanged(0u);
        }

        /// <summary>
        /// The depth counter brackets the change propagation so that nested notifications raised
        /// during ChildPropertyChanged do not each redraw. Only the call that brings the depth back
        /// to 0 invalidates the chart. With no owner chart, nothing happens.
        /// </summary>
        internal void NotifyChartChanged(uint changeFlags) {
            LightningChart lightningChartUltimate = ChartNode.GetOwnerChart(this);
            if (lightningChartUltimate != null) {
                object syncRoot;
                lock (syncRoot = lightningChartUltimate.m_propertyChangeLock) {
                    lightningChartUltimate.m_propertyChangeDepth++;
                }
                this.ChildPropertyChanged(this, this, changeFlags, "");
                object syncRoot2;
                lock (syncRoot2 = lightningChartUltimate.m_propertyChangeLock) {
                    lightningChartUltimate.m_propertyChangeDepth--;
                }
                if (lightningChartUltimate.m_propertyChangeDepth == 0) {
                    lightningChartUltimate.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// SetCurrentValue changes the values without dropping existing bindings, which plain
        /// SetValue would replace.
        /// </summary>
        internal void SyncDependencyProperties() {
            this.SetCurrentValue(PointFloatXYZ.XProperty, this.m_fX);
            this.SetCurrentValue(PointFloatXYZ.YProperty, this.m_fY);
            this.SetCurrentValue(PointFloatXYZ.ZProperty, this.m_fZ);
        }

        [DefaultValue(0.0f)]
        [Description("Gets or sets X value. This is a dependency property.")]
        public float X {
            get {
                return (float)base.GetValue(PointFloatXYZ.XProperty);
            }
            set {
                base.SetValue(PointFloatXYZ.XProperty, value);
            }
        }

        [DefaultValue(0.0f)]
        [Description("Gets or sets Y value. This is a dependency property.")]
        public float Y {
            get {
                return (float)base.GetValue(PointFloatXYZ.YProperty);
            }
            set {
                base.SetValue(PointFloatXYZ.YProperty, value);
            }
        }

        [Description("Gets or sets Z value. This is a dependency property.")]
        [DefaultValue(0.0f)]
        public float Z {
            get {
                return (float)base.GetValue(PointFloatXYZ.ZProperty);
            }
            set {
                base.SetValue(PointFloatXYZ.ZProperty, value);
            }
        }

        /// <summary>
        /// Freezable cloning uses this factory, and the default constructor gives a zeroed point
        /// whose properties are then copied in.
        /// </summary>
        protected override Freezable CreateInstanceCore() {
            return new PointFloatXYZ();
        }
    }
}

namespace Arction.Wpf.Charting.Maps {
    [Description("Mouse over on map item event arguments")]
    public class MouseOverMapItemEventArgs : EventArgs {
        private MapItem m_mapItem;
        private int m_iLayer = -1;
        public MouseOverMapItemEventArgs(MapItem mapItem, int layer) {
            this.m_mapItem = mapItem;
            this.m_iLayer = layer;
        }

        [Description("Map item.")]
        public MapItem MapItem {
            get {
                return this.m_mapItem;
            }
        }

        [Description("Layer.")]
        public int Layer {
            get {
                return this.m_iLayer;
            }
        }
    }
}

namespace Arction.Wpf.Charting {
}
