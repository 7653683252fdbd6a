/*
 * Holds the display settings for map regions and reports every change up the chart node tree.
 * RegionLayer keeps two draw-style choices for region areas and borders. RegionOptions owns a line
 * style, a fill and a label style, plus flags for line visibility, fill visibility and
 * antialiasing. Each property setter stores its value and then calls ChildPropertyChanged with
 * flag 16384u. RegionOptions relays that call, and changes raised by its fill, to its base with
 * itself as the relayer. SetSubNodeOwners rebuilds any missing child and re-parents all three
 * children to the options node.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.TypeConverters;
using System.Diagnostics.CodeAnalysis;

namespace Arction.WinForms.Charting.Maps
{
	/// <summary>
	/// Represents layer which collects regions.
	/// </summary>
	
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("RegionLayer.")]
	[Serializable] 
	public class RegionLayer : MapLayer
	{
		/// <summary>
		/// Both styles start as Map.DrawStyle.Options and change only through the two properties
		/// below.
		/// </summary>
		internal Map.DrawStyle			m_drawStyleRegion	= Map.DrawStyle.Options;
		internal Map.DrawStyle			m_lineDrawStyle		= Map.DrawStyle.Options;

		public							RegionLayer()
		{
			Construct();
		}
		public							RegionLayer(Map owner) : base(owner)
		{
			Construct();
		}

		[Description("Region draw style. Determine which property is used to draw area if any.")]
		public Map.DrawStyle			RegionDrawStyle				
										{
											get{return m_drawStyleRegion;}
											// Each setter assigns first and notifies second, so
											// code reacting to 16384u already reads the new value.
											set{m_drawStyleRegion = value;ChildPropertyChanged(this,this,16384u,"");}
										}

		[Description("Border draw type. Determine how border is drawn.")]
		public Map.DrawStyle			BorderDrawStyle				
										{
											get{return m_lineDrawStyle;}
											set{m_lineDrawStyle = value;ChildPropertyChanged(this,this,16384u,"");}
										}
	}


	/// <summary>
	/// Class is used to specify region layer options.
	/// </summary>
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Region Options.")]
	[Serializable]
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class RegionOptions : ChartNode, IChartNode
	{
		/// <summary>Releases what the fill cached for drawing (the map calls it when its render data goes).</summary>
		internal void QEC()
		{
			// The fill can be null here: SetFill(null) leaves it empty until SetSubNodeOwners
			// builds a new one.
			if (m_fill != null)
				m_fill.DisposeThemeCachedResult();
		}

		internal LineStyle				m_lineStyle					= null;
		internal Fill					m_fill						= null;
		internal MapItemTitle			m_itemNameTextStyle			= null;	
		internal bool					m_bAntialiasFill			= false;
		internal bool					m_bShowLine					= true;
		internal bool					m_bFillVisible				= true;

		public						RegionOptions()
		{
			Construct();
		}
		public						RegionOptions(Map owner) : base(owner)
		{
			Construct();
		}

		#region Private & protected methods

		/// <summary>
		/// A null argument does not leave the field empty: a fresh default LineStyle owned by this
		/// node replaces it.
		/// </summary>
		private void				SetLineStyle(LineStyle ls)
		{
			m_lineStyle = ls;
			if (m_lineStyle != null)
				m_lineStyle.SetSubNodeOwners(this);
			else LineStyle_construct();
		}
			
		private void				SetFill(Fill f)
		{
			// The previous fill is disposed before the new one is stored, unlike SetLineStyle,
			// which drops its old style without disposing it.
			if (m_fill != null )
				m_fill.Dispose();
			m_fill = f;
			if (m_fill != null )
				m_fill.SetSubNodeOwners(this);
		}

		/// <summary>
		/// A null label style stays null after this call, and SetSubNodeOwners later rebuilds it.
		/// </summary>
		private void				SetLabelStyle(MapItemTitle s)
		{
			if (m_itemNameTextStyle != null )
				m_itemNameTextStyle.Dispose();
			m_itemNameTextStyle = s;
			if (m_itemNameTextStyle != null )
				m_itemNameTextStyle.SetSubNodeOwners(this);
		}

		/// <summary>
		/// Of the three children, the finalizer disposes only the fill.
		/// </summary>
		~RegionOptions( )
		{
			if (m_fill != null )
				m_fill.Dispose();
		}
		
		/// <summary>
		/// Both constructors call this virtual method, so every new instance starts with a non-null
		/// line style, label style and fill.
		/// </summary>
		protected virtual 			void Construct()
		{
			LineStyle_construct();
			LabelStyle_construct();
			Fill_construct();
		}

		#region Construct methods outlines

		void LineStyle_construct()
		{
			m_lineStyle = new LineStyle(this);	
		}

		void LabelStyle_construct()
		{	
			m_itemNameTextStyle = new MapItemTitle(this);				
		}

		void Fill_construct()
		{		
			m_fill	= new Fill(this);		
		}
		#endregion

		public override string ToString()
		{
			return "";
		}

		#endregion

		//Notification handling for child nodes.
		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// This gives changes coming from the fill the same 16384u bit that the direct setters
			// send. Changes from the line or label style pass through with their own flags.
			if (relayer == m_fill)
				flags |= 16384u;
			// The relayer becomes this node, so the parent sees the change as coming from the
			// options and not from the child.
			base.ChildPropertyChanged(this, source, flags, param);
		}

		//Setting child nodes. Returns TRUE if something was changed, FALSE if nothing was changed.
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bNeedUpdate = base.SetSubNodeOwners(ownerNode);
			// Children lost to a null assignment are rebuilt here, so after this call all three
			// children are non-null.
			if (m_lineStyle == null)
				m_lineStyle = new LineStyle(this);
			if (m_itemNameTextStyle == null)
				m_itemNameTextStyle = new MapItemTitle(this);
			if (m_fill == null)
				m_fill = new Fill(this);
			// The non-short-circuit |= calls all three children even after one reports a change.
			// The result is true if any of them, or the base call, changed something.
			bNeedUpdate |= m_lineStyle.SetSubNodeOwners(this);
			bNeedUpdate |= m_itemNameTextStyle.SetSubNodeOwners(this);
			bNeedUpdate |= m_fill.SetSubNodeOwners(this);		
			return bNeedUpdate;
		}

		#region Properties

		/// <summary>
		/// Get/set line style used to draw outline.
		/// </summary>
		[Description("Line style.")]
		public LineStyle			LineStyle						
									{
										get{return m_lineStyle;}
										set{SetLineStyle(value);ChildPropertyChanged(this,this,16384u,"");}
									}

		/// <summary>
		/// Get/set property to show/hide line.
		/// </summary>
		[Description("Show line.")]
		[DefaultValue(true)]
		public bool					LineVisible					
									{
										get{return m_bShowLine;}
										set{m_bShowLine = value;ChildPropertyChanged(this,this,16384u,"");}
									}

		/// <summary>
		/// Get/set fill options.
		/// </summary>
		[Description("Fill")]
		public Fill					Fill							
									{
										get{return m_fill;}
										set{SetFill(value);ChildPropertyChanged(this,this,16384u,"");}
									}

		/// <summary>
		/// Get/set style used for labels.
		/// </summary>
		[Description("Label style.")]
		public MapItemTitle			LabelStyle							
									{
										get{return m_itemNameTextStyle;}
										set{SetLabelStyle(value);ChildPropertyChanged(this,this,16384u,"");}
									}
			
		/// <summary>
		/// Get/set property to show/hide fill.
		/// </summary>
		[Description("Fill visible.")]
		[DefaultValue(true)]
		public bool					FillVisible					
									{
										get{return m_bFillVisible;}
										set{m_bFillVisible = value;ChildPropertyChanged(this,this,16384u,"");}
									}

        /// <summary>
        /// Get/set antialias fill.
        /// </summary>
		[DefaultValue(false)]
        [Description("Antialias fill.")]
		public bool					AntialiasFill
									{
										get{return m_bAntialiasFill;}
										set{m_bAntialiasFill = value;ChildPropertyChanged(this,this,16384u,"");}
									}			
		#endregion
	}
}
