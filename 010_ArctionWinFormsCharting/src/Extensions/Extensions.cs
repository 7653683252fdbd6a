using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Extensions
{
	public static class Extensions
	{
		#region Rendering resolution independent unit conversion.

		/// <summary>
		/// Convert PointFloat from pixel to DIP (device independent unit), using the monitor DPI.
		/// </summary>
		/// <param name="px"></param>
		/// <returns>DIP unit PointFloat</returns>
		public static PointFloat PxToDip(this PointFloat px)
		{
			return new PointFloat(px.X.PxToDip(true), px.Y.PxToDip(false));
		}

		/// <summary>
		/// Convert PointFloat from DIP (device independent unit)  to pixel, using the monitor DPI.
		/// </summary>
		/// <param name="dip"></param>
		/// <returns>Pixel unit PointFloat</returns>
		public static PointFloat DipToPx(this PointFloat dip)
		{
			return new PointFloat(dip.X.DipToPx(true), dip.Y.DipToPx(false));
		}

		// Rectangle
		/// <summary>
		/// Convert Rectangle from PX (pixel) to DIP, using the monitor DPI.
		/// </summary>
		/// <returns>DIP Rectangle</returns>
		public static System.Drawing.RectangleF PxToDip(this System.Drawing.RectangleF PX)
		{
			// Position and size are scaled alike; for example, with DpiXFactor 1.5, X 150 and
			// width 300 become 100 and 200.
			return new System.Drawing.RectangleF(PX.Left / DpiHelper.DpiXFactor, PX.Top / DpiHelper.DpiYFactor, PX.Width / DpiHelper.DpiXFactor, PX.Height / DpiHelper.DpiYFactor);
		}

		/// <summary>
		/// Convert Rectangle from DIP to PX (pixel), using the monitor DPI.
		/// </summary>
		/// <returns>PX Rectangle</returns>
		public static System.Drawing.RectangleF DipToPx(this System.Drawing.RectangleF Dip)
		{
			return new System.Drawing.RectangleF(Dip.Left * DpiHelper.DpiXFactor, Dip.Top * DpiHelper.DpiYFactor, Dip.Width * DpiHelper.DpiXFactor, Dip.Height * DpiHelper.DpiYFactor);
		}

		// int
		/// <summary>
		/// Convert int number from PX (pixel) to DIP, using the monitor DPI.
		/// </summary>
		/// <returns>DIP number</returns>
		public static float PxToDip(this int PX, bool UseXDirection = true)
		{
			// X and Y can have different DPI factors; the default uses X. For example, 150 px at a
			// factor of 1.5 gives 100 DIP.
			return (PX / (UseXDirection ? DpiHelper.DpiXFactor : DpiHelper.DpiYFactor));
		}
		/// <summary>
		/// Convert float number from PX (pixel) to DIP, using the monitor DPI.
		/// </summary>
		/// <returns>DIP number</returns>
		public static float PxToDip(this float PX, bool UseXDirection = true)
		{
			PX = (PX / (UseXDirection ? DpiHelper.DpiXFactor : DpiHelper.DpiYFactor));
			return PX;
		}

		/// <summary>
		/// Convert double number from PX (pixel) to DIP, using the monitor DPI.
		/// </summary>
		/// <returns>DIP double</returns>
		public static double PxToDip(this double PX, bool UseXDirection = true)
		{
			PX = (PX / (UseXDirection ? DpiHelper.DpiXFactor : DpiHelper.DpiYFactor));
			return PX;
		}



		/// <summary>
		/// Convert int number from DIP to PX (pixel), using the monitor DPI.
		/// </summary>
		/// <returns>PX (pixel) number</returns>
		public static float DipToPx(this int DIP, bool UseXDirection = true)
		{
			// Result is float, not int, so fractional pixels are kept; for example, 3 DIP at a
			// factor of 1.25 gives 3.75.
			return (DIP * (UseXDirection ? DpiHelper.DpiXFactor : DpiHelper.DpiYFactor));
		}
		/// <summary>
		/// Convert float number from DIP to PX (pixel), using the monitor DPI.
		/// </summary>
		/// <returns>PX (pixel) float</returns>
		public static float DipToPx(this float DIP, bool UseXDirection = true)
		{
			DIP *= (UseXDirection ? DpiHelper.DpiXFactor : DpiHelper.DpiYFactor);
			return DIP;
		}

		internal static double DipToPx(this double DIP, bool UseXDirection = true)
		{
			DIP *= (UseXDirection ? DpiHelper.DpiXFactor : DpiHelper.DpiYFactor);
			return DIP;
		}
		#endregion

		#region Converter Extensions.

		/// <summary>
		/// Convert radians to degrees. 
		/// </summary>
		/// <param name="Rad"></param>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static double RadToDeg(this double Rad)
		{
			return (Rad * 180 / Math.PI);
		}
		/// <summary>
		/// Convert radians to degrees. 
		/// </summary>
		/// <param name="Rad"></param>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static float RadToDeg(this float Rad)
		{
			// The factor is worked out in double and then cast once, which keeps the float result
			// close to the double version.
			return (Rad * (float)(180 / Math.PI));
		}

		/// <summary>
		/// Convert degrees to radians. 
		/// </summary>
		/// <param name="Deg"></param>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static double DegToRad(this double Deg)
		{
			return (Deg * Math.PI / 180);
		}
		/// <summary>
		/// Convert degrees to radians. 
		/// </summary>
		/// <param name="Deg"></param>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static float DegToRad(this float Deg)
		{
			return (Deg * (float)(Math.PI / 180));
		}

		#endregion

		#region Debugging purposes.

		public static string ItemsToString(this IList list)
		{
			var sb = new StringBuilder();
			sb.AppendFormat("[{0}]:", list.ToString());
			foreach (var item in list)
			{
				// A null item throws here.
				sb.AppendFormat(" {0}; ", item.ToString());
			}
			return sb.ToString();
		}
		#endregion
	}
}
