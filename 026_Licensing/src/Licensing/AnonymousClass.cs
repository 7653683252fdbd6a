using System;
using System.Windows.Forms;

namespace Licensing {
        /// <summary>
        /// Contains event arguments for a byte array and an enabled flag.
        /// </summary>
        internal class LicenseDataEventArgs : EventArgs {

            /// <summary>
            /// Data bytes passed with the event
            /// </summary>
            internal byte[] dataBytes;

            /// <summary>
            /// Enabled flag
            /// </summary>
            internal bool enabledFlag;


            public LicenseDataEventArgs() {

                // The enabled flag starts from a stored integer, where any nonzero value means
                // enabled. Callers may still override it through IsEnabled.
                enabledFlag = BlobReader.ReadInt32(16009) != 0;
            }


            public byte[] Data {

                get {
                    return dataBytes;
                }
                set {
                    dataBytes = value;
                }
            }

            public bool IsEnabled {

                get {
                    return enabledFlag;
                }
                set {
                    enabledFlag = value;
                }
            }
        }

        /// <summary>
        /// Contains event arguments carrying an HTTP request object.
        /// </summary>
        internal class WebRequestEventArgs : EventArgs {

            /// <summary>
            /// The HTTP request
            /// </summary>
            internal System.Net.HttpWebRequest request;

            /// <summary>
            /// Constructor for WebRequestEventArgs class, which contains
            /// event arguments carrying an HTTP request object
            /// </summary>
            internal WebRequestEventArgs(System.Net.HttpWebRequest request) {

                // The request is stored as given and is exposed read-only, so handlers can inspect
                // it but cannot replace it.
                this.request = request;
            }

            /// <summary>
            /// Returns the HTTP request 
            /// </summary>
            public System.Net.HttpWebRequest Request {

                get {

                    return request;
                }
            }
        }

}
