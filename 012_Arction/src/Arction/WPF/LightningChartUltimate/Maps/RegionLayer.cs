using System;
using System.ComponentModel;
using System.Windows;
using Arction.Wpf.Charting.Maps;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting.Maps
{
	#region RegionLayer
	
	/// <summary>
	/// Representation of region layer.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description( "RegionLayer." )]
	public class RegionLayer : MapLayer
	{
		#region Fields (2) 

		// draw styles
		internal Map.DrawStyle m_drawStyleRegion = Map.DrawStyle.Options;
		/// <summary>
		/// Both fields start as Options to match the default values registered for the dependency
		/// properties, so the first real change is detected by the equality check in the callbacks.
		/// </summary>
		internal Map.DrawStyle m_lineDrawStyle = Map.DrawStyle.Options;

		#endregion Fields 

		#region Constructors (2) 

		#region RegionLayer (1) 

		/// <summary>
		/// Create RegionLayer.
		/// </summary>
		public RegionLayer()
		{
			this.Construct();
		}
		
		#endregion RegionLayer 

		#region RegionLayer (1) 

		/// <summary>
		/// Create RegionLayer.
		/// </summary>
		/// <param name="owner">Owner</param>
		public RegionLayer( Map owner )
			: base( owner )
		{			
			// Construct runs after the base constructor has stored the owner, so any setup it does
			// can see that owner.
			this.Construct();
		}
		#endregion RegionLayer 

		#endregion Constructors 

		#region Properties (2) 

		#region RegionDrawStyleProperty (1) 

		#region ReqionDrawStyle (2) 

		/// <summary>
		/// Identifies the <see cref="RegionDrawStyle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty RegionDrawStyleProperty =
			DependencyProperty.Register( "RegionDrawStyle", typeof( Map.DrawStyle ),
			typeof( RegionLayer ), new PropertyMetadata( Map.DrawStyle.Options, new PropertyChangedCallback( RegionDrawStyleChanged ) ) );

		/// <summary>
		/// Gets or sets region draw style.
		/// Determine which property is used to draw area if any.
		/// <para/>
		/// This is a dependency property.
		/// </summary>
		[Description( "Gets or sets region draw style. Determine which property is used to draw area if any. This is a dependency property." )]
		public Map.DrawStyle RegionDrawStyle
		{
			get
			{
				return ( Map.DrawStyle ) GetValue( RegionDrawStyleProperty );
			}
			set
			{
				SetValue( RegionDrawStyleProperty, value );
			}
		}
		#endregion ReqionDrawStyle 

		#endregion RegionDrawStyleProperty 

		#region BorderDrawStyleProperty (1) 

		#region BorderDrawStyle (2) 

		/// <summary>
		/// Identifies the <see cref="BorderDrawStyle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BorderDrawStyleProperty =
			DependencyProperty.Register( "BorderDrawStyle", typeof( Map.DrawStyle ),
			typeof( RegionLayer ), new PropertyMetadata( Map.DrawStyle.Options, new PropertyChangedCallback( BorderDrawStyleChanged ) ) );

		
		/// <summary>
		/// Gets or sets Border draw style. Determine how border is drawn.
		/// <para/>
		/// This is a dependency property.
		/// </summary>
		[Description( "Gets or sets Border draw style. Determine how border is drawn. This is a dependency property." )]
		public Map.DrawStyle BorderDrawStyle
		{
			get
			{
				return ( Map.DrawStyle ) GetValue( BorderDrawStyleProperty );
			}
			set
			{
				SetValue( BorderDrawStyleProperty, value );
			}
		}
		#endregion BorderDrawStyle 

		#endregion BorderDrawStyleProperty 

		

		#endregion Properties 

		#region Methods (3) 

		// Protected Methods (1) 

		#region CreateInstanceCore (1) 

		/// <summary>
		/// Creates a new instance of <see cref="RegionLayer"/>.
		/// </summary>
		protected override System.Windows.Freezable CreateInstanceCore()
		{
			// Freezable cloning calls this and then copies property values, so the parameterless
			// constructor is used and the clone starts without the owner passed to the other
			// constructor.
			return new RegionLayer();
		}

		#endregion CreateInstanceCore 
		
		// Internal Methods (2) 

		#region RegionDrawStyleChanged (1) 

		/// <summary>
		/// Invoked when a dependency property has been changed.
		/// Marks visual properties changed.
		/// </summary>
		/// <param name="d">The Object is DependencyObject.</param>
		/// <param name="e">The DependencyPropertyChangedEventArgs of Object.</param>
		internal static void RegionDrawStyleChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			// Throws InvalidCastException if the callback is ever registered on a type other than
			// RegionLayer.
			RegionLayer layer = ( RegionLayer ) d;					
			Map.DrawStyle drawStyle = ( Map.DrawStyle ) e.NewValue;
			// The field mirrors the dependency property value; comparing against it rather than
			// e.OldValue skips the notification when the field already holds the new style.
			if ( layer.m_drawStyleRegion == drawStyle )
			{				
				return;
			}
			layer.m_drawStyleRegion = drawStyle;			
			// Only reached when the style really differs from the cached field, so the owner is
			// notified once per change and never for a value equal to the current one.
			layer.FQB( 16384u );
		}
		#endregion RegionDrawStyleChanged 

		#region BorderDrawStyleChanged (1) 
		
		/// <summary>
		/// Invoked when a dependency property has been changed.
		/// Marks visual properties changed.
		/// </summary>
		/// <param name="d">The Object is DependencyObject.</param>
		/// <param name="e">The DependencyPropertyChangedEventArgs of Object.</param>
		internal static void BorderDrawStyleChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			RegionLayer layer = ( RegionLayer ) d;					
			Map.DrawStyle drawStyle = ( Map.DrawStyle ) e.NewValue;
			// The border style is cached separately from the region style so the two change checks
			// never interfere.
			if ( layer.m_lineDrawStyle == drawStyle )
			{
				return;
			}
			layer.m_lineDrawStyle = drawStyle;			
			// Same flag value as the region style callback, so border and fill changes report the
			// same kind of change to the owner.
			layer.FQB( 16384u );
		}
		#endregion BorderDrawStyleChanged 

		#endregion Methods 
	}
	#endregion RegionLayer 
}
