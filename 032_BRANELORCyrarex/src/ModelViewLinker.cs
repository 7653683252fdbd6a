/*
 * Holds process-wide static state shared between views: the selected element number and whether
 * the element inspector is active. Each setter raises its change event only when the value
 * actually differs, passing a null sender because there is no instance.
 */
namespace BRANELOR.Cyrarex
{
    using System;

    /// <summary>
    /// Message helper class that coordinates communication between the model view and simulation, specifically 
    /// issues like selecting nodes in the model view.
    /// </summary>
    public static class ModelViewLinker
    {
        public static int SelectedElementNumber
        {
            get
            {
                return _selectedElementNumber;
            }
            set
            {
                // Example: setting 5 twice raises SelectedElementNumberChanged once, and setting
                // -1 at start raises nothing.
                if (_selectedElementNumber != value)
                {
                    _selectedElementNumber = value;
                    if (SelectedElementNumberChanged != null)
                        SelectedElementNumberChanged(null, EventArgs.Empty);
                }
            }
        }

        public static bool ElementInspectorActive
        {
            get
            {
                return _elementInspectorActive;
            }
            set
            {
                if (_elementInspectorActive != value)
                {
                    _elementInspectorActive = value;
                    if (ElementInspectorActiveChanged != null)
                        ElementInspectorActiveChanged(null, EventArgs.Empty);
                }
            }
        }

        public static event EventHandler SelectedElementNumberChanged;
        public static event EventHandler ElementInspectorActiveChanged;

        /// <summary>
        /// -1 is the value held before any assignment.
        /// </summary>
        private static int _selectedElementNumber = -1;
        private static bool _elementInspectorActive = false;
    }
}
