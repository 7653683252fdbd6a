using System;

using System.ComponentModel;

using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.TypeConverters;
using System.ComponentModel.Design;

namespace Arction.Wpf.Charting.Maps
{
#if NET_COMMON
	/// <summary>
	///   Map header.
	/// </summary>
	[Description( "Map header." )]
	[TypeConverter( typeof( GeneralTypeConverter ) )]
	[Serializable()]
	public class MapHeader
	{
		internal string m_strDescription;
		internal string m_strName;
		internal string m_strFileName;

		/// <summary>
		///   Map description.
		/// </summary>		
		[Description( "Map description." )]
		public string Description
		{
			get
			{
				return this.m_strDescription;
			}
			set
			{
			}
		}
		/// <summary>
		///   Map name.
		/// </summary>		
		[Description( "Map name." )]
		public string Name
		{
			get
			{
				return this.m_strName;
			}
			set
			{
			}
		}
		/// <summary>
		///   Map file name.
		/// </summary>		
		[Description( "Map file name." )]
		public string FileName
		{
			get
			{
				return this.m_strFileName;
			}
			set
			{
			}
		}
		/// <summary>
		///   Constructor.
		/// </summary>
		public MapHeader()
		{
		}

		internal void ReadFromStream
			( System.IO.BinaryReader reader )
		{
			reader.ReadString();
			this.m_strDescription = reader.ReadString();
		}
	}		
	

	/// <summary>
	///   Map items container.
	/// </summary>
	[Description( "Map items container." )]
	[TypeConverter( typeof( GeneralTypeConverter ) )]
	[Serializable()]
	public class MapItems
	{
		internal MapItem[][] m_aLayers;

		
		/// <summary>
		///   Map layers (areas, lines, points).
		/// </summary>
		[Description( "Map layers (areas, lines, points)." )]
		public MapItem[][] Layers
		{
			get
			{
				return this.m_aLayers;
			}
		}

		/// <summary>
		///   Constructor.
		/// </summary>
		public MapItems()
		{
		}
	}

	/// <summary>
	/// 	City title.
	/// </summary>	
	/// <remarks>
	/// 	<para>
	/// 	When <see cref="Arction.Wpf.Charting.Maps.MapItemTitle" /> object is assigned to <see cref="Arction.Wpf.Charting.Maps.MapItem.Title" /> property, the <see cref="Arction.Wpf.Charting.Maps.MapItemTitle" />
	/// 	displays the <see cref="Arction.Wpf.Charting.Maps.MapItem.Name" /> property specified to associated <see cref="Arction.Wpf.Charting.Maps.MapItem" />.
	/// 	See <see cref="Arction.Wpf.Charting.Maps.MapItem.Title" /> for detailed description.
	/// 	</para>
	/// </remarks>
	[Description( "City title." )]
	[TypeConverter( typeof( GeneralTypeConverter ) )]
	[Serializable()]
	public class MapItemTitle : TitleBase
	{
		//###################################
		//### Properties...
		//###################################

		/// <summary>
		/// 	Title text.
		/// </summary>
		/// <value>Title text string.</value>
		/// <remarks>
		/// 	<para>
		/// 	The <see cref="Arction.Wpf.Charting.Maps.MapItemTitle.Text" /> property is ignored when the <see cref="Arction.Wpf.Charting.Maps.MapItemTitle" />
		/// 	is assigned to <see cref="Arction.Wpf.Charting.Maps.MapItem.Title" /> property.
		/// 	Instead, the <see cref="Arction.Wpf.Charting.Maps.MapItem.Name" /> property specified to <see cref="Arction.Wpf.Charting.Maps.MapItem" /> is displayed.
		/// 	</para>
		/// </remarks>
		/// <seealso cref="Arction.Wpf.Charting.Maps.MapItem.Title" />
		/// <seealso cref="Arction.Wpf.Charting.Maps.MapItem.Name" />
		[Description( "Title text." )]
		[Browsable( false )]
		public new string Text
		{
			get
			{
				return this.m_strTitleText;
			}
			set
			{
				base.Text = value;
			}
		}


		//###################################
		//### Constructors...
		//###################################

		/// <summary>
		/// 	Constructor.
		/// </summary>
		public MapItemTitle()
			: this( (IChartNode)null )
		{
		}

		/// <summary>
		/// 	Constructor.
		/// </summary>
		/// <param name="owner">Owner object.</param>
		public MapItemTitle
			( IChartNode owner )
			: this( owner, TitleKind.MapItem )
		{
		}

		internal MapItemTitle
			( IChartNode owner, TitleKind kind )
			: base( owner, kind )
		{
			this.ApplyDefaults();
		}

		private void ApplyDefaults()
		{
			this.m_shadow.m_style = TextShadowStyle.HighContrast;

			ChartTools.InitColor( ref this.m_colorDefault, DefaultColors.MapItemTitle.ToMediaColor(), ref this.m_colorUI );
		}
	}

#endif //#if NET_COMMON
}
