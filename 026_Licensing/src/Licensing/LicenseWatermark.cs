/*
 * A control that creates and owns its own LicenseManager2 and paints the license notice text at
 * its top-left corner.
 */
using System.Drawing;
using System.Windows.Forms;
using Arction.Licensing;

namespace Licensing
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal class LicenseWatermark : Control
    {
        private LicenseManager2 validator = new LicenseManager2();

        public LicenseWatermark()
        { }


        [System.ComponentModel.Browsable(false)]
        public LicenseManager2 Validator
        {
            get { return validator; }
        }




        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Drawn after base painting, at the origin, in the control's Font with the system
            // window-text brush.
            e.Graphics.DrawString(StringsLic.ControlLicenseText, Font, SystemBrushes.WindowText, new PointF(0.0f, 0.0f));
        }
        
    }
}
