using System;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Reflection;
using System.Reflection.Emit;
//native imports

using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Licensing;
#if NET45
using Arction.RenderingEngine11;
#else
using Arction.RenderingEngine9;
#endif

#region Using Directives

using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.TypeConverters;

#endregion

namespace Arction.WinForms.Charting
{
	#region SharedExtensions

	/// <summary>
    /// Holds shared extension methods.
    /// </summary>
    public static class SharedExtensions
    {
        #region Public Methods (1)

        /// <summary>
        /// Gets Enum Description properties;
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="e"></param>
        /// <returns></returns>
        public static string ToString<T>( this T e ) where T : IConvertible
        {
            if ( e is Enum )
            {
                Type type = e.GetType();
                foreach ( object val in System.Enum.GetValues( type ) )
                {
                    if ( val.Equals( e ) )
                    {
                        var memInfo = type.GetMember( type.GetEnumName( val ) );
                        var descriptionAttribute = memInfo[ 0 ]
                            .GetCustomAttributes( typeof( DescriptionAttribute ), false )
                            .FirstOrDefault() as DescriptionAttribute;

                        if ( descriptionAttribute != null )
                            return descriptionAttribute.Description;
                    }
                }
            }
            return "Class GetEnumDescription : Enum not found";
        }
        #endregion Methods
    }
	#endregion
}
