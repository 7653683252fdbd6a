/*
 * Root event-argument type, adding no members to System.EventArgs.
 */
namespace Arction.Wpf.SemibindableCharting
{
    using System;

    public class ChartEventArgs : EventArgs
    {

    }
}
