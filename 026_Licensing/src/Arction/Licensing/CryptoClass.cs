/*
 * Keeps one process-wide object holding a license code string, which callers read and replace
 * through Instance.LicenseCode. The object is built by a nested holder's static constructor the
 * first time Instance is read.
 */
using System.Security.Cryptography;
using System;

namespace Arction.Licensing {
    /// <summary>
    /// Singleton holding the current license code.
    /// </summary>
    public sealed class CryptoClass: System.IDisposable {

        private string licenseCode;

        /// <summary>
        /// Private, so Instance is the only way to get the object.
        /// </summary>
        private CryptoClass() {
        }

        public static CryptoClass Instance {
            get {
                return CryptoClass.InstanceHolder.SharedInstance;
            }
        }

        public string LicenseCode {
            get {
                return licenseCode;
            }
            set {
                licenseCode = value;
            }
        }

        /// <summary>
        /// Dispose releases nothing and leaves LicenseCode set, so the shared instance stays usable
        /// after it is disposed.
        /// </summary>
        protected void Dispose(bool disposing) {
        }

        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private class InstanceHolder
		{
			internal static readonly CryptoClass SharedInstance;

			static InstanceHolder()
			{
				SharedInstance = new CryptoClass();
			}

		}

    }

}
