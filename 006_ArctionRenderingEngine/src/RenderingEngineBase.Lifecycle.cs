/*
 * Provides the shared lifecycle and helper logic of the rendering engine: adapter blacklist
 * checks, device and message events, WPF front-buffer tracking, disposal, splitting work across
 * threads, and CPU-side triangulation of circles and elliptical rings. Engine messages go to the
 * yghjm delegate when a handler is bound. Otherwise they are queued in m_lInitEngineWarnings, and
 * ReEmitInitTimeWarnings replays them after a handler subscribes. SetWPFImage swaps the WPF image
 * while front-buffer messages are muted, then reattaches the availability handler that drives
 * FrontBufferAvailable. Many virtual members return neutral results such as null, false or -1 for
 * derived engines to override.
 */
using Arction.RenderingDefinitions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using SharpDX;

namespace Arction.RenderingEngine
{
    public abstract partial class RenderingEngineBase : IRenderingEngine, IDisposable
    {
		/// <summary>
		/// Check device against the adapter blacklist.
		/// </summary>
		protected bool IsBlackListed(int VID, int PID, out string Reason)
		{
			// Both vendor and product ID must match, and the first matching entry in the list is
			// used.
			AdapterBlacklistInfo b = m_listBlacklistedAdapters.Find(o => o.VendorID == VID && o.ProductID == PID);
			if (b.Valid)
			{
				Reason = b.RuleDescription;
				return true;
			}
			else
			{
				Reason = "";
				return false;
			}
		}

		/// <summary>
		/// Wraps IsBlackListed. On a hit it emits a Critical RenderingDeviceBlacklisted message and
		/// also stores an EngineException in m_InitException, so the failure reaches live handlers
		/// and later GetInitException callers. For example, vendor 255 and device 4096 are
		/// formatted as 0x00FF:0x1000.
		/// </summary>
		protected bool CheckGpuBlacklisted(int vendorId, int deviceId, string description)
		{
			string strReason = "";
			bool isDeviceBlacklisted = IsBlackListed(vendorId, deviceId, out strReason);
			if (isDeviceBlacklisted)
			{
				EmitEngineMessage(MessageSeverity.Critical, EngineMessageType.RenderingDeviceBlacklisted, "GPU has been disabled", string.Format("GPU has been disabled, because {0}; Hardware: 0x{1:X4}:0x{2:X4} - {3}", strReason, vendorId, deviceId, description), this, this, DateTime.Now);
				m_InitException.Add(new EngineException(EngineMessageType.RenderingDeviceBlacklisted, strReason, DateTime.Now, null));
			}

			return isDeviceBlacklisted;
		}

		/// <summary>
		/// Virtual function called when the object is deserialized.
		/// </summary>
		/// <param name="context">Streaming context.</param>
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext context)
		{
			// Deserialization skips constructors and field initializers, so the non-serialized
			// fields are rebuilt here. Without this step m_InitException, the texture container
			// and m_d3dLock would be null after loading.
			this.m_DebugInfo = "";
			this.m_bForceRecreateDeviceOnResize = true;
			this.m_viewAndProjectionMatrix = Matrix.Identity;
			this.m_ZoomMatrix = Matrix.Identity;

			this.m_InitException = new List<Exception>();
			this.m_TextureUVContainer = new DisposableContainer<TextureUVBase>();
			this.m_d3dLock = new object();
		}
        #region Message Handling     
		/// <summary>
		/// This event is used to request the client application to 
		/// draw using some knowledge.
		/// </summary>
		public virtual event EventHandler MainLoop;

		/// <summary>
		/// This event passes on device creation event
		/// </summary>
		public virtual event EventHandler DeviceCreated;

		/// <summary>
		///  This event passes on device destroyed event
		/// </summary>
		public virtual event EventHandler DeviceDestroyed;

		/// <summary>
		/// This event passes on device lost event
		/// </summary>
		public virtual event EventHandler DeviceLost;

		/// <summary>
		/// This event passes on device reset event
		/// </summary>
		public virtual event EventHandler DeviceReset;

		/// <summary>
		/// Raise MainLoop event
		/// </summary>
		protected virtual void OnMainLoop(EventArgs e)
		{
			// Raised with this engine as sender; nothing happens when no handler is attached, and
			// the same pattern is used by the device events below.
			if (MainLoop != null) MainLoop(this, e);
		}

		/// <summary>
		/// Raise DeviceCreated event
		/// </summary>
		protected virtual void OnDeviceCreated(EventArgs e)
		{
            if (DeviceCreated != null) DeviceCreated(this, e);
        }

		/// <summary>
		/// Raise DeviceDestroyed event
		/// </summary>
		protected virtual void OnDeviceDestroyed(EventArgs e)
		{
            if (DeviceDestroyed != null) DeviceDestroyed(this, e);
        }

		/// <summary>
		/// Raise DeviceLost event
		/// </summary>
		protected virtual void OnDeviceLost(EventArgs e)
		{
            if (DeviceLost != null) DeviceLost(this, e);
        }

		/// <summary>
		/// Raise DeviceReset event
		/// </summary>
		protected virtual void OnDeviceReset(EventArgs e)
		{
            if (DeviceReset != null) DeviceReset(this, e);
        }

		[Description("EngineMessage event notifies about some error that has happened in the rendering engine.")]
		public virtual event EngineMessageHandler EngineMessage
		{
			// Lock-free subscribe: combine the new handler with a snapshot and publish it through
			// CompareExchange. If another thread changed yghjm in the meantime, retry with the
			// newer list so no concurrent add or remove is lost.
			add
			{
				EngineMessageHandler current = yghjm;
				EngineMessageHandler previous;
				do
				{
					previous = current;
					EngineMessageHandler combined = (EngineMessageHandler)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref yghjm, combined, previous);
				} while (!ReferenceEquals(current, previous));
			}
			// Same retry loop for removal; removing a handler that was never added leaves the
			// invocation list unchanged.
			remove
			{
				EngineMessageHandler current = yghjm;
				EngineMessageHandler previous;
				do
				{
					previous = current;
					EngineMessageHandler removed = (EngineMessageHandler)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref yghjm, removed, previous);
				} while (!ReferenceEquals(current, previous));
			}
		}

		protected bool FrontBufferAvailable
		{
			get
			{
				return this.m_bFrontBufferAvailable;
			}
			// Only a real change sets m_bFrontBufferAvailableChanged and may raise a message, so
			// repeated writes of the same value are silent.
			set
			{
				// no changes, do nothing
				if (this.m_bFrontBufferAvailable == value)
					return;

				this.m_bFrontBufferAvailable = value;
				m_bFrontBufferAvailableChanged = true;

				// notify only if engine message is bound and buffer changes are allowed to notify
				if (this.yghjm != null && m_bNotifyBufferChanges)
				{
					// Both directions are reported as Critical with empty description and details;
					// the message type alone says whether the buffer became available.
					this.yghjm(new EngineMessageInfo(MessageSeverity.Critical,
						m_bFrontBufferAvailable ?
						EngineMessageType.FrontBufferAvailable :
						EngineMessageType.FrontBufferNotAvailable
						, "", "", this, this, DateTime.Now));
				}
			}
		}

        /// <summary>
        /// With no handler bound, the message is kept as an EngineWarning instead of being dropped.
        /// Sender and Source are not stored, and ReEmitInitTimeWarnings later supplies this engine
        /// for both.
        /// </summary>
        protected void EmitEngineMessage(MessageSeverity severity, EngineMessageType type, string Description, string Details, IRenderingEngine Sender, object Source, DateTime TimeStamp)
        {
			if (this.yghjm != null)
				this.yghjm(new EngineMessageInfo(severity, type, Description, Details, Sender, Source, TimeStamp));
			else
			{
				if (m_lInitEngineWarnings != null)
				{ 
					m_lInitEngineWarnings.Add(new EngineWarning() { MessageSeverity = severity, MessageType = type, Description = Description, Details = Details, TimeStamp = TimeStamp });
				}
			}
        }

		/// <summary>
		/// Returns false and keeps the queue when nobody listens. Otherwise it replays every queued
		/// warning in order with its original timestamp, then clears the queue so a second call
		/// sends nothing.
		/// </summary>
		public bool ReEmitInitTimeWarnings()
		{
			if (this.yghjm == null)
				return false;

			foreach (EngineWarning warning in m_lInitEngineWarnings)
			{
				this.yghjm(new EngineMessageInfo(warning.MessageSeverity, warning.MessageType, warning.Description, warning.Details, this, this, warning.TimeStamp));
			}
			m_lInitEngineWarnings.Clear();
			return true;
		}

		#endregion Message Handling

        #region ZoomRect - Custom Zoom

		public void SetZoomRect(PointFloat Point, PointFloat Scale)
		{
			// The point supplies x and y, and the scale supplies w and h.
			SetZoomRect(Point.X, Point.Y, Scale.X, Scale.Y);
		}

		public void SetZoomRect(float x, float y, float w, float h)
		{
		}

		public virtual bool ZoomRectEnabled
		{
			get
			{
				return this.m_ZoomRectEnabled;
			}
			set
			{
				this.m_ZoomRectEnabled = value;
			}
		}

		#endregion ZoomRect

		/// <summary>
		/// Frames rendered since creation of this engine.
		/// </summary>
		public uint FrameCount
		{
			get
			{
				return m_uiFrameCount;
			}
		}

		/// <summary>
		/// Splits countItems into contiguous, non-overlapping slices, at most maxThreadCount of
		/// them, and the first slices absorb the remainder one item each. Example: 10 items over 4
		/// threads gives 2 per thread with remainder 2, so the counts are 3,3,2,2 at starts
		/// 0,3,6,8.
		/// </summary>
		protected static ArrayProcessThreadInfo[] DivideArrayForThreads(int countItems, int maxThreadCount)
		{
			// Zero items give an empty array rather than empty slices.
			if (countItems == 0) return new ArrayProcessThreadInfo[0];
			int threadCount = maxThreadCount;

			// No need for more threads than items
			if (countItems < threadCount) threadCount = countItems;

			int iCountPerThread = countItems / threadCount;
			int reminder = countItems - (threadCount * iCountPerThread);
			var threadInfos = new ArrayProcessThreadInfo[threadCount];
			int iThreadIndexStart = 0;
			for (int i = 0; i < threadCount; i++)
			{
				threadInfos[i].Count = iCountPerThread;
				if (reminder > 0)
				{
					threadInfos[i].Count++;
					reminder--;
				}
				threadInfos[i].StartIndex = iThreadIndexStart;
				iThreadIndexStart += threadInfos[i].Count;
			}
			return threadInfos;
		}

		/// <summary>
		/// Aligns thread slices by "alignment" AND will cover the entire 0..countItem region
		/// </summary>
		public static ArrayProcessThreadInfo[] DivideArrayForThreads(int countItems, int maxThreadCount, int alignment)
		{
			// Drops the tail that does not fill a whole alignment block, then splits blocks
			// instead of items, so every start and count is a multiple of alignment. Example: 103
			// items, alignment 4 and 3 threads leave 100 items, which is 25 blocks; that splits
			// into 9,8,8 blocks, giving counts 36,32,32 at starts 0,36,68.
			countItems -= countItems % alignment;
			if (countItems <= 0)
			{
				return new ArrayProcessThreadInfo[0] { };
			}

			var returnValue = DivideArrayForThreads(countItems / alignment, maxThreadCount);

			int count = returnValue.Length;
			// The base split starts at 0. Starts are recomputed because scaling each count by
			// alignment shifts every later start.
			int thread_index = returnValue[0].StartIndex;

			for (int i = 0; i < count; i++)
			{
				returnValue[i].StartIndex = thread_index;
				returnValue[i].Count *= alignment;
				thread_index += returnValue[i].Count;
			}

			return returnValue;
		}               

		#region Utility

		/// <summary>
		/// Filled by EmitEngineMessage while no EngineMessage handler is bound, and drained by
		/// ReEmitInitTimeWarnings.
		/// </summary>
		private List<EngineWarning> m_lInitEngineWarnings = new List<EngineWarning>();
		// Handlers of the EngineMessage event.
		private EngineMessageHandler yghjm;
		// Set when Dispose starts, read by IsDisposing.
		private bool yghjn;
		/// <summary>
		/// Cleared by SetWPFImage during an image swap, so the FrontBufferAvailable changes made by
		/// detach and attach raise no messages.
		/// </summary>
		private bool m_bNotifyBufferChanges = true;
		protected FontsRenderingQuality m_fontsQuality = FontsRenderingQuality.High;

		/// <summary>
		/// Debug information text
		/// </summary>
		protected string m_DebugInfo = "";

		/// <summary>
		/// Force the graphics adapter to fully create/recreate the GraphicsDevice
		/// </summary>
		[NonSerialized()]
		protected bool m_bForceRecreateDeviceOnResize = true;

		/// <summary>
		/// Written by SetViewAndProjectionMatrix and reset to identity after deserialization.
		/// </summary>
		[NonSerialized()]
		protected Matrix m_viewAndProjectionMatrix = Matrix.Identity;

		/// <summary>
		/// transform matrix for the zoom action
		/// </summary>
		[NonSerialized()]
		protected Matrix m_ZoomMatrix = Matrix.Identity;

		/// <summary>
		/// all Exceptions that happened during initialization
		/// </summary>
		[NonSerialized()]
		protected List<Exception> m_InitException = new List<Exception>();

		/// <summary>
		/// Texture container to hold the texture.  
		/// </summary>
		[NonSerialized()]
		protected DisposableContainer<TextureUVBase> m_TextureUVContainer = new DisposableContainer<TextureUVBase>();

		/// <summary>
		/// Indicates that m_bFrontBufferAvailable or any other availability flag has changed
		/// </summary>
		protected internal bool m_bFrontBufferAvailableChanged = true;
		#endregion

		protected bool m_ZoomRectEnabled = true;
		private object m_texturedisposeLock = new object();
		private object m_lockListDeviceTextures = new object();

		/// <summary>
		/// Not serialized, so OnDeserialized recreates it along with the constructor.
		/// </summary>
		[NonSerialized()]
		private object m_d3dLock = new object();

		protected bool m_bVSync = true;
		protected SizeFloat m_sizeDpiFactor = new SizeFloat(1f, 1f);
		protected IntPtr m_parentHandle = IntPtr.Zero;
		protected bool m_bDPIChanged = true;

		/// <summary>
		/// Determines the headless state first, then applies a neutral 1:1 DPI factor using the
		/// current m_bDpiAware setting.
		/// </summary>
		public RenderingEngineBase()
		{
			holjg();
			SetDpiFactor(1f, 1f, m_bDpiAware);
			m_d3dLock = new object();
		}

		/// <summary>
		/// Finds out at construction whether the process runs as a service and so headless.
		/// </summary>
		private void holjg()
		{
			UpdateHeadlessState();
		}

		#region WPF front buffer

		/// <summary>
		/// Removing the handler before adding it keeps it from being subscribed twice when attach
		/// runs again for the same image.
		/// </summary>
		private void AttachFrontBufferHandler()
		{
			if (m_d3dImageWPF != null)
			{
				m_d3dImageWPF.IsFrontBufferAvailableChanged -= OnIsFrontBufferAvailableChanged;
				m_d3dImageWPF.IsFrontBufferAvailableChanged += OnIsFrontBufferAvailableChanged;
				// Copies the image's current state, because the event only reports later changes.
				FrontBufferAvailable = m_d3dImageWPF.IsFrontBufferAvailable;
				return;
			}
			// Without an image there is no front buffer.
			FrontBufferAvailable = false;
		}

		private void DetachFrontBufferHandler()
		{
			if (m_d3dImageWPF != null)
			{
				m_d3dImageWPF.IsFrontBufferAvailableChanged -= OnIsFrontBufferAvailableChanged;
			}
			FrontBufferAvailable = false;
		}

		public virtual void OnIsFrontBufferAvailableChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			// Available only when the event's new value is true and the current image still
			// reports availability; a null image counts as unavailable.
			FrontBufferAvailable = (bool)e.NewValue && m_d3dImageWPF != null && m_d3dImageWPF.IsFrontBufferAvailable;
		}

		#endregion

		/// <summary>
		/// Applies the DPI factor and headless mode from initSettings and reports false; derived
		/// engines perform the device setup.
		/// </summary>
		public virtual bool Initialize(object parentControl, EngineInitSettings initSettings)
		{
			SetDpiFactor(initSettings.sizeDPIFactor.Width, initSettings.sizeDPIFactor.Width, initSettings.DpiAware);
			HeadlessMode = initSettings.HeadlessMode;
			return false;
		}

		/// <summary>
		/// Disposes the item if it implements IDisposable and resets the caller's variable to
		/// default in every case, so the old reference cannot be reused through it.
		/// </summary>
		public static void DisposeItem<T>(ref T item)
		{
			IDisposable disposable = item as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
			item = default(T);
		}

		/// <summary>
		/// Returns the live list rather than a copy, so callers also see entries added later.
		/// </summary>
		public List<Exception> GetInitException()
		{
			return m_InitException;
		}

		public List<EngineWarning> GetInitWarnings()
		{
			return m_lInitEngineWarnings;
		}

		public virtual bool IsWPFControl()
		{
			return m_bIsWPFControl;
		}

		public bool UseAuxSurface()
		{
			return m_bUseAuxSurface;
		}

		public bool UseSaveSurface()
		{
			return m_bUseSaveSurface;
		}

		public void SetMargins(int left, int top, int right, int bottom)
		{
			m_iMarginLeft = left;
			m_iMarginTop = top;
			m_iMarginRight = right;
			m_iMarginBottom = bottom;
		}

		/// <summary>
		/// The same image returns at once. Otherwise notifications are muted, and the old image's
		/// handler is detached. Its back buffer is cleared between Lock and Unlock, and then the
		/// new image is attached before notifications resume.
		/// </summary>
		public void SetWPFImage(object image)
		{
			if (m_d3dImageWPF == image)
				return;

			m_bNotifyBufferChanges = false;
			if (m_d3dImageWPF != null)
			{
				DetachFrontBufferHandler();
				if (m_d3dImageWPF.GetBackBuffer() != null)
				{
					m_d3dImageWPF.Lock();
					m_d3dImageWPF.SetBackBuffer(System.Windows.Interop.D3DResourceType.IDirect3DSurface9, IntPtr.Zero);
					m_d3dImageWPF.Unlock();
				}
			}
			// The as-cast means null or any other type leaves no image attached.
			m_d3dImageWPF = image as D3DImageCopy;
			OnWpfImageChange();
			m_bNotifyBufferChanges = true;
		}

		protected virtual void OnWpfImageChange()
		{
			AttachFrontBufferHandler();
		}

		/// <summary>
		/// The base reports no valid device; a derived engine that creates one overrides this.
		/// </summary>
		public virtual bool IsValidDevice()
		{
			return false;
		}

		public virtual void SetForceRecreateDeviceOnResize(bool value)
		{
			m_bForceRecreateDeviceOnResize = value;
		}

		public bool ForceRecreateDeviceOnResize()
		{
			return m_bForceRecreateDeviceOnResize;
		}

		public virtual bool AntiAliasActive()
		{
			return m_AntiAliasState == AntialiasState.Enabled;
		}

		public uint AntiAliasFactor()
		{
			return m_uiAntiAliasFactor;
		}

		public FontsRenderingQuality FontsQuality()
		{
			return m_fontsQuality;
		}

		public virtual bool VSync()
		{
			return m_bVSync;
		}

		public virtual int GetSamplerState(int slot, SamplerState ss)
		{
			return -1;
		}

		public virtual RenderDeviceInfo GetRenderDeviceInfo()
		{
			return default(RenderDeviceInfo);
		}

		public virtual object GetDevice()
		{
			return null;
		}

		public virtual bool CurrentEffectLoaded()
		{
			return false;
		}

		public virtual object LoadEffect(EffectFlags flags, params int[] tableAllocCounts)
		{
			return null;
		}

		public virtual void SetViewAndProjectionMatrix(Matrix matrix)
		{
			m_viewAndProjectionMatrix = matrix;
		}

		public void Dispose()
		{
			// The flag is set before the cleanup so code running inside Dispose(true) can already
			// see that disposal has begun.
			yghjn = true;
			GC.SuppressFinalize(this);
			Dispose(true);
		}

		/// <summary>
		/// The texture container and WPF image are released only when called with Disposing true.
		/// The user32 library handle and the references are cleared in both cases.
		/// </summary>
		protected virtual void Dispose(bool Disposing)
		{
			if (Disposing)
			{
				if (m_TextureUVContainer != null)
				{
					m_TextureUVContainer.Dispose();
				}
				// Passing null detaches the front-buffer handler and clears the old image's back
				// buffer through SetWPFImage.
				SetWPFImage(null);
			}
			m_TextureUVContainer = null;
			FreeLibrary(m_pToLibraryUser32);
			m_pToLibraryUser32 = IntPtr.Zero;
			m_d3dImageWPF = null;
		}

		public virtual RectangleRD GetClipRect()
		{
			return default(RectangleRD);
		}

		protected virtual void FreeTextures()
		{
			if (m_TextureUVContainer != null)
			{
				m_TextureUVContainer.FreeItems(false);
			}
		}

		public virtual void Initialize3DAxisDrawData(int iAxisColor, int iNibColorBegin, int iNibColorEnd, int iAxisVertexCount, bool reversed, out DrawData ddAxis, out DrawData ddNibBegin, out DrawData ddNibEnd)
		{
			ddAxis = null;
			ddNibBegin = null;
			ddNibEnd = null;
		}

		public virtual DrawData MakePieSliceDrawData3D(float radius, float height, float cornerRadius, int sectorCount, int roundCount, double startAngle, double endAngle, Vector3 center, ColorRD color, out Vector3 vectorCenter, out Vector3 vectorDirectionStart, out Vector3 vectorDirectionEnd)
		{
			vectorCenter = default(Vector3);
			vectorDirectionStart = default(Vector3);
			vectorDirectionEnd = default(Vector3);
			return null;
		}

		public virtual DrawData MakePieSliceDrawData3DTorus(float radiusOuter, float radiusInner, float height, float cornerRadiusOuter, int sectorCount, int roundCount, double startAngle, double endAngle, Vector3 center, ColorRD color, out Vector3 vectorCenter, out Vector3 vectorDirectionStart, out Vector3 vectorDirectionEnd)
		{
			vectorCenter = default(Vector3);
			vectorDirectionStart = default(Vector3);
			vectorDirectionEnd = default(Vector3);
			return null;
		}

		#region Triangulation

		/// <summary>
		/// Writes one vertex at center + offset and advances the index.
		/// </summary>
		private static void AppendOffsetVertex(PointFloatColored[] vertices, ref int index, PointFloat center, float offsetX, float offsetY, int color)
		{
			vertices[index].X = center.X + offsetX;
			vertices[index].Y = center.Y + offsetY;
			vertices[index].Color = color;
			index++;
		}

		/// <summary>
		/// Emits a non-indexed triangle list shaped as a fan. Each edge point i yields the triangle
		/// center, edge i and edge i+1, and the last edge wraps to the first. Four edge points
		/// therefore give 12 vertices. Solid fill paints the edges with color1; any other fill uses
		/// color1 at the center and color2 at the edges.
		/// </summary>
		public static PointFloatColored[] TriangulateCircleList(PointFloat center, TextureUVBase texture, bool antialiasing, float width, float height, float borderWidth, float angle, Vector2[] aEdge, int color1, int color2, GradientFillPoint gradientFill)
		{
			int edgeCount = aEdge.Length;
			PointFloatColored[] vertices = new PointFloatColored[edgeCount * 3];
			int centerColor = color1;
			int edgeColor = color2;
			if (gradientFill == GradientFillPoint.Solid)
			{
				edgeColor = centerColor;
			}

			int vertexIndex = 0;
			for (int i = 0; i < edgeCount; i++)
			{
				int next = (i == edgeCount - 1) ? 0 : i + 1;

				vertices[vertexIndex].X = center.X;
				vertices[vertexIndex].Y = center.Y;
				vertices[vertexIndex].Color = centerColor;
				vertexIndex++;
				AppendOffsetVertex(vertices, ref vertexIndex, center, aEdge[i].X, aEdge[i].Y, edgeColor);
				AppendOffsetVertex(vertices, ref vertexIndex, center, aEdge[next].X, aEdge[next].Y, edgeColor);
			}
			return vertices;
		}

		/// <summary>
		/// Builds a closed elliptical ring: the outer ellipse spans width by height, and the inner
		/// ellipse is smaller by borderWidth on each side. Each segment becomes two triangles, and
		/// the inner points are returned through edgePoints.
		/// </summary>
		public static PointFloatColored[] TriangulateSector(PointFloat centerPoint, TextureUVBase texture, bool antialiasing, float width, float height, float borderWidth, float angle, out Vector2[] edgePoints, int color1)
		{
			// The segment count grows with the square root of the size. For example, width 100 and
			// height 100 give sqrt(200) truncated to 14, so there are 4 + 2*14 = 32 segments.
			int segmentCount = 4 + 2 * (int)Math.Sqrt(height + width);
			int color = color1;
			Vector2[] outerPoints = new Vector2[segmentCount];
			Vector2[] innerPoints = new Vector2[segmentCount];
			float outerRadiusX = width / 2f;
			float outerRadiusY = height / 2f;
			float innerRadiusX = (width - borderWidth * 2f) / 2f;
			float innerRadiusY = (height - borderWidth * 2f) / 2f;
			const float pi = 3.1415927f;
			float currentAngle = 0f;

			for (int i = 0; i < segmentCount; i++)
			{
				// Taylor series of sine and cosine around zero
				float x = currentAngle - pi;
				float x2 = x * x;
				float x3 = x2 * x;
				float x4 = x3 * x;
				float x5 = x4 * x;
				float x6 = x5 * x;
				float x7 = x6 * x;
				float x8 = x7 * x;
				float x9 = x8 * x;
				float x10 = x9 * x;
				float x11 = x10 * x;
				float sin = x - x3 / 6f + x5 / 120f - x7 / 5040f + x9 / 362880f - x11 / 39916800f;
				float cos = 1f - x2 * 0.5f + x4 / 24f - x6 / 720f + x8 / 40320f - x10 / 3628800f;

				innerPoints[i].X = cos * innerRadiusX;
				innerPoints[i].Y = sin * innerRadiusY;
				outerPoints[i].X = cos * outerRadiusX;
				outerPoints[i].Y = sin * outerRadiusY;
				// The next angle is computed from the index rather than accumulated, so rounding
				// error does not build up across segments.
				currentAngle = (i + 1) * 2f * pi / segmentCount;
			}
			edgePoints = innerPoints;

			// Two triangles of three vertices per segment; 32 segments give 192 vertices.
			PointFloatColored[] vertices = new PointFloatColored[segmentCount * 3 * 2];
			int vertexIndex = 0;
			for (int i = 0; i < segmentCount; i++)
			{
				int next = (i == segmentCount - 1) ? 0 : i + 1;

				// The first triangle is inner i, outer i, inner next, and the second is outer i,
				// outer next, inner next. Together they fill the quad between the ellipses, and
				// next wraps to 0 to close the ring.
				AppendOffsetVertex(vertices, ref vertexIndex, centerPoint, innerPoints[i].X, innerPoints[i].Y, color);
				AppendOffsetVertex(vertices, ref vertexIndex, centerPoint, outerPoints[i].X, outerPoints[i].Y, color);
				AppendOffsetVertex(vertices, ref vertexIndex, centerPoint, innerPoints[next].X, innerPoints[next].Y, color);

				AppendOffsetVertex(vertices, ref vertexIndex, centerPoint, outerPoints[i].X, outerPoints[i].Y, color);
				AppendOffsetVertex(vertices, ref vertexIndex, centerPoint, outerPoints[next].X, outerPoints[next].Y, color);
				AppendOffsetVertex(vertices, ref vertexIndex, centerPoint, innerPoints[next].X, innerPoints[next].Y, color);
			}
			return vertices;
		}

		#endregion

		public virtual DrawData MakeBorderRectDrawData(RectangleRD rect, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int color, LineJointMitering jointMetering)
		{
			// Five points, with the first corner repeated at the end so the polyline closes the
			// rectangle.
			PointFloat[] corners = new PointFloat[5];
			corners[0].X = rect.X;
			corners[0].Y = rect.Y;
			corners[1].X = rect.X + rect.Width;
			corners[1].Y = rect.Y;
			corners[2].X = rect.X + rect.Width;
			corners[2].Y = rect.Y + rect.Height;
			corners[3].X = rect.X;
			corners[3].Y = rect.Y + rect.Height;
			corners[4].X = rect.X;
			corners[4].Y = rect.Y;
			return MakeLineDrawData(corners, false, width, linePattern, patternScale, aa, color, jointMetering, true, false);
		}

		public virtual void DisposeTexture(int texture)
		{
			// Negative IDs are ignored, as is a call after the container has been released by
			// Dispose.
			if (0 <= texture && m_TextureUVContainer != null)
			{
				m_TextureUVContainer.DisposeItem(texture);
			}
		}

		public void AddReferenceToTexture(int textureID, int count = 1)
		{
			// Negative IDs are ignored.
			if (0 <= textureID)
			{
				m_TextureUVContainer.AddRef(textureID, count);
			}
		}

		public virtual DrawData ConvertIndexedTriangleListToNonIndexedTriangleList(DrawData drawdata)
		{
			return null;
		}

		#region Mesh

		public virtual EngineMesh CreateMesh(ref byte[] aStreamBytes, string strModelFileName, ref int[] textures, ref Material[] materials, bool clockwiseVertexWinding)
		{
			try
			{
				ObjectFileDataBase parser = new ObjectFileDataBase(1);
				// The bytes are decoded as ASCII text before parsing, and any exception from
				// parsing or UpdateMeshDrawData makes the method return null.
				EngineMesh mesh = parser.Parse(Encoding.ASCII.GetString(aStreamBytes), strModelFileName, clockwiseVertexWinding);
				UpdateMeshDrawData(mesh);
				return mesh;
			}
			catch (Exception)
			{
			}
			return null;
		}

		public virtual EngineMesh CreateMesh(Vector3[] positions, Vector3[] normals, int[] colors, int[] indices, Vector2[] textureCoordinates, IBitmapData image)
		{
			try
			{
				// The mesh is sized by the position count. After loading the arrays, the mesh is
				// re-initialized from its own ObjectFileData with clockwise winding set. Draw
				// data, and the bitmap when an image is given, are updated afterwards. Any
				// exception returns null.
				EngineMesh mesh = new EngineMesh(positions.Length, MeshType.Face, true);
				mesh.initialize(positions, normals, colors, indices, textureCoordinates, image);
				mesh.Clockwise = true;
				mesh.initialize(mesh.ObjectFileData);
				UpdateMeshDrawData(mesh);
				if (image != null)
				{
					UpdateMeshBitmap(mesh, image);
				}
				return mesh;
			}
			catch (Exception)
			{
			}
			return null;
		}

		public virtual void UpdateMeshDrawData(EngineMesh rootMesh)
		{
		}

		public static Material GetDefaultMaterial()
		{
			// A new instance is created on every call, so callers may modify the result.
			return new Material()
			{
				m_ambientColor = new ColorRD(0),
				m_diffuseColor = ColorRD.DarkGray,
				m_emissiveColor = ColorRD.Black,
				m_specularColor = ColorRD.Black,
				m_fSpecularPower = 16f
			};
		}

		public virtual bool MeshIntersects(object mesh, ref Ray ray, out float distance)
		{
			// NaN together with false marks the no-hit result.
			distance = float.NaN;
			return false;
		}

		#endregion

		public static void TextureCoordinateMaxForNonPow2(int width, int height, out float fTuMax, out float fTvMax)
		{
			fTuMax = 1f;
			fTvMax = 1f;
			// Each side is divided by the next power of two at or above it. For example, 300 by
			// 256 gives widthPow2 512, so fTuMax is 300/512, about 0.586, and fTvMax is 1. When
			// both sides are already powers of two, both values stay 1.
			int widthPow2 = (int)Math.Pow(2, (int)Math.Ceiling(Math.Log(width, 2)));
			int heightPow2 = (int)Math.Pow(2, (int)Math.Ceiling(Math.Log(height, 2)));
			if (widthPow2 != width || heightPow2 != height)
			{
				fTuMax = (float)width / widthPow2;
				fTvMax = (float)height / heightPow2;
			}
		}

		protected Vector3[] ShiftTowardsCameraRemoveZFight(Vector3 eyePos, Vector3[] sourceVectors, float amount)
		{
			int count = sourceVectors.Length;
			Vector3[] shifted = new Vector3[count];
			for (int i = 0; i < count; i++)
			{
				// Each point moves a fixed distance along the unit vector toward the eye, so
				// surfaces that share a plane with others are drawn slightly in front. The result
				// is a new array, and sourceVectors is left unchanged.
				Vector3 towardsEye = eyePos - sourceVectors[i];
				towardsEye.Normalize();
				shifted[i] = sourceVectors[i] + towardsEye * amount;
			}
			return shifted;
		}

		public DrawData MakeShapeDrawData(PointFloat centerPoint, float width, float height, PointShape3D shape, ColorRD color)
		{
			return this.MakeShapeIconDrawData(centerPoint, width, height, shape, color);
		}

		public virtual void MakeTriangleDrawData(ref DrawData ddRef, PointFloat[] pf, int color, bool clockwise)
		{
			// The packed int color is converted with ColorRD.FromArgb before the ColorRD overload
			// is called.
			MakeTriangleDrawData(ref ddRef, pf, ColorRD.FromArgb(color), clockwise);
		}
    }
}
