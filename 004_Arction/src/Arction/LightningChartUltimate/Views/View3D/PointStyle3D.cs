using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;
using RenderInternals;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Views.View3D;

namespace Arction.LightningChartUltimate.Views.View3D
{
	/// <summary>
	/// Point style in 3D.
	/// </summary>
	[TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[Description("Point style in 3D.")]
	[Serializable]
	public class PointStyle3D : ChartNode
	{	
		#region Constructors.
		public PointStyle3D(IChartNode owner) : base(owner)
		{
			Constructor();
		}
		
		public PointStyle3D()
		{
			Constructor();
		}

		/// <summary>
		/// Size starts at 10 x 10 x 10 and rotation at 0. The setters keep both non-null.
		/// </summary>
		private void Constructor()
		{
			// Construct objects.
			CreateSizeObject();
			CreateRotationObect();
		}

		// Constructor method for size.
		private void CreateSizeObject()
		{
			m_size = new SizeFloatXYZ(this, 10, 10, 10);
		}

		// Constructor method for Rotation.
		private void CreateRotationObect()
		{
			m_rotation = new PointFloatXYZ(this, 0, 0, 0);
		}


        // Destructor.
        ~PointStyle3D()
        {
            // Release resources.
            Dispose();
        }                	
		#endregion

		#region Dispose.
		// Releases all resources.
		public void Dispose()
		{
		}
		#endregion

        #region Size test.

        // Sets Size SizeFloatXYZ and updates all childs.
        private void SetSize(SizeFloatXYZ size)
        {
            // A null size is replaced with the 10 x 10 x 10 default.
            m_size = size;
            if (m_size != null)
            {
                // Hook child events.
                m_size.SetSubNodeOwners(this);
            }
            else
            {
                CreateSizeObject();
            }
        }
	
        #endregion
       
        #region Rotation test.
        // Sets Rotation PointFloatXYZ and updates all childs.
		private void SetRotation(PointFloatXYZ rotation)
		{
            m_rotation = rotation;
			if (m_rotation != null)
			{
                // Hook child events.
				m_rotation.SetSubNodeOwners(this);
			}
			else
			{
				CreateRotationObect();
			}
		}
	
        #endregion
		#region Big events.
		// Keeps the size dimensions consistent with the shape before passing the change on.
		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// Only edits coming from the size object are adjusted. The param value names which
			// dimension changed.
			if (source == m_size)
			{
				// Cones and cylinders keep width equal to depth. One key copies depth into width,
				// another copies width into depth.
				if (m_shape == PointShape3D.Cone || m_shape == PointShape3D.Cylinder)
				{
					if (param == StringTable.Get(40528))
					{
						m_size.m_fWidth = m_size.m_fDepth;
					}
					else if (param == StringTable.Get(40504))
					{
						m_size.m_fDepth = m_size.m_fWidth;
					}
				}
				else if (m_shape == PointShape3D.Sphere)
				{
					// A sphere takes all three dimensions from the one that changed. Any other
					// param falls back to width. For example, setting height to 8 gives 8 x 8 x 8.
					float newValue = 1;
					if (param == StringTable.Get(40528))
					{
						newValue = m_size.m_fDepth;
					}
					else if (param == StringTable.Get(40515))
					{
						newValue = m_size.m_fHeight;
					}
					else
					{
						newValue = m_size.m_fWidth;
					}
					m_size.m_fWidth = newValue;
					m_size.m_fHeight = newValue;
					m_size.m_fDepth = newValue;
				}
			}
			// The change is relayed with this node as relayer, after the size has been adjusted.
			base.ChildPropertyChanged(this, source, flags, param);
		}
		#endregion

		// Set owners of the sub sub nodes.
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bHasChanged = base.SetSubNodeOwners(ownerNode);
			// Set owners of the sub nodes.

			bHasChanged |= m_size.SetSubNodeOwners(this);
			bHasChanged |= m_rotation.SetSubNodeOwners(this);

			return bHasChanged;
		}

	    	    
		// Is called when the object has been deserialized.
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
            SetSubNodeOwners(this);
        }

		#region ToString
		// Converts settings of the object to a string.
		public override string ToString()
		{
			return "";
		}
		#endregion

		#region Parameters.
		/// <summary>
		/// Shape.
		/// </summary>
		[DefaultValue(PointShape3D.Box)]
		[Description("Shape.")]
		public PointShape3D Shape
		{
			get
			{
				return m_shape;
			}
			set
			{
				// Changing the shape does not reshape the current size. The adjustment happens
				// only on a later size change.
				m_shape = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Point size.
		/// </summary>
		[Description("Point size.")]
		public SizeFloatXYZ Size
		{
			get
			{
				return m_size;
			}
			set
			{
				SetSize(value);
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Detail level effecting some shape styles.
		/// </summary>
		[DefaultValue(30)]
		[Description("Detail level effecting some shape styles.")]
		public int DetailLevel
		{
			get
			{
				return m_iDetailLevel;
			}
			set
			{
				// Values below 2 are raised to 2. For example, 1 is stored as 2.
				if (value < 2) value = 2;
				m_iDetailLevel = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Rotation.
		/// </summary>
		[Description("Rotating angles, in degrees.")]
		public PointFloatXYZ Rotation
		{
			get
			{
				return m_rotation;
			}
			set
			{
				SetRotation(value);
				ChildPropertyChanged(this, this, 0, "");
			}
		}
		#endregion

		#region Fields.
		// Definition as defualta values.
		internal PointShape3D m_shape;
		internal SizeFloatXYZ m_size;
		internal PointFloatXYZ m_rotation;
		internal int m_iDetailLevel = 30;
		#endregion              
	}
}
