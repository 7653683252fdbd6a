/*
 * Binding converter that folds the Lockup_TYP states into four int display states and maps each
 * int back to one chosen Lockup_TYP. 0 covers the not-active pair, 1 the active pair, 2 inhibit
 * and 3 inhibit conflict.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using PumpControl;

namespace PumpControl_UI.DataConverters
{
    public class LockupToStateConverter : IValueConverter
    {
        #region IValueConverter Implementations
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int stateNr = 0;

            // A value that is not a Lockup_TYP, null included, skips the switch and returns 0.
            if (value is Lockup_TYP)
            {
                switch ((Lockup_TYP)value)
                {
                    case Lockup_TYP.Not_Active:
                    case Lockup_TYP.Not_Active_Not_Active_Inhibit:
                        stateNr = 0;
                        break;

                    case Lockup_TYP.Active:
                    case Lockup_TYP.Active_Active_Inhibit:
                        stateNr = 1; 
                        break;

                    case Lockup_TYP.Not_Active_Inhibit:
                        stateNr = 2;
                        break;

                    case Lockup_TYP.Not_Active_Inhibit_Conflict:
                        stateNr = 3;
                        break;

                    // Any enum member not named above also becomes 0, the same state as
                    // Not_Active.
                    default:
                        stateNr = 0;
                        break;
                }

            }

            return stateNr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is also the result for a value that is not an int.
            Lockup_TYP state = Lockup_TYP.Not_Active_Not_Active_Inhibit;

            if (value is int)
            {
                // A round trip collapses each pair to one member. Active_Active_Inhibit converts
                // to 1 and comes back as Active, and Not_Active converts to 0 and comes back as
                // Not_Active_Not_Active_Inhibit. Ints outside 1 to 3 give that same default.
                state = (int)value == 1 ? Lockup_TYP.Active : 
                        (int)value == 2 ? Lockup_TYP.Not_Active_Inhibit :
                        (int)value == 3 ? Lockup_TYP.Not_Active_Inhibit_Conflict : Lockup_TYP.Not_Active_Not_Active_Inhibit;
            }

            return state;
        }
        #endregion IValueConverter Implementations
    }
}
