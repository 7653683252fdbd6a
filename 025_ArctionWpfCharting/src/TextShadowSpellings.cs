// Written from its callers (012's polar series links its title's shadow to the title under 012's name of the owner).
namespace Arction.Wpf.Charting
{
    public partial class TextShadow
    {
        /// <summary>The owner node (012's name); setting it links the shadow to the node.</summary>
        internal IChartNode A
        {
            get { return Owner; }
            set { SetOwner(value as global::A.A); }
        }
    }
}
