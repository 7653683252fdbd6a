#region USING DIRECTIVES

using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Runtime;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Permissions;

using Arction.Licensing;
using Arction.RenderingEngine;
using Arction.RenderingEngine9;
using Arction.RenderingEngine11;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.TypeConverters;

using A;
#endregion


namespace Arction.WinForms.Charting
{
	#region TYPE ChartNode
	/// <summary>Base class for all chart nodes. Enables auto-disposing, etc</summary>
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	[Description("Chart base node")]
	public partial class ChartNode : IChartNode, System.IDisposable, JE
    {
		/// <summary>
		/// Read from the string table when the type is first used.
		/// </summary>
		static string ClassNamePrefix = StringTable.Get(1650);

		#region CONSTRUCTOR
		/// <summary>Constructor</summary>
		public ChartNode()
			: base()
		{
			m_isDisposed = false;
			m_bIsDisposedByOwner = false;
		}
		/// <summary>Constructor</summary>
		public ChartNode(IChartNode owner)
			: this()
		{
			// An owner that does not implement JE leaves both owner and chart null.
			m_owner = owner as JE;
			m_chart = owner is JE ? ((JE)owner).IFC : null;
		}
		#endregion

		#region IDisposable_IMPLEMENTATION

		/// <summary>Dispose</summary>
		public virtual void Dispose()
		{
			GC.SuppressFinalize(this);
			Dispose(true);
		}

		/// <summary>Dispose method</summary>
		/// <param name="disposing">called by dispose=true and by destructor=false</param>
		protected virtual void Dispose(Boolean disposing)
		{
			if (disposing)
			{
				// Native resources are released only on the explicit Dispose path. This runs
				// before m_chart is cleared, so the implementation can still reach the chart.
				if (this is YB)
				{
					(this as YB).QEC();
				}
				m_bIsDisposedByOwner = true;
			}

			m_owner = null;
			m_chart = null;
			
			//Set flag
			m_isDisposed = true;
		}
		#endregion

        #region REPORT

        void JE.WEC(object object_new_Or_changed, object chartNodeElement, uint dimension_uiOrChildIndex, string tag)
		{
			WEC(object_new_Or_changed, chartNodeElement, dimension_uiOrChildIndex, tag);
		}

		/// <summary>Reports a change to the owner node</summary>
		internal virtual void ReportChange(
			object object_new_Or_changed, 
			object chartNodeElement, 
			uint dimension_uiOrChildIndex,
			string tag) 
		{
			// A disposed node propagates no changes.
			if(m_isDisposed)
			{
				if(m_chart != null)
				{
					m_chart.GJC(MessageSeverity.Warning, MessageType.DisposedObjectAction, this, StringTable.Get(733), new StackTrace().ToString(), false, null);
				}
				return;
			}

			// Changes reach the chart only by travelling up through each owner's WEC. A node
			// without an owner reports nowhere.
			if (m_owner != null)
			{// Ask its owner to propagate the message
				if (m_owner != null)
					m_owner.WEC(
						object_new_Or_changed, 
						chartNodeElement, 
						dimension_uiOrChildIndex, 
						tag);
			}
		}
        #endregion

        #region PARENT SETTING

        bool JE.YEC(JE parent)
        {
            return YEC(parent);
        }
        /// <summary>Sets the parent for chartNode.</summary>
        /// <remarks>Sets new parent node for this node</remarks>
        /// <param name="parent"> The parent can be (but not limited to):
        /// <list type="bullet">
        /// <item> XYData</item>
        /// <item> GenericPaintablePlot</item>
        /// <item> Axis</item>
        /// <item> Scales</item>
        /// <item> GridStrips</item>
        /// <item> Annotation</item>
        /// <item> ViewItem</item>
        /// </list>
        /// Thus it must implement ChartNode interface
        /// </param>
        /// <returns>True if parent was re-set, false if operation was void</returns>
        internal virtual bool SetParent(JE parent)
        {
            if (m_isDisposed && m_chart != null)
            {
                m_chart.GJC(MessageSeverity.Warning, MessageType.DisposedObjectAction, this, StringTable.Get(836), new StackTrace().ToString(), false, null);
            }

            bool bNewParent = false;
            //Get new chart and check parents
            LightningChartUltimate chart_new = m_chart;

            // Passing the node itself as parent leaves both owner and chart unchanged.
            if (parent != this)
            {
				if (parent != this.m_owner)
				{
					// A sharing conflict only produces a warning. Ownership still moves to the new
					// parent.
					CheckParentSharing(this, parent);

					bNewParent = true;

					//Set new owner
					m_owner = parent;
				}
                // The chart is refreshed from the parent even when the owner is unchanged, so a
                // chart attached to the parent later is picked up. A null parent detaches the node
                // from the chart.
                chart_new = parent == null ? null : parent.IFC;
            }

            // On a disposed node the owner has already been replaced above, but the chart is not
            // set and false is returned.
            if (m_isDisposed)
            {
                if (chart_new != null)
                {
                    chart_new.GJC(MessageSeverity.Warning, MessageType.DisposedObjectAction, this, StringTable.Get(836), new StackTrace().ToString(), false, null);
                }
                return false;
            }

            // Moving to another chart, or to none, releases native resources bound to the old
            // chart first.
            if (m_chart != null && m_chart != chart_new)
            {
                if (this is YB)
                {
                    (this as YB).QEC();
                }
            }

            //Set new chart
            m_chart = chart_new;

            // True only when the owner reference changed. A change of chart alone returns false.
            return bNewParent;
        }
        #endregion


		#region ERROR REPORT AND HELPER FUNCTIONS

		/// <summary>Reports an error to the chart</summary>
		/// <param name="level">Message severity</param>
		/// <param name="mess">Message type</param>
		/// <param name="s">Details of the message</param>
		/// <param name="stackTrace">Stack trace message. You can leave this to null to get a stack trace automatically</param>
		/// <param name="throwg">True to be thrown</param>
		/// <param name="e">Potential exception that caused the error if any in first place.</param>
		/// <param name="sender">Sender of the message. This node if null.</param>
		/// <returns>True if error is successfully reported to chart-class.
		/// False if chartNode is not connected to chart-class and error must be reported based on return value</returns>
		internal bool ReportError(
			MessageSeverity level,
			MessageType mess, 
			string s = "", 
			string stackTrace = null, 
			bool throwg  = false,
			System.Exception e = null,
			object sender = null)
		{
			if(sender == null)
				sender = this;

			// When no details are given, a default text is built from the message type and
			// severity.
			if(String.IsNullOrEmpty(s))
				s = String.Format(StringTable.Get(937), mess, level);

			if(stackTrace == null)
			{
				stackTrace = new System.Diagnostics.StackTrace().ToString();
			}

			bool bErrorWasReported = false;
			// Without a chart, throwg is ignored and the error is only written through RE.I. The
			// false return tells the caller to handle it.
			if (m_chart != null)
			{
				m_chart.GJC(level, mess, sender, s, stackTrace, throwg, e);
				bErrorWasReported = true;
			}
			else
			{// Cannot throw exception because it crashes whole app
				RE.I(string.Format(
					StringTable.Get(1022), 
					mess, 
					level,
					s,
					sender.GetType().Name,
					stackTrace));
				bErrorWasReported = false;
			}
			return bErrorWasReported;
		}


		private enum ObjectState
		{
			Valid = 0,
			Null = 1,
			Disposed = 2
		}
		private ObjectState GetObjectState(object object1)
		{
			if (object1 == null)
				return ObjectState.Null;
			// Only a ChartNode can be detected as disposed. Any other non-null object counts as
			// Valid.
			ChartNode node = object1 as ChartNode;
			if (node != null && node.IsDisposed)
				return ObjectState.Disposed;
			return ObjectState.Valid;
		}
		/// <summary>Checks if array -parameter has invalid references.</summary>
		/// <remarks>This may be a typical case when someone wants to put
		/// data into line series but the data has been first put inside a 
		/// XYData and thus as a garbage collected object. If such an case is
		/// detected then an appropriate error is set
		/// </remarks>
		/// <param name="items">Array of items</param>
		/// <returns>True if there was an invalid reference, false if items are normal
		/// and do not hold any invalid references</returns>
		protected bool CheckIfInvalidRefAndComplain(object[] items)
		{
			bool bInvalidItemFound = false;
			bool bDisposedItemFound = false;
			if(items != null)
			{
				// A null array is invalid and is reported as ArgumentInvalid. An empty array is
				// valid. The check stops at the first bad item.
				foreach (object objDiedDuringGCCollection in items)
				{
					ObjectState objectState = GetObjectState(objDiedDuringGCCollection);
					if (objectState != ObjectState.Valid)
					{
						if (objectState == ObjectState.Disposed)
						{
							bDisposedItemFound = true;
						}
						bInvalidItemFound = true;
						break;
					}
				}
			}
			else
			{
				bInvalidItemFound = true;
			}
			
			if (bInvalidItemFound)
			{
				string s = StringTable.Get(1272);
				MessageType gridMess;
				// The message type depends only on the first bad item found.
				if (bDisposedItemFound)
				{
					gridMess = MessageType.ObjectDestructed;
				}
				else
				{
					gridMess = MessageType.ArgumentInvalid;
				}
				ReportError(MessageSeverity.RecoverableError, gridMess, s);
				return true;
			}

			return false;
		}
		/// <summary>Checks if parameter -parameter has an invalid reference.</summary>
		/// <remarks>This may be a typical case when someone wants to put
		/// data into line series but the data has been first put inside a 
		/// XYData and thus as a garbage collected object. If such an case is
		/// detected then an appropriate error is set
		/// </remarks>
		/// <param name="item">object to be checked</param>
		/// <returns>True if there was an invalid reference, false if items are normal
		/// and do not hold any invalid references</returns>
		protected bool CheckIfInvalidRefAndComplain(object item)
		{
			ObjectState objectState = GetObjectState(item);
			if (objectState == ObjectState.Valid)
			{//Normal. OK
				return false;
			}
			string s = StringTable.Get(1272);
			if (objectState == ObjectState.Disposed)
			{//disposed args
				ReportError(MessageSeverity.RecoverableError, MessageType.ObjectDestructed, s);
				return true;
			}
			//null
			ReportError(MessageSeverity.RecoverableError, MessageType.ArgumentInvalid, s);
			return true;
		}
		#endregion

        #region SHARED ROUTINES

        internal static bool CheckParentSharing(JE child, JE newParent)
		{
			// A null child or null parent returns false without any warning.
			if (child != null && newParent != null)
			{
				JE currenParent = child.HFC;
				// Warns only when the child already has a different owner. A first parent, or the
				// same parent again, passes.
				if (currenParent != null && currenParent != newParent)
				{
					LightningChartUltimate chart = null;
					// The child's chart is tried first, then the new parent's.
					if (chart == null)
						chart = child.IFC;
					if (chart == null)
						chart = newParent.IFC;
					// When neither side has a chart, nothing is reported and false is returned.
					if (chart != null)
					{//can be null if only first constructor is called and no one assigns it to named variable
						// There cannot be simultaneous ownership with this class instance
						chart.GJC(
							MessageSeverity.Warning, 
							MessageType.ParentSharingError, 
							child,
							ClassNamePrefix +
							StringTable.Get(1584) + currenParent.GetType().Name + 
							StringTable.Get(1641) + newParent.GetType().Name,
							null, false, null);
						return true;

					}
				}
			}
			return false;
		}
        #endregion

        #region PROPERTIES

		LightningChartUltimate JE.IFC
        {
            get
            {
				return m_chart; 
            }
        }
		JE JE.HFC
		{
			get
			{
				return m_owner;
			}
		}
		internal static LightningChartUltimate GetChart(object owner)
		{
			// The cached chart is used first. Otherwise the owner chain is walked up to its first
			// non-ChartNode, which is returned only if it is the chart.
			if (owner is JE && (owner as JE).IFC != null)
			{
				return (owner as JE).IFC;
			}
			while (owner != null && owner is ChartNode)
			{
				owner = (owner as ChartNode).m_owner;
			}
			if (owner != null && owner is LightningChartUltimate)
			{
				return owner as LightningChartUltimate;
			}
			return null;
		}
		/// <summary>Is disposed</summary>
		internal bool IsDisposed
		{
			[DebuggerStepThrough]
			get { return m_isDisposed; }
		}

		#endregion

		/// <summary>Gets current rendering engine instance from the chart.
		/// This can be null if chart is not initialized correctly - because i.e. the required dependency dlls are missing.</summary>
		internal Arction.RenderingEngine.IRenderingEngine GetRenderingEngineInstanceIFNotNullAlsoFromChart()
		{
			// Null when the SB check on the chart fails or the chart has no rendering engine.
			return (ExtensionsClass.SB(m_chart, false) && m_chart.m_rd != null) ? m_chart.m_rd : null;
		}


		#region DATA
		/// <summary>Is disposed</summary>
		[NonSerialized]
		bool m_isDisposed = false;

		/// <summary>Is owner disposed and then chart has disposed also automatically this node</summary>
		[NonSerialized]
		protected bool m_bIsDisposedByOwner;

		/// <summary>The parent node</summary>
		[NonSerialized]
		internal JE m_owner;

		/// <summary>The based chart</summary>
		[NonSerialized]
		internal LightningChartUltimate m_chart;

		/// <summary>The chart this node belongs to (written for this build: the nodes read it by this name).</summary>
		internal LightningChartUltimate O
		{
			get { return m_chart; }
		}
		#endregion

		/// <summary>
		/// Helper method to set something inside ChartNode class but
		/// to also consider autodispose and owner-child setting.
		/// </summary>
		/// <param name="oldV">old value</param>
		/// <param name="newV">new value</param>
		/// <param name="myO">owner in matter</param>
		/// <param name="onNewSet">method to call if the new value is null</param>
		internal static void SetChildNode<T_type>(ref T_type oldV, T_type newV, global::A.JE myO, System.Action onNewSet = null)
			where T_type : class, global::A.JE
		{
			// The old child is disposed only when it is a different instance, so reassigning the
			// same node keeps it alive.
			if (oldV is IDisposable && oldV != null && oldV != newV)
			{
				(oldV as IDisposable).Dispose();
			}
			oldV = newV;
			if (oldV != null)
			{
				// The new child is parented to myO, which also gives it myO's chart.
				oldV.YEC(myO);
			}
			else
			{
				// onNewSet runs only when the new value is null.
				if (onNewSet != null)
				{
					onNewSet();
				}
			}
		}
	}
	#endregion	// END TYPE ChartNode
}
