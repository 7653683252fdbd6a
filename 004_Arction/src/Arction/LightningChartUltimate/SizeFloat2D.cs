/*
 * A mutable 2D float size that belongs to a tree of IChartNode objects. Assigning Width or Height
 * stores the value and then reports it through ChildPropertyChanged, which reaches the owner only
 * if one is set. SetValues updates both fields silently. The owner is fixed by the constructor or
 * by the first SetSubNodeOwners call that finds none, and it is dropped on serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using Arction.LightningChartUltimate.TypeConverters;

namespace Arction.LightningChartUltimate
{
	/// <summary>
	/// Structure representing 2D size.
	/// </summary>
	[System.ComponentModel.Description("2D size")]
	[System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
	[ComVisible(true)]
  [Serializable()]
  public class SizeFloat2D : IChartNode
  {
    internal float m_fWidth, m_fHeight;

    /// <summary>
    /// Marked NonSerialized, so after deserialization the size has no owner, and its changes go
    /// nowhere until SetSubNodeOwners assigns one.
    /// </summary>
    [NonSerialized]
    internal IChartNode m_owner = null;

    #region Constructors
    /// <summary>
    /// Constructor.
    /// </summary>
    [System.ComponentModel.Description("Constructor.")]
    public SizeFloat2D(IChartNode owner, float width, float height)
    {
      this.m_owner = owner;
      this.m_fWidth = width;
      this.m_fHeight = height;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    [System.ComponentModel.Description("Constructor.")]
    public SizeFloat2D(float x, float y)
    {
      // The parameters x and y land in width and height respectively.
      this.m_owner = null;
      this.m_fWidth = x;
      this.m_fHeight = y;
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
				// Reports with flags 0 and an empty param, so the owner cannot tell from the call
				// whether width or height changed.
				ChildPropertyChanged(this, this, 0, "");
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
				ChildPropertyChanged(this, this, 0, "");
			}
    }

    /// <summary>
    /// Set all values.
    /// </summary>
    [System.ComponentModel.Description("Set all values.")]
    public void SetValues(float width, float height)
    {
      // Writes both fields directly, with no ChildPropertyChanged call, so the owner gets no
      // notice of this update.
      this.m_fWidth = width;
      this.m_fHeight = height;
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
      // Changes are dropped when there is no owner. When there is one, this size is passed as
      // relayer and the original source is kept, so the owner sees both who relayed the change and
      // where it started.
      if (this.m_owner != null)
      {
        this.m_owner.ChildPropertyChanged(this, source, flags, param);
      }
    }

    [System.ComponentModel.Description("Set subnode owners.")]
    public bool SetSubNodeOwners(IChartNode ownerNode)
    {
      bool result = false;

      // Assigns only when the candidate is not this size and no owner exists yet, returning true
      // only in that case. For example, an ownerless size given node B takes B and returns true,
      // and a later call with node C returns false and keeps B.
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
