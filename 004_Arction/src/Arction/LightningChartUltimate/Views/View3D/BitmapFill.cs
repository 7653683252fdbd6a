using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;

namespace Arction.LightningChartUltimate.Views.View3D {
	/// <summary>
	/// Bitmap fill style for 3D surface mesh.
	/// </summary>
	[ComVisible(true)]
	[Serializable]
	[TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
	[Description("Bitmap fill for 3D surface mesh.")]
	public class BitmapFill : IChartNode
	{

		#region Private data
		private IChartNode m_owner;
		internal System.Drawing.Image m_image = null;
		internal bool m_bMirrorHorizontal = false;
		internal bool m_bMirrorVertical = false;
		/// <summary>
		/// Not serialized, so it is null after deserialization. That is why every use checks it for
		/// null.
		/// </summary>
		[NonSerialized]
		internal A.JB m_imageResource;
		internal byte m_btImageAlpha = 255;
		internal bool m_bAntialias = true;
		#endregion

		#region Constructor

		/// <summary>
		/// Constructor for BitmapFill.
		/// </summary>
		public BitmapFill()
		{

			// Create self resources, no owner.
			StealSelfResources();
						
		}

		/// <summary>
		/// Constructor for BitmapFill.
		/// </summary>
		/// <param name="owner">Owner node.</param>
		public BitmapFill(IChartNode owner)
		{

			// Take owner from parameter.
			m_owner = owner;

			// Create self resources.
			StealSelfResources();
						
		}
		#endregion

		#region Private methods
		private void StealSelfResources()
		{
			

		}
		#endregion

		#region Public properties

		/// <summary>
		/// Image to display.
		/// </summary>
		[Description("Image object.")]
		[DefaultValue(null)]
		public System.Drawing.Image Image 
		{
			get 
			{
				return ConversionRoutines.F(m_image);
			}
			set 
			{
				m_image = ConversionRoutines.G(value);
				if(m_image != null)
				{
					// Every non-null stored image ends up in Format32bppArgb.
					if(m_image.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
						m_image = ChartTools.ConvertImageToFormat32bppArgb(m_image);
					// J is called on image and alpha changes, but not on mirror or antialias
					// changes.
					if(m_imageResource != null) m_imageResource.J();
				}
				else
				{
					if(m_imageResource != null) m_imageResource.J();
					m_image = null;
				}
				// Notifies even when the same image is assigned, unlike the alpha and mirror
				// setters.
				ChildPropertyChanged( this, this, 0, "" );
			}
		}
		/// <summary>
		/// Image alpha. 0 is transparent, 255 fully visible (opaque).
		/// </summary>
		[Description("Image alpha. 0 is transparent, 255 fully visible (opaque).")]
		[DefaultValue(typeof(byte), "255")]
		public byte ImageAlpha 
		{
			get 
			{
				return m_btImageAlpha;
			}
			set 
			{
				// Only a real change updates the resource and notifies the owner.
				if(value != m_btImageAlpha)
				{	
					m_btImageAlpha = value;
					if(m_imageResource != null) m_imageResource.J();
					ChildPropertyChanged( this, this, 0, "" );
				}
			}
		}
		/// <summary>
		/// Mirror image horizontal.
		/// </summary>
		[Description("Flip image horizontally.")]
		[DefaultValue(false)]
		public bool MirrorHorizontal 
		{
			get 
			{
				return m_bMirrorHorizontal;
			}
			set 
			{
				if(value != m_bMirrorHorizontal)
				{	
					m_bMirrorHorizontal = value;
					ChildPropertyChanged( this, this, 0, "" );
				}
			}
		}
		/// <summary>
		/// Mirror image vertical.
		/// </summary>
		[Description("Flip image vertically.")]
		[DefaultValue(false)]
		public bool MirrorVertical 
		{
			get 
			{
				return m_bMirrorVertical;
			}
			set 
			{
				if(value != m_bMirrorVertical)
				{	
					m_bMirrorVertical = value;
					ChildPropertyChanged( this, this, 0, "" );
				}
			}
		}

		[DefaultValue(true)]
		[Description("Antialias.")]
		public bool Antialias {
			get {
				return m_bAntialias;
			}
			set {
				m_bAntialias = value;
				// Notifies on every set, even if the value is unchanged.
				ChildPropertyChanged( this, this, 0, "" );
			}
		}
		#endregion

		#region Internal stuff

		/// <summary>
		/// Add event when assigned property object have changed.
		/// </summary>
		/// <param name="relayer">PropertyChanged event invoked by this object.</param>
		/// <param name="source">Event source object.</param>
		/// <param name="flags">Additional information</param>
		/// <param name="param">String containing property name.</param>
		public virtual void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
		
			// inform modifications to parent.
			flags |= ((uint)32);
			flags |= ((uint)64);
			if( m_owner != null )
				m_owner.ChildPropertyChanged(this, source, flags, param );


		}

		/// <summary>
		/// Set sub-node owners.
		/// </summary>
		/// <param name="ownerNode">Owner node of this instance.</param>
		/// <returns>True if Setting successful, false otherwise.</returns>
		public virtual bool SetSubNodeOwners(IChartNode ownerNode) 
		{
			bool bSuccess = false;
		
			// Give myself as owner if is not set earlier.
			if(((IChartNode)this != ownerNode) && (m_owner == null))
			{
				m_owner = ownerNode;
				bSuccess = true;
			}
		
			return bSuccess;
		}



	
		public override string ToString()
		{
			return "";
		}

		#endregion


	}

}
