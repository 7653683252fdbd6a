using System.Drawing;
using System.ComponentModel;
namespace Arction.LightningChartUltimate {
		/// <summary>
		/// Options for single grid(X or Y).
		/// </summary>
		[Description("Grid options.")]
		internal interface IGridOptions {
				/// <summary>
				/// This function shall be called on all children when some child handler has changed its property(or the whole object).
				/// </summary>
				[Description("Child property has changed.")]
				void ChildPropertyChanged(object relayer, object source, uint flags, string param);
				/// <summary>
				/// Grid line color.
				/// </summary>
				[Description("Grid color.")]
				Color Color { get; set; }
				/// <summary>
				/// Line pattern which shall be used for rendering grid.
				/// </summary>
				[Description("Grid pattern.")]
				LinePattern Pattern { get; set; }
				/// <summary>
				/// Line pattern scaling.
				/// </summary>
				[Description("Pattern scale.")]
				int PatternScale { get; set; }
				/// <summary>
				/// Method for setting all subnodes' owner node.
				/// </summary>
				/// <returns>True if any changes applied, false otherwise.</returns>
				[Description("Set subnode owners.")]
				bool SetSubNodeOwners(IChartNode ownerNode);
				/// <summary>
				/// Grid visibility.
				/// </summary>
				[Description("Grid visible.")]
				bool Visible { get; set; }
		}
}
