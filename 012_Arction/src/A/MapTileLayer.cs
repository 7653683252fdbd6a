using System;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using System.Windows.Forms;
using Arction.WPF.LightningChartUltimate.Maps;
using System.Windows;

namespace A
{
    /// <summary>
    /// Tile server.
    /// </summary>
    internal class PE : FB, YB
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public PE()
        {
            // Both constructors hand exactly one XH to K. The default one uses an empty user agent
            // string.
            XH aServerUser = new XH("");
            K(aServerUser);
        }

        /// <summary>
        /// Initializes a new instance with specified user agent string.
        /// </summary>
        /// <param name="userAgent">The user agent string.</param>
        public PE(String userAgent)
        {
            XH aServerUser = new XH(userAgent);
            K(aServerUser);
        }

        public override string M
        {
            get
            {
                // The two tile server classes differ only in the key passed to DK.B here.
                return DK.B( 37142);
            }
        }

        public string Q
        {
            get
            {
                // Q reads and writes the first element of A as an XH. The cast throws if that
                // element is of another type.
                return ((XH)this.A[0]).Q;
            }
            set
            {
                ((XH)this.A[0]).Q = value;
            }

        }


    }

    /// <summary>
    /// Tile server.
    /// </summary>
    internal class QE : FB, YB
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public QE()
        {
            XH aServerUser = new XH("");
            K(aServerUser);
        }

        /// <summary>
        /// Initializes a new instance with specified user agent string.
        /// </summary>
        /// <param name="userAgent">The user agent string.</param>
        public QE(String userAgent)
        {
            XH aServerUser = new XH(userAgent);
            K(aServerUser);
        }

        public override string M
        {
            get
            {
                return DK.B(37153);
            }
        }

        public string Q
        {
            get
            {
                return ((XH)this.A[0]).Q;

            }
            set
            {
                ((XH)this.A[0]).Q = value;
            }
        }


    }
}
