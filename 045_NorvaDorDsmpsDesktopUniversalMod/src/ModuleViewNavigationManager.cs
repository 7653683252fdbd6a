/*
 * Exposes the main view's navigation target as a relative Uri, created anew on each access.
 */
using System;
using NorvaDor.Dsmps.Desktop.Infrastructure;

namespace NorvaDor.Dsmps.Desktop.UniversalModule
{
    public static class ModuleViewNavigationManager
    {
        public static System.Uri MainView => new Uri("MainViewView", UriKind.Relative);
    } 
}
