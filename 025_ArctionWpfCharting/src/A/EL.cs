using System.Collections.Generic;
using Arction.RenderingDefinitions;

namespace A
{
	internal class EL
	{
		/// <summary>
		/// Shared counter; every constructor path takes its next value as the new instance's C, so
		/// ids run 0, 1, 2 in creation order.
		/// </summary>
		public static int A;

		public int C;

		public CL F;

		public GL J;

		public EL K;

		public List<EL> L = new List<EL>();

		public DL M;

		public bool O;

		public Arction.RenderingDefinitions.PointFloat P;

		public Arction.RenderingDefinitions.PointFloat Q;

		public Arction.RenderingDefinitions.PointFloat T;

		public Arction.RenderingDefinitions.PointFloat U;

		public Arction.RenderingDefinitions.PointFloat V;

		public Arction.RenderingDefinitions.PointFloat AB;

		public double BB;

		internal bool CB;

		public bool H = true;

		public string I = "";

		/// <summary>
		/// NaN means no anchor: UpdateEndPoints then uses (1, 0) when F is CL.C and leaves P and T
		/// as they were otherwise.
		/// </summary>
		private Arction.RenderingDefinitions.PointFloat m_anchorPoint = new Arction.RenderingDefinitions.PointFloat(float.NaN, float.NaN);

		private double m_value = double.NaN;

		/// <summary>
		/// Both flags start true so the first XB builds everything.
		/// </summary>
		private bool m_circleInvalid = true;

		private bool m_pointsInvalid = true;

		public Arction.Wpf.Charting.GridOptionsRound EB;

		internal Arction.RenderingDefinitions.PointFloat DB = new Arction.RenderingDefinitions.PointFloat(0f, 0f);

		public int FB = -1;

		static EL()
		{
		}

		/// <summary>
		/// A root (parent null) gets the anchor (1, 0); a child keeps the NaN anchor until MB is
		/// set.
		/// </summary>
		internal EL(GL grid, CL type, EL parent, double value, int index)
		{
			this.C = EL.A++;
			this.J = grid;
			this.K = parent;
			this.F = type;
			this.FB = index;
			this.m_value = value;
			if (parent == null)
			{
				this.MB = new PointFloat(1f, 0f);
			}
		}

		internal EL(GL grid, CL type, EL parent = null, double value = double.NaN) : this(grid, type, parent, value, -1)
		{
		}

		/// <summary>
		/// Copies value, parent, index, geometry and both stale flags, so the copy needs no
		/// recompute the source did not need; the copy is not added to any L.
		/// </summary>
		internal EL(EL source) : this(source.J, source.F, source.K, source.NB, source.FB)
		{
			this.Q = source.Q;
			this.P = source.P;
			this.U = source.U;
			this.T = source.T;
			this.V = source.V;
			this.BB = source.BB;
			this.MB = source.MB;
			this.I = source.I;
			this.H = source.H;
			this.M = source.M;
			this.m_pointsInvalid = source.m_pointsInvalid;
			this.m_circleInvalid = source.m_circleInvalid;
		}

		/// <summary>
		/// Any F other than CL.C throws ArgumentException; otherwise the source is copied and LB
		/// mirrors the copy.
		/// </summary>
		internal static EL KB(EL source)
		{
			if (source.F != CL.C)
			{
				throw new System.ArgumentException(DM.C(71146));
			}
			EL mirrored = new EL(source);
			mirrored.LB();
			return mirrored;
		}

		internal void LB()
		{
			this.NB *= -1.0;
			this.M.C = 360.0 - this.M.C;
			this.M.H = 360.0 - this.M.H;
			this.M.J.Y = this.M.J.Y * -1f;
			this.M.I = this.M.I * -1.0;
			this.Q.Y = this.Q.Y * -1f;
			this.U.Y = this.U.Y * -1f;
			this.m_anchorPoint.Y = this.m_anchorPoint.Y * -1f;
			this.V.Y = this.V.Y * -1f;
			this.BB = 360.0 - this.BB;
			this.M.A = this.M.C;
			this.M.F = this.M.H;
			this.P = this.Q;
			this.T = this.U;
		}

		/// <summary>
		/// A different anchor marks only the end points stale; the circle is kept.
		/// </summary>
		internal Arction.RenderingDefinitions.PointFloat MB
		{
			get
			{
				return this.m_anchorPoint;
			}
			set
			{
				if (this.m_anchorPoint != value)
				{
					this.m_anchorPoint = value;
					this.m_pointsInvalid = true;
				}
			}
		}

		/// <summary>
		/// A change marks both the circle and the end points stale; assigning NaN always counts as
		/// a change, since NaN never equals itself.
		/// </summary>
		internal double NB
		{
			get
			{
				return this.m_value;
			}
			set
			{
				if (this.m_value != value)
				{
					this.m_value = value;
					this.m_circleInvalid = true;
					this.m_pointsInvalid = true;
				}
			}
		}

		/// <summary>
		/// M is rebuilt only when J.H.VI exists; J is set after the initializer because QB reads
		/// M.I.
		/// </summary>
		private void CreateCircle()
		{
			if (this.J.H.VI != null)
			{
				this.M = new DL
				{
					I = this.PB(),
					A = 0.0,
					F = 0.0
				};
				this.M.J = this.QB();
			}
		}

		internal double PB()
		{
			if (this.F != CL.C)
			{
				return Arction.Wpf.Charting.Axes.AxisSmithBase.AOC(this.NB, 1.0);
			}
			return Arction.Wpf.Charting.Axes.AxisSmithBase.BOC(this.NB, 1.0);
		}

		/// <summary>
		/// Centre from M.I: (1, I) when F is not CL.C, and (1 - I, 0) when it is, e.g. I = 0.25
		/// gives (0.75, 0).
		/// </summary>
		internal Arction.RenderingDefinitions.PointFloat QB()
		{
			if (this.F != CL.C)
			{
				return new PointFloat(1f, (float)this.M.I);
			}
			return new PointFloat((float)(1.0 - this.M.I), 0f);
		}

		private void UpdateEndPoints()
		{
			Arction.RenderingDefinitions.PointFloat anchor = this.MB;
			if (this.F == CL.C)
			{
				using (Arction.Wpf.Charting.PointSmith pointSmith = new Arction.Wpf.Charting.PointSmith(0.0, this.NB, true, null))
				{
					this.V = Arction.Wpf.Charting.ExtensionsClass.FB(this.J.H.EOC(pointSmith));
				}
				if (anchor.IsNaN)
				{
					anchor = new PointFloat(1f, 0f);
				}
				// P takes whichever end has the larger Y, e.g. V.Y 0.6 with anchor (1, 0) gives P
				// = V and T = (1, 0).
				if (this.V.Y > anchor.Y)
				{
					this.P = this.V;
					this.T = anchor;
				}
				else
				{
					this.P = anchor;
					this.T = this.V;
				}
			}
			else if (!anchor.IsNaN)
			{
				Arction.RenderingDefinitions.PointFloat mirroredAnchor = anchor;
				this.P = anchor;
				// T is the anchor with Y negated, e.g. anchor (1, 0.4) gives T = (1, -0.4).
				mirroredAnchor.Y = mirroredAnchor.Y - 2f * anchor.Y;
				this.T = mirroredAnchor;
			}
			// Q and U keep these ends so that TB can restore P and T before each clipping pass.
			this.Q = this.P;
			this.U = this.T;
		}

		private void UpdateAngles()
		{
			this.M.A = Arction.Wpf.Charting.Extensions.Extensions.RadToDeg(this.M.J.AngleToPoint(this.Q, true));
			this.M.F = Arction.Wpf.Charting.Extensions.Extensions.RadToDeg(this.M.J.AngleToPoint(this.U, true));
			// Equal start and end angles would give a zero span, so the end moves up a full turn,
			// e.g. 90 and 90 become 90 to 450.
			if (this.M.A == this.M.F)
			{
				this.M.F = this.M.F + 360.0;
			}
			// BB takes the start angle when V lies above the anchor and the end angle otherwise; C
			// and H keep the unclipped angles for TB and LB.
			if (this.V.Y > this.MB.Y)
			{
				this.BB = this.M.A;
			}
			else
			{
				this.BB = this.M.F;
			}
			this.M.C = this.M.A;
			this.M.H = this.M.F;
		}

		internal void TB(System.Drawing.RectangleF bounds)
		{
			// For CL.C the label point is (1 - 2I, 0), e.g. I = 0.25 gives (0.5, 0); otherwise it
			// is V.
			this.AB = ((this.F == CL.C) ? new PointFloat(-2f * (float)this.M.I + 1f, 0f) : this.V);
			if (bounds.Width > 0f && bounds.Height > 0f)
			{
				Arction.RenderingDefinitions.PointFloat center = this.J.H.VI.MHE(this.M.J, false);
				Arction.RenderingDefinitions.PointFloat labelPoint = this.J.H.VI.MHE(this.AB, false);
				double radius = System.Math.Abs(this.J.BB * this.M.I);
				// Angles and points are reset from C/H and Q/U on every call, so repeated calls do
				// not stack clipping.
				this.M.A = this.M.C;
				this.M.F = this.M.H;
				this.P = this.Q;
				this.T = this.U;
				Arction.RenderingDefinitions.PointFloat startPoint = this.J.H.VI.MHE(this.P, false);
				Arction.RenderingDefinitions.PointFloat endPoint = this.J.H.VI.MHE(this.T, false);
				if (!this.J.HB)
				{
					if (this.F == CL.C)
					{
						Arction.RenderingDefinitions.PointFloat unitPoint = this.J.H.VI.MHE(new PointFloat(1f, 0f), false);
						// A centre above the X axis moves the start to the mapped (1, 0),
						// otherwise the end; the new angle is shifted by 360 when needed to keep
						// start no greater than end.
						if (this.M.J.Y > 0f)
						{
							startPoint = unitPoint;
							this.M.A = 360.0 - Arction.Wpf.Charting.Extensions.Extensions.RadToDeg(center.AngleToPoint(startPoint, true));
							if (this.M.A > this.M.F)
							{
								this.M.A = this.M.A - 360.0;
							}
						}
						else
						{
							endPoint = unitPoint;
							this.M.F = 360.0 - Arction.Wpf.Charting.Extensions.Extensions.RadToDeg(center.AngleToPoint(endPoint, true));
							if (this.M.A > this.M.F)
							{
								this.M.F = this.M.F + 360.0;
							}
						}
					}
					this.J.H.VI.LHE(ref startPoint, false);
					this.J.H.VI.LHE(ref endPoint, false);
					this.P = startPoint;
					this.T = endPoint;
				}
				bool startInside = bounds.Contains(startPoint.ToPointF());
				bool endInside = bounds.Contains(endPoint.ToPointF());
				bool labelInside = bounds.Contains(labelPoint.ToPointF());
				this.H = true;
				// Clipping runs only when J.HB is set and the start, end or label lies outside; an
				// outside label alone changes nothing.
				if (this.J.HB && (!startInside || !endInside || !labelInside))
				{
					System.Collections.Generic.List<Arction.RenderingDefinitions.PointFloat> intersections = Arction.Wpf.Charting.ExtensionsClass.KB(bounds, center, radius, this.M.A, this.M.F);
					if (!startInside || !endInside)
					{
						// No crossing clears H; one crossing replaces the end if the start is
						// inside, else the start; two crossings become both ends, the larger angle
						// as start.
						if (intersections.Count <= 0)
						{
							this.H = false;
						}
						else if (intersections.Count == 1)
						{
							if (startInside)
							{
								endPoint = intersections[0];
								this.M.F = 360.0 - Arction.Wpf.Charting.Extensions.Extensions.RadToDeg(center.AngleToPoint(endPoint, true));
							}
							else
							{
								startPoint = intersections[0];
								this.M.A = 360.0 - Arction.Wpf.Charting.Extensions.Extensions.RadToDeg(center.AngleToPoint(startPoint, true));
							}
						}
						else if (intersections.Count == 2)
						{
							double firstAngle = 360.0 - Arction.Wpf.Charting.Extensions.Extensions.RadToDeg(center.AngleToPoint(intersections[0], true));
							double secondAngle = 360.0 - Arction.Wpf.Charting.Extensions.Extensions.RadToDeg(center.AngleToPoint(intersections[1], true));
							if (firstAngle > secondAngle)
							{
								startPoint = intersections[0];
								endPoint = intersections[1];
								this.M.A = firstAngle;
								this.M.F = secondAngle;
							}
							else
							{
								endPoint = intersections[0];
								startPoint = intersections[1];
								this.M.F = firstAngle;
								this.M.A = secondAngle;
							}
						}
						this.J.H.VI.LHE(ref startPoint, false);
						this.J.H.VI.LHE(ref endPoint, false);
						this.P = startPoint;
						this.T = endPoint;
					}
				}
			}
			if (this.V.Y > this.MB.Y)
			{
				this.BB = this.M.A;
			}
			else
			{
				this.BB = this.M.F;
			}
			this.O = true;
		}

		internal EL UB(double value, int index)
		{
			EL child = new EL(this.J, Arction.Wpf.Charting.ExtensionsClass.XB(this.F), this, value, index);
			this.UB(child);
			return child;
		}

		/// <summary>
		/// Throws when the child's F equals this F; the child is re-pointed at this J and
		/// registered through J.KB, and adding it twice lists it twice in L.
		/// </summary>
		internal void UB(EL child)
		{
			if (child.F == this.F)
			{
				throw new System.ArgumentException(DM.C(71245));
			}
			child.J = this.J;
			child.K = this;
			this.J.KB(child);
			this.L.Add(child);
		}

		/// <summary>
		/// KB needs the source's F to be CL.C, and UB then needs this node's F to differ from it.
		/// </summary>
		internal EL VB(EL source)
		{
			EL mirrored = EL.KB(source);
			this.UB(mirrored);
			return mirrored;
		}

		/// <summary>
		/// NB fills the PointSmith's second argument when F is not CL.C and its first when it is,
		/// and value fills the other.
		/// </summary>
		internal Arction.Wpf.Charting.PointFloat WB(double value)
		{
			Arction.Wpf.Charting.PointFloat pointFloat;
			if (this.F != CL.C)
			{
				using (Arction.Wpf.Charting.PointSmith pointSmith = new Arction.Wpf.Charting.PointSmith(value, this.NB, true, null))
				{
					pointFloat = this.J.H.ValueToCoord(pointSmith, false);
				}
			}
			else
			{
				using (Arction.Wpf.Charting.PointSmith pointSmith = new Arction.Wpf.Charting.PointSmith(this.NB, value, true, null))
				{
					pointFloat = this.J.H.ValueToCoord(pointSmith, false);
				}
			}
			return pointFloat;
		}

		/// <summary>
		/// The circle comes first because a new circle makes the end points stale; end points come
		/// before angles, which are measured to Q and U.
		/// </summary>
		internal void XB()
		{
			if (this.m_circleInvalid)
			{
				this.CreateCircle();
				this.m_circleInvalid = false;
				this.m_pointsInvalid = true;
			}
			if (this.m_pointsInvalid)
			{
				this.UpdateEndPoints();
				this.UpdateAngles();
				this.m_pointsInvalid = false;
			}
		}
	}
}
