/*
 * Defines an exception whose Message ignores the base text and is fetched from a string resource
 * each time it is read.
 */
#region [ U S I N G  L I B R A R I E S ]

using System;
using System.Text;

#endregion [ E N D  -  U S I N G  L I B R A R I E S ]

namespace App.TriangleEditors {
    internal class LicenseException : Exception {

        public LicenseException() : base() { }

        public override string Message {
            get {
                return ResourceStrings.GetString(5894);
            }
        }
    }
}
