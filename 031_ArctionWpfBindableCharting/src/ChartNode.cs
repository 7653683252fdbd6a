using System;
using System.Reflection;
using System.Windows;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a node of the chart's object
    /// tree. A node knows its owner; a change of a node is passed up the owners to the chart, which draws again.
    /// </summary>
    public interface IChartNode
    {
        /// <summary>
        /// A node below this one (sender) has changed; o is the changed object, flags say what changed.
        /// </summary>
        void Decomposition(object sender, object o, uint flags, string text);
    }

    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the base of the chart's
    /// bindable objects (a Freezable, so that they can be declared and bound in XAML).
    /// </summary>
    [Serializable]
    public abstract class ChartNode : Freezable, IChartNode, global::A.A, IDisposable
    {
        [NonSerialized]
        internal IChartNode m_owner;

        protected ChartNode()
        {
        }

        protected ChartNode(IChartNode owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// The chart at the root of the node's owners; null while the node is in no chart.
        /// </summary>
        internal LightningChartUltimate RootNode
        {
            get
            {
                IChartNode node = m_owner;
                while (node != null)
                {
                    if (node is LightningChartUltimate chart)
                        return chart;
                    ChartNode chartNode = node as ChartNode;
                    if (chartNode == null)
                        return null;
                    node = chartNode.m_owner;
                }
                return null;
            }
        }

        /// <summary>
        /// The chart that shows this node.
        /// </summary>
        internal LightningChartUltimate Chart
        {
            get { return RootNode; }
        }

        /// <summary>
        /// Passes the change on to the owner, with this node as its sender.
        /// </summary>
        public virtual void Decomposition(object sender, object o, uint flags, string text)
        {
            if (m_owner != null)
                m_owner.Decomposition(this, o, flags, text);
        }

        /// <summary>
        /// A node below this one has changed (the other naming of Decomposition).
        /// </summary>
        internal virtual void WDC(object sender, object o, uint flags, string text)
        {
            Decomposition(sender, o, flags, text);
        }

        void global::A.A.WDC(object sender, object o, uint flags, string text)
        {
            WDC(sender, o, flags, text);
        }

        /// <summary>
        /// Makes owner the node's owner; returns whether that changed anything.
        /// </summary>
        internal virtual bool XDC(global::A.A owner)
        {
            IChartNode newOwner = owner as IChartNode;
            bool changed = m_owner != newOwner;
            m_owner = newOwner;
            return changed;
        }

        /// <summary>
        /// Drops what the node keeps for drawing and asks for a frame (fortexMapDataOnly: only the texture map
        /// data).
        /// </summary>
        internal virtual void KEC(bool fortexMapDataOnly = false)
        {
            InvalidateParent(0, null);
        }

        /// <summary>
        /// Where the node takes what it shows (its owner) and what it is drawn on (its chart), set by
        /// InitChartScene; null until then.
        /// </summary>
        [NonSerialized]
        internal object Source;
        [NonSerialized]
        internal object Target;

        /// <summary>
        /// Places the node in the scene of its chart, under owner.
        /// </summary>
        internal void InitChartScene(IChartNode owner)
        {
            m_owner = owner;
            Source = owner;
            Target = RootNode;
        }

        /// <summary>
        /// The node's owner.
        /// </summary>
        internal IChartNode owner
        {
            get { return m_owner; }
        }

        /// <summary>
        /// Tells the owner that this node has changed.
        /// </summary>
        internal void InvalidateParent(uint flags, string text)
        {
            if (m_owner != null)
                m_owner.Decomposition(this, this, flags, text);
        }

        /// <summary>
        /// A property of this node has changed (flags say what): the owner is told, then after runs.
        /// </summary>
        internal void CEC()
        {
            CEC(0, null);
        }

        internal void CEC(uint flags, Action after)
        {
            InvalidateParent(flags, null);
            if (after != null)
                after();
        }

        /// <summary>
        /// A property of this node has changed: the owner is told, when there is one.
        /// </summary>
        internal void UpdateCurrentStateSafeChange(uint flags)
        {
            InvalidateParent(flags, null);
        }

        /// <summary>
        /// After deserialization: node's children get their owner back.
        /// </summary>
        internal void _SetChangedOnDeserialized(ChartNode node)
        {
            HookAfterDeserialization(node);
        }

        /// <summary>
        /// Deserialization restores the fields but not the owners: makes node the owner of every node its fields
        /// hold, down the tree.
        /// </summary>
        internal static void HookAfterDeserialization(ChartNode node)
        {
            for (Type type = node.GetType(); type != null && type != typeof(ChartNode); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.GetValue(node) is ChartNode child && child != node)
                    {
                        child.m_owner = node;
                        HookAfterDeserialization(child);
                    }
                }
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType(), true);
        }

        protected override void CloneCore(Freezable sourceFreezable)
        {
            base.CloneCore(sourceFreezable);
            ClonePrivates(sourceFreezable);
        }

        /// <summary>
        /// Copies what the dependency properties don't hold; the clone keeps the source's owner.
        /// </summary>
        protected virtual void ClonePrivates(Freezable sourceFreezable)
        {
            m_owner = ((ChartNode)sourceFreezable).m_owner;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A node holds no engine resources: it only leaves the tree, so its owner hears from it no more.
            m_owner = null;
        }
    }
}

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): an object that can be asked to
    /// draw again (the chart); the tree calls no member of it.
    /// </summary>
    public interface IInvalidate
    {
    }
}
