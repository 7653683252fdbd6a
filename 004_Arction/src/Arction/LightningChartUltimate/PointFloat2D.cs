/*
 * A mutable 2D float point that sits in a tree of IChartNode objects and passes edits upward.
 * Setting X or Y stores the value and then calls ChildPropertyChanged, which forwards the change
 * to the owner when one is set. SetValues writes both fields without that call. The owner comes
 * either from the constructor or from the first SetSubNodeOwners call that succeeds, and it is not
 * serialized.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Arction.LightningChartUltimate.TypeConverters;

namespace Arction.LightningChartUltimate
{
	/// <summary>
	/// Structure representing 2D point location.
	/// </summary>
	[System.ComponentModel.Description("2D point")]
	[System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
	[ComVisible(true)]
  [Serializable()]
  public class PointFloat2D : IChartNode
  {
    internal float m_fX, m_fY;

    /// <summary>
    /// Excluded from serialization, so a deserialized point has a null owner until SetSubNodeOwners
    /// gives it one; until then its changes reach nobody.
    /// </summary>
    [NonSerialized]
    internal IChartNode m_owner = null;

    #region Constructors
    /// <summary>
    /// Constructor.
    /// </summary>
    [System.ComponentModel.Description("Constructor.")]
    public PointFloat2D(IChartNode owner, float x, float y)
    {
      this.m_owner = owner;
      this.m_fX = x;
      this.m_fY = y;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    [System.ComponentModel.Description("Constructor.")]
    public PointFloat2D(float x, float y)
    {
      this.m_owner = null;
      this.m_fX = x;
      this.m_fY = y;
    }

    #endregion

    #region Properties and methods

    /// <summary>
    /// X value
    /// </summary>
    [System.ComponentModel.Description("X value")]
    public float X
    {
      get { return this.m_fX; }
			set
			{ 
				this.m_fX = value;
				// Flags are 0 and the param is empty, so an owner learns that the point changed
				// but not which coordinate.
				ChildPropertyChanged(this, this, 0, "");
			}
    }

    /// <summary>
    /// Y value
    /// </summary>
    [System.ComponentModel.Description("Y value")]
    public float Y
    {
      get { return this.m_fY; }
			set
			{ 
				this.m_fY = value;
				ChildPropertyChanged(this, this, 0, "");
			}
    }

    /// <summary>
    /// Set all values.
    /// </summary>
    [System.ComponentModel.Description("Set all values.")]
    public void SetValues(float x, float y)
    {
      // Unlike the X and Y setters, this does not call ChildPropertyChanged, so the owner is not
      // told about changes made here.
      this.m_fX = x;
      this.m_fY = y;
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
      // With a null owner the change is dropped. Otherwise this point becomes the relayer, while
      // the original source, flags and param are passed on unchanged.
      if (this.m_owner != null)
      {
        this.m_owner.ChildPropertyChanged(this, source, flags, param);
      }
    }

    [System.ComponentModel.Description("Set subnode owners.")]
    public bool SetSubNodeOwners(IChartNode ownerNode)
    {
      bool result = false;

      // The first owner wins. A point built with owner A, or already given A, returns false for a
      // later call with B and keeps A. A point with no owner that receives B takes B and returns
      // true. Passing the point itself never changes anything.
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
