/*
 * Relays a SeriesDataCollection, received as this control's DataContext, into the
 * LightningChartUltimate set through dependency property B. Changes to the collection itself
 * create, replace or remove chart series in ViewXY. The two dictionaries G and H track which chart
 * series belongs to which data object, in both directions. Point-level changes in point-line,
 * high-low and area data are turned into chart points and applied as add, remove or clear. While
 * no chart is set, every handler queues its sender and arguments in one of four caches.
 * ChartChanged replays the caches once a chart arrives, with the series-collection changes first
 * so that G already holds the series when their queued point changes are looked up.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Specialized;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.DataBinding;
using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using System.Windows.Data;
using ChartHighLowPoint = Arction.WPF.LightningChartUltimate.HighLowSeriesPoint;
using ChartAreaPoint = Arction.WPF.LightningChartUltimate.AreaSeriesPoint;
using HighLowSeriesPoint = Arction.WPF.LightningChartUltimate.DataBinding.HighLowSeriesPoint;
using AreaSeriesPoint = Arction.WPF.LightningChartUltimate.DataBinding.AreaSeriesPoint;

namespace A
{
    /// <summary>
    /// The control is kept hidden; everything it does happens in its event handlers and the chart's
    /// OldDataDropped callbacks rather than in content it renders.
    /// </summary>
    internal class NE : ContentControl
    {
        /// <summary>
        /// Holds the bound SeriesDataCollection; BindingAdapter_DataContextChanged binds it to the
        /// new DataContext collection or clears the binding, and its metadata has no change
        /// callback.
        /// </summary>
        public static readonly DependencyProperty A; //  Collection
        /// <summary>
        /// Holds the target chart; its metadata carries ChartChanged, so assigning a chart triggers
        /// the replay of all queued changes.
        /// </summary>
        public static readonly DependencyProperty B; //  Chart
        public static readonly DependencyProperty C;

        /// <summary>
        /// Queue of {sender, args} pairs for series-collection changes that arrived while M was
        /// null; ChartChanged drains it and then clears it.
        /// </summary>
        internal List<object[]> F; // SeriesCollectionChangedCache
        /// <summary>
        /// Maps each data object to the chart series created for it; the indexer lookups in the
        /// handlers throw KeyNotFoundException for data that was never added through
        /// seriesCollection_CollectionChanged.
        /// </summary>
        internal readonly Dictionary<ISeriesData, SeriesBaseXY> G;
        /// <summary>
        /// Reverse of G, read by the OldDataDropped handlers to get from a chart series back to its
        /// data collection; it is added to and removed from in step with G.
        /// </summary>
        internal readonly Dictionary<SeriesBaseXY, ISeriesData> H;
        /// <summary>
        /// These three queues work like F but hold point changes for the matching point handler,
        /// each replayed and cleared by ChartChanged.
        /// </summary>
        private List<object[]> highLowChangesCache; // data changed HLS
        private List<object[]> pointLineChangesCache; // data changed PLS
        private List<object[]> areaChangesCache; // data changed AS

        /// <summary>
        /// B is registered with ChartChanged as its property-changed callback, A and C with only a
        /// default value.
        /// </summary>
        static NE()
        {
            B = DependencyProperty.Register(DK.B(36465), typeof(LightningChartUltimate), typeof(NE), new PropertyMetadata(null, ChartChanged));
            A = DependencyProperty.Register(DK.B(36476), typeof(SeriesDataCollection), typeof(NE), new PropertyMetadata(null));
            C = DependencyProperty.Register(DK.B(36509), typeof(bool), typeof(NE), new PropertyMetadata(false));
        }

        public NE()
        {
            // The caches and maps are created before DataContextChanged is subscribed, so the
            // handler and anything it triggers never finds them null.
            CreateAreaCache();
            CreateHighLowCache();
            CreatePointLineCache();

            F = new List<object[]>();
            
            G = new Dictionary<ISeriesData, SeriesBaseXY>();
            H = new Dictionary<SeriesBaseXY, ISeriesData>();

            DataContextChanged += new DependencyPropertyChangedEventHandler(BindingAdapter_DataContextChanged);

            // Hidden rather than Collapsed, so in WPF the element still takes part in layout while
            // drawing nothing.
            Visibility = Visibility.Hidden;

        }

        /// <summary>
        /// Only a non-null LightningChartUltimate value starts the replay; setting the chart back
        /// to null does nothing, and later changes go on queuing. The series collection is replayed
        /// first so that the point handlers find their series in G. While replaying, M already
        /// returns the new chart, so the replayed calls are applied and not queued again. Each
        /// cache is cleared after its loop, so no change is applied twice.
        /// </summary>
        static void ChartChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue is LightningChartUltimate)
            {
                // d is always an NE here, because B is registered with NE as its owner type.
                NE ba = d as NE;

                // SeriesData collection changes
                foreach (object[] arr in ba.F)
                {
                    // Each entry stores the sender at index 0 and the event arguments at index 1,
                    // in the order they were queued.
                    ba.seriesCollection_CollectionChanged(arr[0], arr[1] as NotifyCollectionChangedEventArgs);
                }
                ba.F.Clear();

                // Area changes are replayed before high-low and point-line changes, and within
                // each cache in arrival order.
                foreach (object[] arr in ba.areaChangesCache)
                {
                    ba.CollectionChangedAS(arr[0], arr[1] as NotifyCollectionChangedEventArgs);
                }
                ba.areaChangesCache.Clear();

                foreach (object[] arr in ba.highLowChangesCache)
                {
                    ba.CollectionChangedHLS(arr[0], arr[1] as NotifyCollectionChangedEventArgs);
                }
                ba.highLowChangesCache.Clear();

                foreach (object[] arr in ba.pointLineChangesCache)
                {
                    ba.CollectionChangedPLS(arr[0], arr[1] as NotifyCollectionChangedEventArgs);
                }
                ba.pointLineChangesCache.Clear();
            }
        }

        /// <summary>
        /// L is a read-only view of the control's own Visibility.
        /// </summary>
        public Visibility L
        {
            get
            {
                return Visibility;
            }
        }

        /// <summary>
        /// M wraps property B; every handler reads it first and queues its change when it is null.
        /// </summary>
        public LightningChartUltimate M
        {
            get { return GetValue(B) as LightningChartUltimate; }
            set { SetValue(B, value); }
        }

        /// <summary>
        /// For the old collection this unsubscribes the series handler, clears its Parent, detaches
        /// CollectionChangedPLS from each item and clears the binding of A. For a new collection it
        /// sets Parent, replays the collection's stored changes, attaches the handler, replays
        /// stored point-line changes and binds A.
        /// </summary>
        void BindingAdapter_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {      
            // Detach old collection
            if (e.OldValue is SeriesDataCollection)
            {
                SeriesDataCollection temp = e.OldValue as SeriesDataCollection;
                temp.CollectionChanged -= new NotifyCollectionChangedEventHandler(seriesCollection_CollectionChanged);
                temp.Parent = null;

                // foreach casts each item to INotifyCollectionChanged, so an item in the old
                // collection that does not implement it throws InvalidCastException.
                foreach (INotifyCollectionChanged p in temp)
                {
                    p.CollectionChanged -= new NotifyCollectionChangedEventHandler(CollectionChangedPLS);
                }

                BindingOperations.ClearBinding(this, A);
            }

            if (e.NewValue is SeriesDataCollection)
            {
                // Setup series collection parent LCU
                var seriesCollection = e.NewValue as SeriesDataCollection;
                // Parent is set before the stored changes are replayed.
                seriesCollection.Parent = this;

                // Apply old changes ..
                foreach (NotifyCollectionChangedEventArgs p in seriesCollection.B)
                {
                    // Changes stored in seriesCollection.B are applied before the
                    // CollectionChanged handler is attached, and the list is cleared so that a
                    // later reattach does not apply them again. With no chart yet, these replays
                    // land in F.
                    seriesCollection_CollectionChanged(seriesCollection, p);
                }
                seriesCollection.B.Clear();


                seriesCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(seriesCollection_CollectionChanged);

                // Only PointLineSeriesData and PointLineSeriesDateTimeData items have their stored
                // point changes replayed here; items of other types are passed over.
                foreach (ISeriesData data in seriesCollection)
                {
                    // Attach current collections
                    if (data is PointLineSeriesData)
                    {
                        PointLineSeriesData t = data as PointLineSeriesData;

                        // Apply old changes ..
                        foreach (NotifyCollectionChangedEventArgs p in t.A)
                        {
                            // Each replayed change goes through CollectionChangedPLS, so it is
                            // queued in pointLineChangesCache if no chart is set yet.
                            CollectionChangedPLS(data, p);
                        }
                        t.A.Clear();
                    }
                    else if (data is PointLineSeriesDateTimeData)
                    {
                        PointLineSeriesDateTimeData t = data as PointLineSeriesDateTimeData;

                        // Apply old changes ..
                        foreach (NotifyCollectionChangedEventArgs p in t.A)
                        {
                            CollectionChangedPLS(data, p);
                        }
                        t.A.Clear();
                    }

                }

                // With Source set and no Path, the binding gives A the collection object itself.
                Binding binding = new Binding();
                binding.Source = seriesCollection;
                BindingOperations.SetBinding(this, A, binding);
            }
            else
            {
                // A DataContext that is not a SeriesDataCollection leaves A unbound.
                BindingOperations.ClearBinding(this, A);
            }
        }

        #region Series collection changed

        /// <summary>
        /// Translates Add, Remove, Replace and Reset on the series collection into chart series
        /// work, each batch between BeginUpdate and EndUpdate. Move always throws. sender is cast
        /// to SeriesDataCollection, which only the Reset branch uses.
        /// </summary>
        internal void seriesCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var chart = M;
            if (chart == null)
            {
                F.Add(new object[] { sender, e });
                return;
            }
            SeriesDataCollection sdc = sender as SeriesDataCollection;

            ISeriesData item = null;  
            if(e.Action == NotifyCollectionChangedAction.Add)
            {              
                // Adding needs at least one Y axis on the chart, or the method throws before
                // touching the chart.
                if (chart.ViewXY.YAxes.Count < 1) { throw new Exception(DK.B(35770)); }
                chart.BeginUpdate();

                AxisY currentYAxis = null;
                if (chart.ViewXY.YAxes.Count > 0)
                {
                    // The last Y axis as it was before this batch is the template whose range
                    // every new axis copies.
                    currentYAxis = chart.ViewXY.YAxes[chart.ViewXY.YAxes.Count - 1];
                }

                foreach (var p in e.NewItems)
                {
                    item = p as ISeriesData;

                    // Axes are appended until the item's YAxisIndex exists. Example: 2 axes and
                    // YAxisIndex 3 give 3 - 1 = 2 new axes, at indexes 2 and 3. An index that
                    // already exists gives zero or a negative count, and the loop is skipped.
                    var currentAxesCount = chart.ViewXY.YAxes.Count - 1;
                    var newAxesCount = item.YAxisIndex - currentAxesCount;
                    for (int i = 0; i < newAxesCount; ++i)
                    {
                        var axisY = new AxisY(chart.ViewXY);

                        if (currentYAxis == null)
                            currentYAxis = axisY;

                        axisY.Maximum = currentYAxis.Maximum;
                        axisY.Minimum = currentYAxis.Minimum;

                        chart.ViewXY.YAxes.Add(axisY);
                    }

                    // Every series type is bound to XAxes[0] and to the Y axis at the item's
                    // YAxisIndex. G and H are set with the indexer, so adding the same data object
                    // twice replaces its entry in the maps. Any other type throws.
                    switch (item.Type)
                    {
                        // Only point-line data gets CollectionChangedPLS attached and
                        // PointLineOldDataDropped wired to its chart series; sample and stock
                        // series get neither here.
                        case SeriesType.PointLineSeries:
                            (item as System.Collections.Specialized.INotifyCollectionChanged).CollectionChanged += new NotifyCollectionChangedEventHandler(CollectionChangedPLS);

                            PointLineSeries pls = new PointLineSeries(chart.ViewXY, chart.ViewXY.XAxes[0], chart.ViewXY.YAxes[item.YAxisIndex]);
                            pls.OldDataDropped += PointLineOldDataDropped;

                            G[item] = pls;
                            H[pls] = item;
                            chart.ViewXY.PointLineSeries.Add(pls);
                            break;
                        case SeriesType.SampleDataSeries:
                            SampleDataSeries sds = new SampleDataSeries(chart.ViewXY, chart.ViewXY.XAxes[0], chart.ViewXY.YAxes[item.YAxisIndex]);

                            G[item] = sds;
                            H[sds] = item;
                            chart.ViewXY.SampleDataSeries.Add(sds);
                            break;
                        case SeriesType.StockSeries:
                            StockSeries ss = new StockSeries(chart.ViewXY, chart.ViewXY.XAxes[0], chart.ViewXY.YAxes[item.YAxisIndex]);

                            G[item] = ss;
                            H[ss] = item;
                            chart.ViewXY.StockSeries.Add(ss);
                            break;
                        default:
                            throw new Exception(DK.B(35811));
                    }
                }
                
                chart.EndUpdate();    

            
            } else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // For each removed item, CollectionChangedPLS is detached, its chart series is
                // removed from the view and from both maps, and the Y axis at that series'
                // AssignYAxisIndex is removed from the chart.
                chart.BeginUpdate();
                foreach (var p in e.OldItems)
                {
                    // The cast assumes every item in the series collection implements
                    // INotifyCollectionChanged.
                    item = p as ISeriesData;
                    (item as System.Collections.Specialized.INotifyCollectionChanged).CollectionChanged -= new NotifyCollectionChangedEventHandler(CollectionChangedPLS);

                    switch (item.Type)
                    {
                        case SeriesType.PointLineSeries:
                            var pls = G[item] as PointLineSeries;
                            chart.ViewXY.PointLineSeries.Remove(pls);
                            G.Remove(item);
                            H.Remove(pls);

                            chart.ViewXY.YAxes.RemoveAt(pls.AssignYAxisIndex);

                            break;
                        case SeriesType.SampleDataSeries:
                            var sds = G[item] as SampleDataSeries;
                            chart.ViewXY.SampleDataSeries.Remove(sds);
                            G.Remove(item);
                            H.Remove(sds);

                            chart.ViewXY.YAxes.RemoveAt(sds.AssignYAxisIndex);

                            break;
                        case SeriesType.StockSeries:
                            var ss = G[item] as StockSeries;
                            chart.ViewXY.StockSeries.Remove(ss);
                            G.Remove(item);
                            H.Remove(ss);

                            chart.ViewXY.YAxes.RemoveAt(ss.AssignYAxisIndex);

                            break;
                        default:
                            throw new Exception(DK.B(35981));
                    }
                }
                chart.EndUpdate();
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                // Each old item is paired with the new item at the same position in NewItems. The
                // old chart series is replaced by a new one at the same index in its view list, so
                // the series order is kept.
                chart.BeginUpdate();
                foreach (var p in e.OldItems)
                {
                    item = p as ISeriesData;
                    // IndexOf finds the old item's position in OldItems, which is also the
                    // position of its replacement in NewItems.
                    var newItem = e.NewItems[e.OldItems.IndexOf(p)] as ISeriesData;
                    (item as System.Collections.Specialized.INotifyCollectionChanged).CollectionChanged -= new NotifyCollectionChangedEventHandler(CollectionChangedPLS);

                    int index = -1;
                    // A YAxisIndex past the last axis is clamped to the last one on the data
                    // object itself; for example 3 axes and index 5 give index 2. No axes are
                    // added on replace.
                    if (newItem.YAxisIndex >= chart.ViewXY.YAxes.Count)
                    {
                        newItem.YAxisIndex = chart.ViewXY.YAxes.Count - 1;
                    }

                    // Only point-line and stock series can be replaced; any other type throws.
                    // Only the new point-line data gets CollectionChangedPLS and an OldDataDropped
                    // handler.
                    switch (item.Type)
                    {
                        case SeriesType.PointLineSeries:
                            {
                                var pls = G[item] as PointLineSeries;
                                index = chart.ViewXY.PointLineSeries.IndexOf(pls);
                                G.Remove(item);
                                H.Remove(pls);
                                chart.ViewXY.PointLineSeries.Remove(pls);

                                pls = new PointLineSeries(chart.ViewXY, chart.ViewXY.XAxes[0], chart.ViewXY.YAxes[newItem.YAxisIndex]);
                                pls.OldDataDropped += PointLineOldDataDropped;
                                (newItem as System.Collections.Specialized.INotifyCollectionChanged).CollectionChanged += new NotifyCollectionChangedEventHandler(CollectionChangedPLS);
                                chart.ViewXY.PointLineSeries.Insert(index, pls);
                                G[newItem] = pls;
                                H[pls] = newItem;
                                break;
                            }
                        case SeriesType.StockSeries:
                            {
                                var ss = G[item] as StockSeries;
                                index = chart.ViewXY.StockSeries.IndexOf(ss);
                                G.Remove(item);
                                H.Remove(ss);
                                chart.ViewXY.StockSeries.Remove(ss);

                                ss = new StockSeries(chart.ViewXY, chart.ViewXY.XAxes[0], chart.ViewXY.YAxes[newItem.YAxisIndex]);
                                chart.ViewXY.StockSeries.Insert(index, ss);
                                G[newItem] = ss;
                                H[ss] = newItem;
                                break;
                            }
                        default:
                            throw new Exception(DK.B(36151));
                    }
                }
                chart.EndUpdate();
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Remove notify from all data
                foreach (ISeriesData t in sdc)
                {
                    (t as System.Collections.Specialized.INotifyCollectionChanged).CollectionChanged -= new NotifyCollectionChangedEventHandler(CollectionChangedPLS);
                    // On Reset, CollectionChangedPLS is detached from each item the sender holds
                    // now and that item's G entry is removed. H is then emptied and the view's
                    // point-line and stock series lists are cleared.
                    G.Remove(t);
                }
                H.Clear();

                chart.BeginUpdate();
                chart.ViewXY.PointLineSeries.Clear();
                chart.ViewXY.StockSeries.Clear();
                chart.EndUpdate();
            }
            else if (e.Action == NotifyCollectionChangedAction.Move)
            {
                // Moving items in the series collection is not supported and always throws.
                throw new Exception(DK.B(36323));

            }
        }
        #endregion

        #region Points collection changed: HighLowSeries
        void CreateHighLowCache()
        {
            highLowChangesCache = new List<object[]>();
        }

        /// <summary>
        /// Called by the chart when it drops old points. It trims the same number of items from the
        /// front of the data collection, so the data's Count matches series.PointCount. Example:
        /// data with 1200 items and a series holding 1000 points loses its first 200.
        /// </summary>
        void HighLowOldDataDropped(HighLowSeries series, double x1, double x2)
        {
            ISeriesData da = H[series];
            HighLowSeriesData data = da as HighLowSeriesData;

            int totalPoints = series.PointCount;
            int pointsToRemove = data.Count - totalPoints;

            data.RemoveRange(0, pointsToRemove);
        }

        /// <summary>
        /// Mirrors a high-low data collection's changes into its HighLowSeries. Add converts and
        /// appends the points and scrolls to the last one. Remove rebuilds the point array without
        /// the removed points. Reset clears the series. The other actions are ignored.
        /// </summary>
        void CollectionChangedHLS(object sender, NotifyCollectionChangedEventArgs e)
        {
            var chart = M;
            if (chart == null)
            {
                highLowChangesCache.Add(new object[] { sender, e });
                return;
            }

            // The type of the first new item picks the branch, and every item in the batch is cast
            // to that type. An empty NewItems would fail on the index 0 check.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                chart.BeginUpdate();

                int n = e.NewItems.Count;
                double endOfChange = 0;

                ChartHighLowPoint[] points = new ChartHighLowPoint[n];
                HighLowSeries series = null;

                ViewXY view = chart.ViewXY;
                if (e.NewItems[0] is HighLowSeriesPoint)
                {
                    for (int i = 0; i < n; i++)
                    {
                        HighLowSeriesPoint ip = (HighLowSeriesPoint)e.NewItems[i];
                        points[i].X = ip.X;
                        points[i].YHigh = ip.YHigh;
                        points[i].YLow = ip.YLow;
                        // endOfChange ends up as the X of the last item in the batch, and the X
                        // axis is scrolled there so the view follows the newest data.
                        endOfChange = points[i].X;
                    }
                    var data = sender as HighLowSeriesData;
                    series = G[data] as HighLowSeries;

                }
                else if (e.NewItems[0] is HighLowSeriesDateTimePoint)
                {
                    for (int i = 0; i < n; i++)
                    {
                        HighLowSeriesDateTimePoint ip = (HighLowSeriesDateTimePoint)e.NewItems[i];
                        // DateTime X values are converted to axis values by XAxes[0], the same
                        // axis the series were created on.
                        points[i].X = view.XAxes[0].DateTimeToAxisValue(ip.X);
                        points[i].YHigh = ip.YHigh;
                        points[i].YLow = ip.YLow;
                        endOfChange = points[i].X;

                    }
                    var data = sender as HighLowSeriesDateTimeData;
                    series = G[data] as HighLowSeries;
                }

                series.PFC(points, false);

                view.XAxes[0].ScrollPosition = endOfChange;

                chart.EndUpdate();

            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // The series points are walked in order with eLoc pointing at the next expected
                // old item. A point is dropped only if its X, YHigh and YLow all equal that item,
                // so old items must appear in the same order as in the series. Example: points at
                // X 1, 2, 3, 4 with old items at X 2 and 3 leave 1 and 4. An empty series is left
                // as it is.
                ISeriesData dataSender = sender as ISeriesData;

                HighLowSeries series = G[dataSender] as HighLowSeries;

                int N = series.PointCount;
                if (N > 0)
                {
                    chart.BeginUpdate();

                    // remaining is sized on the assumption that every old item matches one point
                    // in the series.
                    ChartHighLowPoint[] remaining = new ChartHighLowPoint[N - e.OldItems.Count];

                    int sLoc = 0; // start loc
                    int eLoc = 0;

                    if (dataSender is HighLowSeriesDateTimeData)
                    {
                        for (int i = 0; i < N; i++)
                        {
                            ChartHighLowPoint p = series.Points[i];

                            if (eLoc < e.OldItems.Count)
                            {
                                // The old item's DateTime becomes its tick count expressed in
                                // seconds; for example 10,000,000 ticks give 1.0.
                                if (p.X == TimeSpan.FromTicks(((HighLowSeriesDateTimePoint)e.OldItems[eLoc]).X.Ticks).TotalSeconds)
                                {
                                    if (p.YHigh == ((HighLowSeriesDateTimePoint)e.OldItems[eLoc]).YHigh)
                                    {
                                        if (p.YLow == ((HighLowSeriesDateTimePoint)e.OldItems[eLoc]).YLow)
                                        {
                                            eLoc++;
                                            continue;
                                        }
                                    }
                                }
                            }

                            remaining[sLoc] = p;
                            sLoc++;
                        }

                    }
                    else if (dataSender is HighLowSeriesData)
                    {
                        for (int i = 0; i < N; i++)
                        {
                            ChartHighLowPoint p = series.Points[i];

                            if (eLoc < e.OldItems.Count)
                            {
                                if (p.X == ((HighLowSeriesPoint)e.OldItems[eLoc]).X)
                                {
                                    if (p.YHigh == ((HighLowSeriesPoint)e.OldItems[eLoc]).YHigh)
                                    {
                                        if (p.YLow == ((HighLowSeriesPoint)e.OldItems[eLoc]).YLow)
                                        {
                                            eLoc++;
                                            continue;
                                        }
                                    }
                                }
                            }

                            remaining[sLoc] = p;
                            sLoc++;
                        }

                    }

                    // The rebuilt array replaces the series' points in one assignment.
                    series.Points = remaining;

                    chart.EndUpdate();
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Both data types just clear their mapped series; the first branch returns early,
                // and the second reaches the end of the method.
                if (sender is HighLowSeriesData)
                {
                    chart.BeginUpdate();
                    var r = G[sender as HighLowSeriesData] as HighLowSeries;
                    r.Clear();
                    chart.EndUpdate();
                    return;
                }
                else if (sender is HighLowSeriesDateTimeData)
                {
                    chart.BeginUpdate();
                    HighLowSeries s = G[sender as HighLowSeriesDateTimeData] as HighLowSeries;
                    s.Clear();
                    chart.EndUpdate();
                }
            }
        }

        #endregion

        #region Points collection changed: PointLineSeries
        void CreatePointLineCache()
        {
            pointLineChangesCache = new List<object[]>();
        }

        /// <summary>
        /// Trims the front of the point-line data so its Count equals the series' PointCount after
        /// the chart drops old points; data with 500 items and a series of 450 points lose their
        /// first 50.
        /// </summary>
        void PointLineOldDataDropped(PointLineSeries series, double x1, double x2)
        {
            ISeriesData da = H[(SeriesBaseXY)series];
            PointLineSeriesData dpls = da as PointLineSeriesData;

            int totalPoints = series.PointCount;
            int pointsToRemove = dpls.Count - totalPoints;

            dpls.RemoveRange(0, pointsToRemove);
        }

        /// <summary>
        /// Same flow as CollectionChangedHLS, with points of X and Y only. Add uses AddPoints and
        /// scrolls XAxes[0] to the last new X. Remove matches on X and Y.
        /// </summary>
        void CollectionChangedPLS(object sender, NotifyCollectionChangedEventArgs e)
        {
            var chart = M;
            if (chart == null)
            {
                pointLineChangesCache.Add(new object[] { sender, e });
                return;
            }

            // As in the high-low handler, the first new item's type decides how every item in the
            // batch is cast and converted.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                chart.BeginUpdate();

                int n = e.NewItems.Count;
                double endOfChange = 0;

                SeriesPoint[] points = new SeriesPoint[n];
                PointLineSeries series = null;

                ViewXY view = chart.ViewXY;
                if (e.NewItems[0] is PointLineSeriesPoint)
                {
                    for (int i = 0; i < n; i++)
                    {
                        PointLineSeriesPoint ip = (PointLineSeriesPoint)e.NewItems[i];
                        points[i].X = ip.X;
                        points[i].Y = ip.Y;
                        endOfChange = points[i].X;
                    }
                    var data = sender as PointLineSeriesData;
                    series = G[data] as PointLineSeries;

                }
                else if (e.NewItems[0] is PointLineSeriesDateTimePoint)
                {
                    for (int i = 0; i < n; i++)
                    {
                        PointLineSeriesDateTimePoint ip = (PointLineSeriesDateTimePoint)e.NewItems[i];
                        points[i].X = view.XAxes[0].DateTimeToAxisValue(ip.X);
                        points[i].Y = ip.Y;
                        endOfChange = points[i].X;

                    }
                    var data = sender as PointLineSeriesDateTimeData;
                    series = G[data] as PointLineSeries;
                }

                series.AddPoints(points, false);

                view.XAxes[0].ScrollPosition = endOfChange;

                chart.EndUpdate();

            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Removal keeps the series order and drops a point only when it equals the next
                // old item in sequence. This relies on OldItems listing the removed points in
                // series order.
                ISeriesData dataSender = sender as ISeriesData;

                PointLineSeries series = G[dataSender] as PointLineSeries;

                int N = series.PointCount;
                if (N > 0)
                {
                    chart.BeginUpdate();

                    SeriesPoint[] remaining = new SeriesPoint[N - e.OldItems.Count];

                    int sLoc = 0; // start loc
                    int eLoc = 0;

                    if (dataSender is PointLineSeriesDateTimeData)
                    {
                        for (int i = 0; i < N; i++)
                        {
                            SeriesPoint p = series.Points[i];

                            if (eLoc < e.OldItems.Count)
                            {
                                // DateTime old items are compared through their ticks converted to
                                // seconds, as in the high-low handler.
                                if (p.X == TimeSpan.FromTicks(((PointLineSeriesDateTimePoint)e.OldItems[eLoc]).X.Ticks).TotalSeconds)
                                {
                                    if (p.Y == ((PointLineSeriesDateTimePoint)e.OldItems[eLoc]).Y)
                                    {
                                        eLoc++;
                                        continue;
                                    }
                                }
                            }

                            remaining[sLoc] = p;
                            sLoc++;
                        }

                    }
                    else if (dataSender is PointLineSeriesData)
                    {
                        for (int i = 0; i < N; i++)
                        {
                            SeriesPoint p = series.Points[i];

                            if (eLoc < e.OldItems.Count)
                            {
                                if (p.X == ((PointLineSeriesPoint)e.OldItems[eLoc]).X)
                                {
                                    if (p.Y == ((PointLineSeriesPoint)e.OldItems[eLoc]).Y)
                                    {
                                        eLoc++;
                                        continue;
                                    }
                                }
                            }

                            remaining[sLoc] = p;
                            sLoc++;
                        }

                    }

                    series.Points = remaining;

                    chart.EndUpdate();
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // The two checks are independent ifs; a sender of either data type clears the
                // PointLineSeries mapped to it in G.
                if (sender is PointLineSeriesData)
                {
                    chart.BeginUpdate();
                    (G[sender as PointLineSeriesData] as PointLineSeries).Clear();
                    chart.EndUpdate();
                }
                if (sender is PointLineSeriesDateTimeData)
                {
                    chart.BeginUpdate();
                    (G[sender as PointLineSeriesDateTimeData] as PointLineSeries).Clear();
                    chart.EndUpdate();
                }
            }
        }

        #endregion

        #region Points collection changed: AreaSeries
        void CreateAreaCache()
        {
            areaChangesCache = new List<object[]>();
        }

        /// <summary>
        /// After the chart drops old area points, the same count is removed from the front of the
        /// data collection, bringing its Count to the series' PointCount.
        /// </summary>
        void AreaOldDataDropped(AreaSeries series, double x1, double x2)
        {
            ISeriesData da = H[(SeriesBaseXY)series];
            AreaSeriesData das = da as AreaSeriesData;

            int totalPoints = series.PointCount;
            int toRemove = das.Count - totalPoints;

            das.RemoveRange(0, toRemove);
        }

        /// <summary>
        /// Same flow as the other point handlers for area data. Add converts X and Y, hands the
        /// points to series.PFC and scrolls to the last X. Remove rebuilds the point array in
        /// order. Reset clears the series.
        /// </summary>
        void CollectionChangedAS(object sender, NotifyCollectionChangedEventArgs e)
        {
            var chart = M;
            if (chart == null)
            {
                areaChangesCache.Add(new object[] { sender, e });
                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                chart.BeginUpdate();

                int n = e.NewItems.Count;
                double endOfChange = 0;

                ChartAreaPoint[] points = new ChartAreaPoint[n];
                AreaSeries series = null;

                ViewXY view = chart.ViewXY;
                // The first new item decides whether X values are taken as they are or converted
                // from DateTime by XAxes[0].
                if (e.NewItems[0] is AreaSeriesPoint)
                {
                    for (int i = 0; i < n; i++)
                    {
                        AreaSeriesPoint ip = (AreaSeriesPoint)e.NewItems[i];
                        points[i].X = ip.X;
                        points[i].Y = ip.Y;
                        endOfChange = points[i].X;
                    }
                    var data = sender as AreaSeriesData;
                    series = G[data] as AreaSeries;

                }
                else if (e.NewItems[0] is AreaSeriesDateTimePoint)
                {
                    for (int i = 0; i < n; i++)
                    {
                        AreaSeriesDateTimePoint ip = (AreaSeriesDateTimePoint)e.NewItems[i];
                        points[i].X = view.XAxes[0].DateTimeToAxisValue(ip.X);
                        points[i].Y = ip.Y;
                        endOfChange = points[i].X;

                    }
                    var data = sender as AreaSeriesDateTimeData;
                    series = G[data] as AreaSeries;
                }

                series.PFC(points, false);

                view.XAxes[0].ScrollPosition = endOfChange;

                chart.EndUpdate();

            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // A point is kept unless its X and Y equal the next old item still unmatched, so
                // the removed items must arrive in series order.
                ISeriesData dataSender = sender as ISeriesData;

                AreaSeries series = G[dataSender] as AreaSeries;

                int N = series.PointCount;
                if (N > 0)
                {
                    chart.BeginUpdate();

                    ChartAreaPoint[] remaining = new ChartAreaPoint[N - e.OldItems.Count];

                    int sLoc = 0; // start loc
                    int eLoc = 0;

                    if (dataSender is AreaSeriesDateTimeData)
                    {
                        for (int i = 0; i < N; i++)
                        {
                            ChartAreaPoint p = series.Points[i];

                            if (eLoc < e.OldItems.Count)
                            {
                                // The DateTime of the old item is reduced to total seconds from
                                // its ticks before it is compared with the stored X.
                                if (p.X == TimeSpan.FromTicks(((AreaSeriesDateTimePoint)e.OldItems[eLoc]).X.Ticks).TotalSeconds)
                                {
                                    if (p.Y == ((AreaSeriesDateTimePoint)e.OldItems[eLoc]).Y)
                                    {
                                        eLoc++;
                                        continue;
                                    }
                                }
                            }

                            remaining[sLoc] = p;
                            sLoc++;
                        }

                    }
                    else if (dataSender is AreaSeriesData)
                    {
                        for (int i = 0; i < N; i++)
                        {
                            ChartAreaPoint p = series.Points[i];

                            if (eLoc < e.OldItems.Count)
                            {
                                if (p.X == ((AreaSeriesPoint)e.OldItems[eLoc]).X)
                                {
                                    if (p.Y == ((AreaSeriesPoint)e.OldItems[eLoc]).Y)
                                    {
                                        eLoc++;
                                        continue;
                                    }
                                }
                            }

                            remaining[sLoc] = p;
                            sLoc++;
                        }

                    }

                    series.Points = remaining;

                    chart.EndUpdate();
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // The early return makes the two type checks exclusive; each one clears the
                // AreaSeries mapped to the sender.
                if (sender is AreaSeriesData)
                {
                    chart.BeginUpdate();
                    (G[sender as AreaSeriesData] as AreaSeries).Clear();
                    chart.EndUpdate();
                    return;
                }
                if (sender is AreaSeriesDateTimeData)
                {
                    chart.BeginUpdate();
                    (G[sender as AreaSeriesDateTimeData] as AreaSeries).Clear();
                    chart.EndUpdate();
                }
            }
        }

        #endregion
    }
}
