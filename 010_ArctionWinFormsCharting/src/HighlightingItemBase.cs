using System;
using System.ComponentModel;

using A;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting
{
    #region class HighlightedStateEventArgs : ChartEventArgs ------------------
    /// <summary>
    /// Arguments of highlighted state changed event.
    /// </summary>
    public class HighlightedStateEventArgs : ChartEventArgs
    {
        /// <summary>
        /// The item is kept only inside the arguments and is not exposed.
        /// </summary>
        private IHighlightingItem m_item;

        /// <summary>
        /// Is item highlighted.
        /// </summary>
        public bool IsHighlighted;

        /// <summary>
        /// Source of the highlighted state change.
        /// </summary>
        public HighlightStateSource SourceType;

        internal HighlightedStateEventArgs(IHighlightingItem item, HighlightStateSource sourceType, bool isHighlighted)
        {
            m_item = item;
            SourceType = sourceType;
            IsHighlighted = isHighlighted;
        }
    }
    #endregion

    #region class HighlightingItemBase : MouseItemBase ------------------------
    /// <summary>
    /// Base class for all LC objects that can be highlighted.
    /// </summary>
    [Serializable]
    [Description("Base class for all LC objects that can be highlighted.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public abstract class HighlightingItemBase : MouseItemBase, IHighlightingItem, MouseInteractions
    {
        #region High level highlighting flags. -----------------------------------------------
        /// <summary>
        /// Highlight flags are runtime state only and are never serialized.
        /// </summary>
        [NonSerialized]
        internal bool m_userSetHighlightedPrev = false;
        [NonSerialized]
        internal bool m_userSetHighlighted = false;
        [NonSerialized]
        bool m_mouseHighlight_flag = false;
        [NonSerialized]
        bool m_mouseHighlight_flag_legendBox = false;
        #endregion

        #region Constructors. ----------------------------------------------------------------
        /// <summary> Constructor.
        /// </summary>
        public HighlightingItemBase() : this(null)
        {
        }
        /// <summary> Constructor.
        /// </summary>
        /// <param name="owner">Owner.</param>
        public HighlightingItemBase(IChartNode owner): base(owner)
        {
        }
        #endregion

        /// <summary>
        /// Simple by default. NoHighlight disables mouse and legend highlighting, but not
        /// highlighting set with SetHighlight.
        /// </summary>
        internal MouseOverHighlight m_mouseHighlight = MouseOverHighlight.Simple;

        #region Mouse highlighting.

        /// <summary>
        /// Mouse highlight style.
        /// </summary>
        [Description("Mouse highlight style.")]
        [DefaultValue(MouseOverHighlight.Simple)]
        public MouseOverHighlight MouseHighlight
        {
            get { return m_mouseHighlight; }
            set
            {
                m_mouseHighlight = value;
                OnPropertyTreeChange(this, this, 0u, "");
            }
        }

        #endregion

        #region Manual highlight control.

        /// <summary>
        /// Set highlighted style for object regardless of mouse move or series highlight buttons.
        /// </summary>
        public void SetHighlight()
        {
            //if already set... do nothing
            if (m_userSetHighlighted) return;

            //flag current HL state
            bool HLStatePrev = IsHighlighted();

            //set new value
            m_userSetHighlighted = true;                        

            //check if state changed
            bool HLState = IsHighlighted();
            // The event and redraw fire only when the visible result changes. An item already
            // highlighted by the mouse raises nothing here.
            if (HLState != HLStatePrev)
            {
                //raise mouse highlight events
                InvokeHighlightedStateChangedEvent(HighlightStateSource.UserSet);

                //trigger redraw
                OnPropertyTreeChange(this, this, 32u, "");
            }
        }

        /// <summary>
        /// Disable highlighted style which was set earlier with SetHighlight method.
        /// </summary>
        public void RemoveHighlight()
        {
            //if already unset... do nothing
            if (!m_userSetHighlighted) return;

            //flag current HL state
            bool HLStatePrev = IsHighlighted();

            //set new value
            m_userSetHighlighted = false;

            //check if state changed
            bool HLState = IsHighlighted();
            // If the mouse still highlights the item, removing the manual highlight changes
            // nothing and raises no event.
            if (HLState != HLStatePrev)
            {
                //raise mouse highlight events
                InvokeHighlightedStateChangedEvent(HighlightStateSource.UserSet);

                //trigger redraw
                OnPropertyTreeChange(this, this, 32u, "");
            }
        }

        /// <summary>
        /// Return true if this item IsHighlighted, otherwise false.
        /// </summary>
        /// <returns>Returns the result as bool value.</returns>
        public virtual bool IsHighlighted()
        {
            // Hidden items are never highlighted. Otherwise either a mouse or legend hover (unless
            // NoHighlight is set) or a manual highlight is enough.
            return 
                (
                m_bVisible && 
                (
                (m_mouseHighlight != MouseOverHighlight.NoHighlight && (m_mouseHighlight_flag || m_mouseHighlight_flag_legendBox))
                ||
                m_userSetHighlighted
                )
                );
        }

        #endregion              
                
        bool IHighlightingItemInternal.InvokeHighlightedStateChangedEvent(HighlightStateSource HighlightStateSource)
        {
            return InvokeHighlightedStateChangedEvent(HighlightStateSource);
        }
        
        /// <summary>
        /// The event is raised only when the owner currently allows events. Otherwise false is
        /// returned and nothing is raised.
        /// </summary>
        protected virtual bool InvokeHighlightedStateChangedEvent(HighlightStateSource source)
        {
            if (Owner.CheckEventsRisingFlag(false))
            {
                // The arguments carry the state after the change.
                HighlightedStateEventArgs args = new HighlightedStateEventArgs(this, source, IsHighlighted());
                return Owner.RaiseMouseEvent(HighlightedStateChanged, this, args); 
            }
            return false;
        }
        
        /// <summary>
        /// Sets the mouse flag silently. No event or redraw is raised here, so the caller is
        /// responsible for both.
        /// </summary>
        void IHighlightingItemInternal.MouseHighlightFlag(bool bFlag)
        {
            m_mouseHighlight_flag = bFlag;
        }

        /// <summary>
        /// Legend hover acts only on a real flag change and follows the same compare, notify and
        /// redraw order as SetHighlight.
        /// </summary>
        void IHighlightingItemInternal.MouseHighlightFromLegendBoxFlag(bool bFlag)
        {
            if (m_mouseHighlight_flag_legendBox != bFlag)
            {
                //flag current HL state
                bool HLStatePrev = IsHighlighted();

                //set new value
                m_mouseHighlight_flag_legendBox = bFlag;

                //check if state changed
                bool HLState = IsHighlighted();
                if (HLState != HLStatePrev)
                {
                    //raise mouse highlight events
                    InvokeHighlightedStateChangedEvent(HighlightStateSource.LegendBox);

                    //trigger redraw
                    OnPropertyTreeChange(this, this, 32u, "");
                }                
            }
        }

        /// <summary>
        /// Return 'this' as string.
        /// </summary>
        /// <returns>Always returns empty string.</returns>
        public override string ToString()
        {
            return "";
        }


        #region Events. ----------------------------------------------------
        //mouse highlight state changed
        /// <summary>
        /// Item highlighted state is changed.
        /// </summary>
        [Description("Item highlighted state is changed.")]
        public event HighlightedStateEventHandler HighlightedStateChanged;
        #endregion
    }
    #endregion
}
