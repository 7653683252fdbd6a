/*
 * Holds one day of stock data: a date, the open, close, high and low prices, a transaction value,
 * an unsigned volume and a free tag. Four constructors fill it, taking the date either as a
 * DateTime or as year, month and day parts, each with or without a tag. Every value is stored as
 * given, with no check of how High and Low relate to Open and Close.
 */
using System;
using System.ComponentModel;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Stock series data for one day.
    /// </summary>
    [Serializable]
    [Description("Stock series data for one day.")]
    public struct StockSeriesData
    {
        /// <summary>
        /// Date.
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
        /// Constructor.
        /// </summary>
        public StockSeriesData(DateTime date, double open, double close, double high, double low, ulong volume, double transaction)
        {
            // Parameters run open, close, high, low, then volume and then transaction. Volume
            // comes before transaction here, although the fields list them the other way round, so
            // callers must keep the parameter order.
            Date = date;
            Open = open;
            Close = close;
            High = high;
            Low = low;
            Transaction = transaction;
            Volume = volume;
            Tag = null;
        }

        /// <summary>
        /// Constructor.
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
        /// Constructor.
        /// </summary>
        public StockSeriesData(int dateYear, int dateMonth, int dateDay, double open, double close, double high, double low, ulong volume, double transaction)
        {
            // Builds a DateTime at midnight with unspecified kind. An impossible date, such as
            // month 2 with day 30, makes the DateTime constructor throw
            // ArgumentOutOfRangeException.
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
        /// Constructor.
        /// </summary>
        public StockSeriesData(int dateYear, int dateMonth, int dateDay, double open, double close, double high, double low, ulong volume, double transaction, object tag)
        {
            // The same date construction as the untagged overload, so the same out-of-range days
            // throw here too.
            Date = new DateTime(dateYear, dateMonth, dateDay);
            Open = open;
            Close = close;
            High = high;
            Low = low;
            Transaction = transaction;
            Volume = volume;
            Tag = tag;
        }

        public override string ToString()
        {
            return "";
        }
    }
}
