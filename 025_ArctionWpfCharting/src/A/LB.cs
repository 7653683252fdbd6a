// Written from its callers (the 3D frame box renderer): a renderer of one chart element's settings, which keeps the
// settings it draws (IRC), the node it draws for (F) and whether its draw data must be rebuilt (JRC).
using Arction.Wpf.Charting;

namespace A
{
    internal abstract class LB : ChartNode
    {
        private object m_settings;

        protected LB(IChartNode owner, object settings)
            : base(owner)
        {
            m_settings = settings;
            JRC = true;
        }

        /// <summary>The node the renderer draws for.</summary>
        internal object F
        {
            get { return owner; }
        }

        /// <summary>The settings drawn; setting new ones makes the draw data stale.</summary>
        internal object IRC
        {
            get { return m_settings; }
            set
            {
                m_settings = value;
                JRC = true;
            }
        }

        /// <summary>Set while the draw data must be rebuilt.</summary>
        internal bool JRC { get; private set; }

        /// <summary>Marks the draw data stale.</summary>
        internal void KRC()
        {
            JRC = true;
        }

        /// <summary>The draw data is up to date.</summary>
        internal void LRC()
        {
            // The draw data was made again: it is no longer stale.
            JRC = false;
        }

        /// <summary>Draws the element with the engine.</summary>
        internal abstract void FFC(Arction.RenderingEngine.IRenderingEngine engine);
    }
}
