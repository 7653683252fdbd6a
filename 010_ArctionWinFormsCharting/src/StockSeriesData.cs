using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Stock series data for one day.
    /// </summary>
    [Serializable]
    [Description("Stock series data for one day.")]
    public struct StockSeriesData
    {
        /// <summary>
        /// X value, date as seconds
        /// </summary>
        [Description("X value, date as seconds")]
        public DateTime Date;

        /// <summary>
        /// Open.
        /// </summary>
        [Description("Open.")]
        public double Open;

        /// <summary>
        /// Close.
        /// </summary>
        [Description("Close.")]
        public double Close;

        /// <summary>
        /// High.
        /// </summary>
        [Description("High.")]
        public double High;

        /// <summary>
        /// Low.
        /// </summary>
        [Description("Low.")]
        public double Low;

        /// <summary>
        /// Transaction.
        /// </summary>
        [Description("Transaction.")]
        public double Transaction;

        /// <summary>
        /// Volume.
        /// </summary>
        [Description("Volume.")]
        public ulong Volume;

        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [Description("Tag. Freely assignable object.")]
        public object Tag;



        /// <summary>
        /// Initializes a new instance of the <see cref="StockSeriesData"/> struct.
        /// </summary>
        public StockSeriesData(DateTime date, double open, double close, double high, double low, ulong volume, double transaction)
        {
            Date = date;
            Open = open;
            Close = close;
            High = high;
            Low = low;
            // Parameter order is volume first, then transaction, which is the reverse of the order
            // these fields are assigned in.
            Transaction = transaction;
            Volume = volume;
			Tag = null;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="StockSeriesData"/> struct.
        /// </summary>
        public StockSeriesData(DateTime date, double open, double close, double high, double low, ulong volume, double transaction, object tag)
        {
            Date = date;
            Open = open;
            Close = close;
            High = high;
            Low = low;
            Transaction = transaction;
            Volume = volume;
            Tag = tag;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StockSeriesData"/> struct.
        /// </summary>
        public StockSeriesData(int dateYear, int dateMonth, int dateDay, double open, double close, double high, double low, ulong volume, double transaction)
        {
            // Builds a date-only value at midnight. Invalid year, month or day values throw
            // ArgumentOutOfRangeException from DateTime.
            Date = new DateTime(dateYear, dateMonth, dateDay);
            Open = open;
            Close = close;
            High = high;
            Low = low;
            Transaction = transaction;
            Volume = volume;
			Tag = null;
		}
        
        /// <summary>
        /// Initializes a new instance of the <see cref="StockSeriesData"/> struct.
        /// </summary>
        public StockSeriesData(int dateYear, int dateMonth, int dateDay, double open, double close, double high, double low, ulong volume, double transaction, object tag)
        {
            Date = new DateTime(dateYear, dateMonth, dateDay);
            Open = open;
            Close = close;
            High = high;
            Low = low;
            Transaction = transaction;
            Volume = volume;
			Tag = tag;
		}


        /// <summary>
        /// ToString.
        /// </summary>
        public override string ToString()
        {
            // Always returns an empty string.
            return "";
        }
    }
}
