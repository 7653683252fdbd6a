/*
 * A mutable 3D float size, with width, height and depth, that forms part of an IChartNode tree.
 * Each property setter stores its value and then reports a change carrying that property's name
 * through ChildPropertyChanged, which forwards it to the owner when one exists. SetValues sets all
 * three fields without reporting. The owner is set by the constructor or by the first
 * SetSubNodeOwners call made while it is null, and it is not serialized.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using Arction.LightningChartUltimate.TypeConverters;

namespace Arction.LightningChartUltimate
{
	/// <summary>
	/// Structure representing 3D size.
	/// </summary>
	[System.ComponentModel.Description("3D size")]
	[System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
	[ComVisible(true)]
  [Serializable()]
  public class SizeFloat3D : IChartNode
  {
    internal float m_fWidth, m_fHeight, m_fDepth;

    /// <summary>
    /// NonSerialized, so a deserialized size starts without an owner, and its setters report to
    /// nobody until SetSubNodeOwners gives it one.
    /// </summary>
    [NonSerialized]
    internal IChartNode m_owner = null;

    #region Constructors
    /// <summary>
    /// Constructor.
    /// </summary>
    [System.ComponentModel.Description("Constructor.")]
    public SizeFloat3D(IChartNode owner, float width, float height, float depth)
    {
      this.m_owner = owner;
      this.m_fWidth = width;
      this.m_fHeight = height;
      this.m_fDepth = depth;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    [System.ComponentModel.Description("Constructor.")]
    public SizeFloat3D(float x, float y, float depth)
    {
      // The parameters x and y fill width and height, and depth goes to depth.
      this.m_owner = null;
      this.m_fWidth = x;
      this.m_fHeight = y;
      this.m_fDepth = depth;
    }

    #endregion

    #region Properties and methods

    /// <summary>
    /// Width
    /// </summary>
    [System.ComponentModel.Description("Width")]
    public float Width
    {
      get { return this.m_fWidth; }
			set
			{ 
				this.m_fWidth = value;
				// Unlike the 2D types, each setter passes its own property name ("Width", "Height"
				// or "Depth") as param, so the owner can tell which dimension changed.
				ChildPropertyChanged(this, this, 0, "Width");
			}
    }

    /// <summary>
    /// Height
    /// </summary>
    [System.ComponentModel.Description("Height")]
    public float Height
    {
      get { return this.m_fHeight; }
			set
			{ 
				this.m_fHeight = value;
				ChildPropertyChanged(this, this, 0, "Height");
			}
    }

    /// <summary>
    /// Depth
    /// </summary>
    [System.ComponentModel.Description("Depth")]
    public float Depth
    {
      get { return this.m_fDepth; }
			set
			{ 
				this.m_fDepth = value;
				ChildPropertyChanged(this, this, 0, "Depth");
			}
    }

    /// <summary>
    /// Set all values.
    /// </summary>
    [System.ComponentModel.Description("Set all values.")]
    public void SetValues(float width, float height, float depth)
    {
      // Writes all three dimensions directly without calling ChildPropertyChanged, so no owner is
      // notified of this update.
      this.m_fWidth = width;
      this.m_fHeight = height;
      this.m_fDepth = depth;
    }
		
		#endregion		

    #region IChartNode Members

    [System.Runtime.Serialization.OnDeserialized]
    protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
    {
      this.SetSubNodeOwners(this);
    }

    [System.ComponentModel.Description("Child property has changed.")]
    public void ChildPropertyChanged(Object relayer, Object source, uint flags, string param)
    {
      // A null owner means the change is discarded. Otherwise this size relays it, and the
      // original source, flags and property name pass through unchanged.
      if (this.m_owner != null)
      {
        this.m_owner.ChildPropertyChanged(this, source, flags, param);
      }
    }

    [System.ComponentModel.Description("Set subnode owners.")]
    public bool SetSubNodeOwners(IChartNode ownerNode)
    {
      bool result = false;

      // Only the first owner sticks. A size already owned by A returns false for a call with B and
      // keeps A. An ownerless size takes the given node and returns true, unless that node is the
      // size itself.
      if (ownerNode != this)
      {
        if (this.m_owner == null)
        {
          this.m_owner = ownerNode;
          result = true;
        }
      }
      return result;
    }

    #endregion
  }
}
