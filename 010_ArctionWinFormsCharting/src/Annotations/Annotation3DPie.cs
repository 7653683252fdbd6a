/*
 * Annotation for the 3D pie view: it projects its axis-value target to the screen, builds a
 * crosshair of three lines spanning the view through the target, and moves the target by mouse
 * drag and wheel. Dragging first tries to snap the target to a pie slice under the cursor and
 * otherwise slides it on a camera-facing plane through the current target; the wheel pushes it
 * along the mouse ray. Its own location coordinate system is kept in step with the base enum, and
 * QEC releases the crosshair draw data.
 */
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Views.ViewPie3D;
using SharpDX;
using Color = System.Drawing.Color;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using DX=SharpDX;

namespace Arction.WinForms.Charting.Annotations
{
	/// <summary>
	/// Annotation for 3DPie view.
	/// </summary>
	[Serializable]
    [Description("Annotation for 3DPie view.")]
	[TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
	public class Annotation3DPie : Annotation3DBase
	{
		/// <summary>
		/// Hides the base field of the same name; the LocationCoordinateSystem setter writes both.
		/// </summary>
		internal CoordinateSystem3DPie m_locationCoordSystem = CoordinateSystem3DPie.ScreenCoordinates;

		/// <summary>
		/// Mouse ray direction, reused by the drag and wheel code.
		/// </summary>
		[NonSerialized]
		DX.Vector3 screenDiretion;
		[NonSerialized]
		DX.Plane planeFromMouse;

        #region Constructors.

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		public Annotation3DPie():base()
		{
			this.INIT();
		}

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="owner">Owner view.</param>
		public Annotation3DPie(ViewPie3D owner)
			: base(owner)
		{
			// Set after the base constructor so IT refers to this pie view.
			this.IT = owner;

			this.INIT();
		}

		void INIT()
		{
			// The base constructor has already created the line style, so only its colour is
			// changed here: yellow with alpha 150.
			m_lineStyleTargetCrosshair.m_color = Color.FromArgb(150, Color.Yellow);
		}

        #endregion

        /// <summary>Owner view.</summary>
        [Browsable(false)]
        [Description("Owner view.")]
        public ViewPie3D OwnerView { get { return this.M as ViewPie3D; } }

        /// <summary>Location coordinate system selection.</summary>
        [Description("Location coordinate system selection.")]
        [DefaultValue(CoordinateSystem3DPie.ScreenCoordinates)]
        public CoordinateSystem3DPie LocationCoordinateSystem { get { return this.m_locationCoordSystem; } set { this.m_locationCoordSystem = value; if (value == CoordinateSystem3DPie.ScreenCoordinates) base.m_locationCoordSystem = CoordinateSystem.ScreenCoordinates; else if (value == CoordinateSystem3DPie.RelativeCoordinatesToTarget) base.m_locationCoordSystem = CoordinateSystem.RelativeCoordinatesToTarget; this.OnPropertyChanged(this, this, 0, ""); } }

        /// <summary>
        /// In axis-value mode the 3D target is projected through the view; with no view it returns
        /// (0,0). Other modes use the stored screen target.
        /// </summary>
        internal override PointFloat GetTargetScreenLocation(double dSeriesIndex, double fBarIndex)
        {
            if (this.m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                if (this.M == null) return new PointFloat(0, 0);
                DX.Vector2 p = (this.M as View3DBase).ToScreenCoordinate(new DX.Vector3((float)this.m_pnTargetAxisValues.X, (float)this.m_pnTargetAxisValues.Y, (float)this.m_pnTargetAxisValues.Z), false);
                return new PointFloat(p.X, p.Y);
            }
            else
                return new PointFloat(this.m_targetScreenCoord.m_fX, this.m_targetScreenCoord.m_fY);
        }

        /// <summary>
        /// Relative mode adds the stored offset to the projected target, so the annotation follows
        /// the target on screen; any other mode yields (0,0).
        /// </summary>
        internal override PointFloat GetLocationScreenCoords(double dSeriesIndex, double fBarIndex)
        {
            PointFloat location;

            location.X = 0;
            location.Y = 0;

            if (this.m_locationCoordSystem == CoordinateSystem3DPie.ScreenCoordinates)
            {
                location.X = this.m_pnLocationScreenCoords.m_fX;
                location.Y = this.m_pnLocationScreenCoords.m_fY;
            }
            else if (this.m_locationCoordSystem == CoordinateSystem3DPie.RelativeCoordinatesToTarget)
            {
                location = this.GetTargetScreenLocation(-1, -1);
                location.X += this.m_pnLocationRelativeOffset.X;
                location.Y += this.m_pnLocationRelativeOffset.Y;
            }

            return location;
        }

		/// <summary>
		/// Builds three line segments through the target, each spanning the full view dimension on
		/// one axis. Example: with X dimension 100 the X line runs from -50 to 50 at the target's Y
		/// and Z.
		/// </summary>
		internal override void UpdateTargetLocation3D()
		{
			float x = (float)this.m_pnTargetAxisValues.m_dX;
			float y = (float)this.m_pnTargetAxisValues.m_dY;
			float z = (float)this.m_pnTargetAxisValues.m_dZ;

			// Draw axis crosses.
			ViewPie3D view = this.M as ViewPie3D;
			float xMin = -view.m_dimensions.m_fX / 2;
			float xMax = view.m_dimensions.m_fX / 2;
			float yMin = -view.m_dimensions.m_fY / 2;
			float yMax = view.m_dimensions.m_fY / 2;
			float zMin = -view.m_dimensions.m_fZ / 2;
			float zMax = view.m_dimensions.m_fZ / 2;

			Vector3[] coordinatePointsVertical = new Vector3[] {
				new Vector3(xMin, y, z),
				new Vector3(xMax, y, z),

				new Vector3(x, yMin, z),
				new Vector3(x, yMax, z),

				new Vector3(x, y, zMin),
				new Vector3(x, y, zMax),
			};

			int pcoordPoints = coordinatePointsVertical.Length;
			Arction.RenderingDefinitions.PointFloat[] pCoordPoints = new Arction.RenderingDefinitions.PointFloat[pcoordPoints];
			for (int i = 0; i < pcoordPoints; i++)
			{
				Vector2 p = view.ToScreenCoordinate(coordinatePointsVertical[i], false);
				pCoordPoints[i] = new Arction.RenderingDefinitions.PointFloat(p.X, p.Y);
			}

			// Disposes the previous draw data before replacing it.
			Arction.RenderingEngine.DrawData.DisposeAndNull(ref this.m_targetLocationDrawData);
			m_targetLocationDrawData = view.O.m_rd.MakeLineDrawData(
				pCoordPoints, true, m_lineStyleTargetCrosshair.m_fWidth,
				m_lineStyleTargetCrosshair.m_enumPattern, m_lineStyleTargetCrosshair.m_iPatternScale, 
				m_lineStyleTargetCrosshair.m_enumAntiAliasing, m_lineStyleTargetCrosshair.m_color.ToArgb(), 
				(LineJointMitering)m_lineStyleTargetCrosshair.KO, false, false);
		}

		/// <summary>
		/// Axis-value targets first snap to a picked pie slice; otherwise they follow the mouse ray
		/// across a plane through the current target, facing the camera, so the drag keeps the same
		/// depth. If the ray misses the plane, the target is unchanged.
		/// </summary>
		protected override void MoveTargetLocationByMouse(float fMouseX, float fMouseY, PointFloat vMouseDownFromTargetRenderCenter)
		{
			if (this.m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
			{
				if (this.M == null) return;

				ViewPie3D view = this.M as ViewPie3D;
				Vector3 screenTargetLocation = new Vector3((float)this.m_pnTargetAxisValues.m_dX,
					(float)this.m_pnTargetAxisValues.m_dY, (float)this.m_pnTargetAxisValues.m_dZ);

				view.O.RB = view.O.m_viewPie3D;

				// Mouse ray pointing to screen. Note the SharpDX models ray direction but not ends.
				SharpDX.Ray ray = view.ConvertScreenCoordinatesToRay(new Vector2(fMouseX, fMouseY));
				this.screenDiretion = new Vector3(ray.Direction.X, ray.Direction.Y, ray.Direction.Z);
				screenDiretion.Normalize();

				// A hit is cast to PieSlice, and the target takes that slice's WV point.
				object selectedAnnotation = view.XPD((int)fMouseX, (int)fMouseY, MouseButtons.None, ray);
				if (selectedAnnotation != null)
				{
					PieSlice pie = (PieSlice)selectedAnnotation;

					this.m_pnTargetAxisValues.m_dX = pie.WV.X;
					this.m_pnTargetAxisValues.m_dY = pie.WV.Y;
					this.m_pnTargetAxisValues.m_dZ = pie.WV.Z;
					return;
				}

				float distance = Vector3.Distance(screenTargetLocation, view.m_camera.VW);
				screenDiretion *= distance * 1.5f;
				Vector3 cameraToMiddle = screenTargetLocation - view.m_camera.VW;
				// The plane normal points from the camera to the target, and the plane passes
				// through the target.
				this.planeFromMouse = new Plane(screenTargetLocation, cameraToMiddle);

				Vector3 intersectionPoint;
				if (this.planeFromMouse.Intersects(ref ray, out intersectionPoint))
				{
					this.m_pnTargetAxisValues.m_dX = intersectionPoint.X;
					this.m_pnTargetAxisValues.m_dY = intersectionPoint.Y;
					this.m_pnTargetAxisValues.m_dZ = intersectionPoint.Z;
				}
			}
			else
			{
				// Screen-coordinate targets simply follow the mouse.
				this.m_targetScreenCoord.m_fX = fMouseX;
				this.m_targetScreenCoord.m_fY = fMouseY;
			}
		}

		/// <summary>
		/// Only the sign of change is used: negative steps back by WheelChangeStep, while zero or
		/// positive steps forward.
		/// </summary>
		protected override void HandleMouseWheelStateChanged(int change, MouseEventType eventType)
		{
			if (eventType == MouseEventType.WheelScrolled)
			{
				if (change < 0)
				{
					this.fRelativeWheelCoordChangeFinal = -this.m_fWheelChangeStep;
				}
				else
				{
					this.fRelativeWheelCoordChangeFinal = +this.m_fWheelChangeStep;
				}

				// Apply real action to wanted target.
				this.ApplyWheelChangeOnTarget();
			}
		}

		/// <summary>
		/// Moves the target along the normalised ray under the last mouse position. Example: step 1
		/// with ray direction (0,0,1) raises Z by 1.
		/// </summary>
		protected override void ApplyWheelChangeOnTarget()
		{
			if (this.M == null)
				return;

			ViewPie3D view = this.M as ViewPie3D;

			SharpDX.Ray ray = view.ConvertScreenCoordinatesToRay(new Vector2(m_iMouseX, m_iMouseY));
			screenDiretion.X = ray.Direction.X;
			screenDiretion.Y = ray.Direction.Y;
			screenDiretion.Z = ray.Direction.Z;
			screenDiretion.Normalize();
			this.m_pnTargetAxisValues.m_dX += screenDiretion.X * this.fRelativeWheelCoordChangeFinal;
			this.m_pnTargetAxisValues.m_dY += screenDiretion.Y * this.fRelativeWheelCoordChangeFinal;
			this.m_pnTargetAxisValues.m_dZ += screenDiretion.Z * this.fRelativeWheelCoordChangeFinal;

			this.OnPropertyChanged(this, this, 0, "");
		}

		/// <summary>
		/// Crosshair draw data is released before the base removal runs.
		/// </summary>
		internal override void QEC(A.RB _visualElementToRemove = A.RB.A)
		{
			if (this.m_targetLocationDrawData != null)
				Arction.RenderingEngine.DrawData.DisposeAndNull(ref this.m_targetLocationDrawData);

			base.QEC(_visualElementToRemove);
		}

		/// <summary>
		/// When the base reports changes, flag 0 is raised again.
		/// </summary>
		internal override bool REFRESH_PROPERTIES(A.JE sender)
		{
			bool anyUpdate = base.REFRESH_PROPERTIES(sender);

			if (anyUpdate)
			{
				if (this.bRenderingRequiredData != null)
					this.bRenderingRequiredData[0] = true;
				else
					this.bRenderingRequiredData = new bool[2];
			}

			return anyUpdate;
		}
    }
}
