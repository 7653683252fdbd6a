using System;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Stock series data for one day.
    /// </summary>
    [Serializable]
    [System.ComponentModel.Description("Stock series data for one day.")]
    public struct StockSeriesData
    {
        /// <summary>
        /// X value, date as seconds.
        /// </summary>
        [System.ComponentModel.Description("X value, date as seconds")]
        public DateTime Date;
        /// <summary>
        /// Open.
        /// </summary>
        [System.ComponentModel.Description("Open.")]
        public double Open;
        /// <summary>
        /// Close.
        /// </summary>
        [System.ComponentModel.Description("Close.")]
        public double Close;
        /// <summary>
        /// High.
        /// </summary>
        [System.ComponentModel.Description("High.")]
        public double High;
        /// <summary>
        /// Low.
        /// </summary>
        [System.ComponentModel.Description("Low.")]
        public double Low;
        /// <summary>
        /// Transaction.
        /// </summary>
        [System.ComponentModel.Description("Transaction.")]
        public double Transaction;
        /// <summary>
        /// Volume.
        /// </summary>
        [System.ComponentModel.Description("Volume.")]
        public UInt64 Volume;
        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [System.ComponentModel.Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>
        /// StockSeriesData object constructor.
        /// </summary>
        /// <param name="date">Date</param>
        /// <param name="open">Open value</param>
        /// <param name="close">Close value</param>
        /// <param name="high">High value</param>
        /// <param name="low">Low value</param>
        /// <param name="volume">Transaction volume.</param>
        /// <param name="transaction">Transaction value</param>
        public StockSeriesData(DateTime date, double open, double close, double high, double low, UInt64 volume, double transaction)
        {
            // The volume and transaction parameters come before transaction in the list but are
            // stored in a different order. Callers must pass volume before transaction.
            this.Date = date;
            this.Open = open;
            this.Close = close;
            this.High = high;
            this.Low = low;
            this.Transaction = transaction;
            this.Volume = volume;
            this.Tag = null;
        }

        /// <summary>
        /// StockSeriesData object constructor.
        /// </summary>
        /// <param name="date">Date</param>
        /// <param name="open">Open value</param>
        /// <param name="close">Close value</param>
        /// <param name="high">High value</param>
        /// <param name="low">Low value</param>
        /// <param name="volume">Transaction volume.</param>
        /// <param name="transaction">Transaction value</param>
        /// <param name="tag">User-defined tag.</param>
        public StockSeriesData(DateTime date, double open, double close, double high, double low, UInt64 volume, double transaction, object tag)
        {
            // Same as the previous constructor, except that the caller supplies the tag.
            this.Date = date;
            this.Open = open;
            this.Close = close;
            this.High = high;
            this.Low = low;
            this.Transaction = transaction;
            this.Volume = volume;
            this.Tag = tag;
        }

        /// <summary>
        /// StockSeriesData object constructor.
        /// </summary>
        /// <param name="dateYear">Year</param>
        /// <param name="dateMonth">Month</param>
        /// <param name="dateDay">Day</param>
        /// <param name="open">Open value</param>
        /// <param name="close">Close value</param>
        /// <param name="high">High value</param>
        /// <param name="low">Low value</param>
        /// <param name="volume">Transaction volume.</param>
        /// <param name="transaction">Transaction value</param>
        public StockSeriesData(int dateYear, int dateMonth, int dateDay, double open, double close, double high, double low, UInt64 volume, double transaction)
        {
            // The DateTime constructor throws ArgumentOutOfRangeException for an invalid day, for
            // example 2023, 2, 30. The time of day is midnight.
            this.Date = new DateTime(dateYear, dateMonth, dateDay);
            this.Open = open;
            this.Close = close;
            this.High = high;
            this.Low = low;
            this.Transaction = transaction;
            this.Volume = volume;
            this.Tag = null;
        }

        /// <summary>
        /// StockSeriesData object constructor.
        /// </summary>
        /// <param name="dateYear">Year</param>
        /// <param name="dateMonth">Month</param>
        /// <param name="dateDay">Day</param>
        /// <param name="open">Open value</param>
        /// <param name="close">Close value</param>
        /// <param name="high">High value</param>
        /// <param name="low">Low value</param>
        /// <param name="volume">Transaction volume.</param>
        /// <param name="transaction">Transaction value</param>
        /// <param name="tag">User-defined tag.</param>
        public StockSeriesData(int dateYear, int dateMonth, int dateDay, double open, double close, double high, double low, UInt64 volume, double transaction, object tag)
        {
            // Invalid dates throw in the same way, and the time of day is midnight with an
            // unspecified kind.
            this.Date = new DateTime(dateYear, dateMonth, dateDay);
            this.Open = open;
            this.Close = close;
            this.High = high;
            this.Low = low;
            this.Transaction = transaction;
            this.Volume = volume;
            this.Tag = tag;
        }
        /// <summary>
        /// Always returns an empty string, whatever the date or prices are.
        /// </summary>
        public override string ToString() {
            return "";
        }

    }
}
