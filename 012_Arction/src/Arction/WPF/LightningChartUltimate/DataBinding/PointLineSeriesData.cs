using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Controls;

namespace Arction.WPF.LightningChartUltimate.DataBinding
{
  /// <summary>
  /// Defines a PointLineSeriesPoint structure of two doubles: X and Y.
  /// </summary>
  public struct PointLineSeriesPoint
  {
    double m_x;

    /// <summary>
    /// Returns or sets the X coordinate of this structure.
    /// </summary>
    public double X
    {
      get { return m_x; }
      set { m_x = value; }
    }

    double m_y;

    /// <summary>
    /// Returns or sets the Y coordinate of this structure.
    /// </summary>
    public double Y
    {
      get { return m_y; }
      set { m_y = value; }
    }
  }

  /// <summary>
  /// Defines a PointLineSeriesDateTimePoint structure of X as DateTime and Y as double.
  /// </summary>
  public struct PointLineSeriesDateTimePoint
  {
    System.DateTime m_x;

    /// <summary>
    /// Returns or sets the X coordinate of this structure.
    /// </summary>
    public System.DateTime X
    {
      get { return m_x; }
      set { m_x = value; }
    }

    double m_y;

    /// <summary>
    /// Returns or sets the Y coordinate of this structure.
    /// </summary>
    public double Y
    {
      get { return m_y; }
      set { m_y = value; }
    }
  }

  /// <summary>
  /// Represents a base class for all PointLineSeries data storages.
  /// </summary>
  /// <typeparam name="T">Type of PointLineSeries point.</typeparam>
  public abstract class PointLineSeriesDataBase<T> : SeriesData<T>, ISeriesData
  {
    /// <summary>
    /// Creates a new instance of PointLineSeriesDataBase.
    /// </summary>
    public PointLineSeriesDataBase()
    {
    }

    /// <summary>
    /// Owner collection.
    /// </summary>
    public SeriesDataCollection Parent
    {
      get;
      set;
    }

    /// <summary>
    /// [Not implemented] Settings this property has no effect.
    /// </summary>
    public int YAxisIndex 
    { 
      get; 
      set; 
    }

    /// <summary>
    /// Type of series.
    /// </summary>
    public SeriesType Type
    {
      get { return SeriesType.PointLineSeries; }
    }

    /// <summary>
    /// Is called when collection is changed.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
      // Without an owner collection the change is stored in A instead of being raised, so
      // notifications are held rather than sent while the data is unattached.
      if (Parent != null)
        base.OnCollectionChanged(e);
      else
        this.A.Add(e);
    }
  }

  /// <summary>
  /// Represents a PointLineSeries data storage.
  /// </summary>
  public class PointLineSeriesData : PointLineSeriesDataBase<PointLineSeriesPoint>
  {
    /// <summary>
    /// Creates a new instance of PointLineSeriesData.
    /// </summary>
    public PointLineSeriesData()
    {
    }

    /// <summary>
    /// Adds multiple values to the collection as a 2D array. Does not invoke CollectionChanged notification for every added value, but better better performance.
    /// </summary>
    /// <param name="xyValues">A 2D array indexed by [X,Y] that contains the range of elements to append to the collection.</param>
    public void AddRange(double[,] xyValues)
    {
      // The array is read as [2, n]: row 0 holds X values and row 1 holds Y values. Length counts
      // every element, so a [2,5] array gives 10 / 2 = 5 points.
      int count = xyValues.Length / xyValues.Rank;
      PointLineSeriesPoint[] notificationItems = new PointLineSeriesPoint[count];
      var items = this.Items;
      // PointLineSeriesPoint is a struct, so each array store and each Add copies it, and reusing
      // one local does not make earlier points change.
      var newPoint = new PointLineSeriesPoint();
      for (int i = 0; i < count; i++)
      {
        newPoint.X = xyValues[0, i];
        newPoint.Y = xyValues[1, i];
        notificationItems[i] = newPoint;
        items.Add(notificationItems[i]);
      }
      // All added points go out in one Add notification instead of one notification per point.
      var notification = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,notificationItems);
      this.OnCollectionChanged(notification);
    }

    /// <summary>
    /// Removes multiple points at a time. Does not invoke CollectionChanged notification for every removed value, but better better performance.
    /// </summary>
    /// <param name="startIndex">The starting index.</param>
    /// <param name="count">Number of points to remove.</param>
    public void RemoveRange(int startIndex, int count)
    {
      var items = this.Items;
      // A count of zero gives an empty array and still raises a Remove notification.
      PointLineSeriesPoint[] removedPoints = new PointLineSeriesPoint[count];
      // Each RemoveAt shifts later items down, so the next point to remove is always at
      // startIndex. For example, startIndex 2 and count 3 removes the former indices 2, 3 and 4,
      // and removedPoints keeps them in that order.
      for (int i = 0; i < count; i++)
      {
        removedPoints[i] = items[startIndex];
        items.RemoveAt(startIndex);
      }
      var notification = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedPoints);
      this.OnCollectionChanged(notification);
    }

  }

  /// <summary>
  /// Represents a PointLineSeriesDateTime data storage.
  /// </summary>
  public class PointLineSeriesDateTimeData : PointLineSeriesDataBase<PointLineSeriesDateTimePoint>
  {
    /// <summary>
    /// Creates and new instance of PointLineSeriesDateTimeData.
    /// </summary>
    public PointLineSeriesDateTimeData()
    {
    }

    /// <summary>
    /// Adds multiple values to the collection as two lists indexed by X and Y. Does not invoke CollectionChanged notification for every added value, but better better performance.
    /// </summary>
    /// <param name="xValues">A 1D array that contains the range of X values to append to the collection.</param>
    /// <param name="yValues">A 1D array that contains the range of Y values to append to the collection.</param>
    public void AddRange(System.DateTime[] xValues, double[] yValues)
    {
      // The count comes from xValues alone, so yValues must hold at least as many items.
      int count = xValues.Length;
      PointLineSeriesDateTimePoint[] notificationItems = new PointLineSeriesDateTimePoint[count];
      var newPoint = new PointLineSeriesDateTimePoint();
      var items = this.Items;
      for (int i = 0; i < count; i++)
      {
        newPoint.X = xValues[i];
        newPoint.Y = yValues[i];
        notificationItems[i] = newPoint;
        items.Add(newPoint);
      }
      var notification = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, notificationItems);
      this.OnCollectionChanged(notification);
    }
  }

  /// <summary>
  /// Represents a PointLineSeriesTime data storage.
  /// </summary>
  public class PointLineSeriesTimeData : PointLineSeriesData
  {
    /// <summary>
    /// Creates a new instance of PointLineSeriesTimeData.
    /// </summary>
    public PointLineSeriesTimeData()
    {
    }
  }
}
