/*
 * An error callback that carries the error type, description, details, sending device, source
 * object and time stamp.
 */
using System;
namespace Arction.LightningChartUltimate.SlimDx
{
		internal delegate void RenderDeviceErrorHandler(ErrorType errorType, string errorDescription, string details, RenderDeviceSlimDx sender, object source, DateTime timeStamp);
}
