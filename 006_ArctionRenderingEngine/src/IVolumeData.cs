/*
 * Declares a disposable contract for volume data whose texture can be released on its own, apart
 * from disposing the whole object.
 */
#pragma warning disable 67

namespace Arction.RenderingEngine
{
    using System;
    using System.Windows;
    using System.Runtime.CompilerServices;
    using System.Runtime;
    using System.Windows.Media.Media3D;
    using Arction;

    using Arction.RenderingDefinitions;


    #region Interfaces
    public interface IVolumeData : System.IDisposable
        {
        void DisposeTexture();
        }

    #endregion

}
