// Written for this build from its callers (the 3D view frees these in View3D.SeriesListsAndConversions.cs; the mesh hands its fill bitmap to the engine): no other file of the
// tree declares them.
namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class MeshModel
    {
        /// <summary>The fill bitmap as the engine's bitmap data (premultiplied BGRA rows); null without a bitmap.</summary>
        private static Arction.RenderingDefinitions.IBitmapData ToBitmapData(System.Drawing.Image image)
        {
            if (image == null)
                return null;
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image))
            {
                System.Drawing.Imaging.BitmapData locked = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height),
                    System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                try
                {
                    byte[] data = new byte[locked.Stride * bitmap.Height];
                    System.Runtime.InteropServices.Marshal.Copy(locked.Scan0, data, 0, data.Length);
                    return new Arction.RenderingEngine.BitmapDataBase(data, new Arction.RenderingDefinitions.SizeFloat(bitmap.Width, bitmap.Height), locked.Stride);
                }
                finally
                {
                    bitmap.UnlockBits(locked);
                }
            }
        }

        /// <summary>The model's geometry is built again when drawn next (the 3D view frees its models' draw data).</summary>
        internal void FreeSeriesDrawData()
        {
            m_bRecreateGeometryRequired = true;
        }

        internal void FreePreparedDrawData()
        {
            m_bRecreateGeometryRequired = true;
        }
    }
}
