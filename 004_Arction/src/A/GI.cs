/*
 * Keeps two off-screen render targets that act as side-by-side pages along the series' X axis, so
 * drawing can go on while the axis scrolls. TGD moves the active page forward when a new X value
 * falls outside it. WGD and VGD fit the pages to a requested visible range. UGD rebuilds both
 * targets when the pixel size changes. SRC draws them at the axis positions matching their X
 * starts. All these methods share the page index YNB, the page width ZNB and the per-page arrays,
 * and they raise AOB whenever a page needs redrawing.
 */
using Arction.LightningChartUltimate;
using SharpDX.Direct3D9;
using System;
using System.ComponentModel;
using System.Drawing;

namespace A
{
	internal class GI : IChartNode
	{
		[NonSerialized]
		internal Arction.LightningChartUltimate.Views.ViewXY.ViewXY FB;

		[NonSerialized]
		internal Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY BJ;

		[NonSerialized]
		internal Arction.LightningChartUltimate.Axes.AxisX CB;

		[NonSerialized]
		internal NB[] LNB;

		[NonSerialized]
		internal Surface[] MNB;

		[NonSerialized]
		internal Surface INB;

		internal bool RNB;

		internal bool SNB;

		internal bool TNB;

		internal int YNB;

		internal double ZNB;

		internal bool AOB;

		internal bool GOB;

		internal Color NNB = Color.Transparent;

		/// <summary>
		/// Pixel size of the current targets; -1 makes the first UGD call count as a size change.
		/// </summary>
		[NonSerialized]
		internal int ONB = -1;

		[NonSerialized]
		internal int PNB = -1;

		internal float QNB = 1f;

		[NonSerialized]
		internal double[] UNB = new double[] { double.MinValue, double.MinValue };

		[NonSerialized]
		internal double[] VNB = new double[] { double.MinValue, double.MinValue };

		[NonSerialized]
		internal int[] WNB = new int[2];

		[NonSerialized]
		internal double[] XNB = new double[] { double.MinValue, double.MinValue };

		internal double BOB = double.MaxValue;

		internal double COB = double.MinValue;

		internal double DOB = double.MinValue;

		internal double EOB = double.MinValue;

		internal int FOB = -1;

		[Description("Anti-aliasing. Works also if the GPU doesn't support anti-aliasing in hardware.")]
		[DefaultValue(false)]
		public bool XGD
		{
			get
			{
				return GOB;
			}
			set
			{
				GOB = value;
			}
		}

		public GI()
		{
			InitializeBuffers();
		}

		public GI(Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY series, Arction.LightningChartUltimate.Views.ViewXY.ViewXY view)
		{
			InitializeBuffers();
			BJ = series;
			if (BJ.CB != null)
			{
				CB = BJ.CB;
			}
			FB = view;
		}

		private void InitializeBuffers()
		{
			// Both arrays always hold exactly two slots, one per page.
			LNB = new NB[2];
			MNB = new Surface[2];
			UNB[0] = double.MinValue;
			UNB[1] = double.MinValue;
			VNB[0] = double.MinValue;
			VNB[1] = double.MinValue;
		}

		~GI()
		{
			if (MNB != null)
			{
				if (MNB[0] != null)
				{
					MNB[0].Dispose();
				}
				if (MNB[1] != null)
				{
					MNB[1].Dispose();
				}
				MNB[0] = null;
				MNB[1] = null;
			}
			if (LNB != null)
			{
				if (LNB[0] != null)
				{
					LNB[0].Dispose();
				}
				if (LNB[1] != null)
				{
					LNB[1].Dispose();
				}
				LNB[0] = null;
				LNB[1] = null;
			}
		}

		internal void TGD(double x, int pointIndex)
		{
			if (BJ != null && BJ.CB != null && CB == null)
			{
				CB = BJ.CB;
			}
			AOB = false;
			if (CB == null)
			{
				return;
			}
			// On the first call, or after UGD resets the starts, the active page takes the axis
			// range: with an axis of 0..10, ZNB = 10 and the page covers 0..10.
			double start = UNB[YNB];
			if (start == double.MinValue)
			{
				AOB = true;
				ZNB = CB.m_dMaximum - CB.m_dMinimum;
				start = CB.m_dMinimum;
				UNB[YNB] = start;
				VNB[YNB] = start + ZNB;
			}
			if (ZNB == 0.0)
			{
				AOB = true;
				ZNB = CB.m_dMaximum - CB.m_dMinimum;
				if (ZNB == 0.0)
				{
					return;
				}
				VNB[YNB] = UNB[YNB] + ZNB;
			}
			// An out-of-range x switches pages and puts the new page right after the old one. With
			// a page at 0..10 and x = 12, page 1 becomes 10..20 and the point index is recorded
			// for it.
			if (VNB[YNB] < x || x < start)
			{
				AOB = true;
				if (YNB == 0)
				{
					YNB = 1;
				}
				else
				{
					YNB = 0;
				}
				UNB[YNB] = start + ZNB;
				VNB[YNB] = UNB[YNB] + ZNB;
				WNB[YNB] = pointIndex;
			}
		}

		internal bool UGD(int width, int height)
		{
			bool result = false;
			// A size change drops both targets and clears the page starts, so TGD places them
			// again from the axis range.
			if (ONB != width || PNB != height)
			{
				result = true;
				if (LNB[0] != null)
				{
					LNB[0].Dispose();
					LNB[0] = null;
				}
				if (LNB[1] != null)
				{
					LNB[1].Dispose();
					LNB[1] = null;
				}
				ONB = width;
				PNB = height;
				UNB[0] = double.MinValue;
				UNB[1] = double.MinValue;
			}
			else
			{
				result = (LNB[0] == null || LNB[0].G == null);
			}
			// Targets are only created once the view's renderer exists; otherwise this returns
			// false even if rebuilding was needed.
			if (FB != null && FB.A != null && FB.B.m_rd != null && result)
			{
				if (LNB[0] != null)
				{
					LNB[0].Dispose();
				}
				if (LNB[1] != null)
				{
					LNB[1].Dispose();
				}
				LNB[0] = FB.B.m_rd.RI(width, height);
				LNB[1] = FB.B.m_rd.RI(width, height);
				if (MNB[0] != null)
				{
					MNB[0].Dispose();
				}
				if (MNB[1] != null)
				{
					MNB[1].Dispose();
				}
				MNB[0] = LNB[0].G.GetSurfaceLevel(0);
				MNB[1] = LNB[1].G.GetSurfaceLevel(0);
				return true;
			}
			return false;
		}

		internal void SRC()
		{
			if (CB != null && LNB != null)
			{
				int x = (int)CB.ValueToCoord(UNB[YNB]);
				int y = (int)BJ.DB.ValueToCoord(DOB);
				if (LNB[YNB] != null)
				{
					FB.B.m_rd.WG(LNB[YNB], x, y, ONB, PNB);
				}
				// The inactive page is drawn one target width (ONB pixels) to the left or right of
				// the active page, depending on which one starts lower.
				int other = (YNB + 1) % 2;
				if (LNB[other] != null && UNB[other] != double.MinValue)
				{
					if (UNB[other] < UNB[YNB])
					{
						x -= ONB;
					}
					else
					{
						x += ONB;
					}
					FB.B.m_rd.WG(LNB[other], x, y, ONB, PNB);
				}
			}
		}

		internal bool VGD(double min, double max)
		{
			int other = (YNB + 1) % 2;
			double start = UNB[YNB];
			double otherStart = UNB[other];
			double end = XNB[YNB];
			double otherEnd = XNB[other];
			double lowest = Math.Min(start, otherStart);
			double highest = Math.Max(end, otherEnd);
			// Both pages must have a set end, and min..max must lie inside the lowest start to the
			// highest end.
			if (end != double.MinValue && otherEnd != double.MinValue && lowest <= min && max <= highest)
			{
				return true;
			}
			return false;
		}

		internal bool WGD(double min, double max)
		{
			if (VGD(min, max))
			{
				return true;
			}
			int other = (YNB + 1) % 2;
			double start = UNB[YNB];
			double otherStart = UNB[other];
			// The page width becomes the requested span. Example: with starts 0 and 10 and range
			// 5..15, neither branch below applies, so the other page is put at 10 and the call
			// returns true. With range -3..7, the other page moves to -10 and becomes active, and
			// the call returns false.
			ZNB = max - min;
			if (min < start)
			{
				if (min < otherStart)
				{
					if (max < start)
					{
						if (max < otherStart)
						{
							// The range lies entirely before both pages, so they are re-placed
							// back to back ending at min and both are marked for redraw.
							UNB[YNB] = min - ZNB;
							UNB[other] = min;
							XNB[YNB] = double.MinValue;
							XNB[other] = double.MinValue;
							AOB = true;
							return false;
						}
						UNB[YNB] = UNB[other] - ZNB;
						VNB[YNB] = UNB[YNB] + ZNB;
						XNB[YNB] = double.MinValue;
						AOB = true;
						return false;
					}
					UNB[other] = UNB[YNB] - ZNB;
					VNB[other] = UNB[other] + ZNB;
					XNB[other] = double.MinValue;
					YNB = other;
					return false;
				}
				if (VNB[other] < min)
				{
					UNB[YNB] = min - ZNB;
					UNB[other] = min;
					XNB[YNB] = double.MinValue;
					XNB[other] = double.MinValue;
					AOB = true;
					return false;
				}
				XNB[other] = double.MinValue;
				AOB = true;
				YNB = other;
				return false;
			}
			if (start + ZNB < min)
			{
				if (otherStart + ZNB < min)
				{
					UNB[YNB] = min - ZNB;
					UNB[other] = min;
					XNB[YNB] = double.MinValue;
					XNB[other] = double.MinValue;
					AOB = true;
					return false;
				}
				UNB[YNB] = UNB[other] + ZNB;
				XNB[YNB] = double.MinValue;
				AOB = true;
				return false;
			}
			UNB[other] = UNB[YNB] + ZNB;
			XNB[other] = double.MinValue;
			return true;
		}

		public virtual bool SetSubNodeOwners(IChartNode ownerNode)
		{
			// A new owner is only adopted if it is a SeriesBaseXY; the view is then taken from
			// that series. The method returns false in every case.
			bool changed = (object)BJ != (object)ownerNode;
			if (changed && ownerNode is Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY)
			{
				BJ = ownerNode as Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY;
				FB = BJ.A as Arction.LightningChartUltimate.Views.ViewXY.ViewXY;
			}
			return false;
		}

		public virtual void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
		}
	}
}
