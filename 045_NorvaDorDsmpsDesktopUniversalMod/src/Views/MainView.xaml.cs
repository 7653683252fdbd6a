/*
 * Builds the main universal-module view: it keeps one tab per model page and per ASCII log in sync
 * with the view model, and drives the monitoring chart. The constructor hands chart callbacks to
 * the view model and its model, subscribes to page and log collection changes, and only then calls
 * Start. Every collection change reruns SetUp, which rebuilds the page and log tabs and keeps
 * other tabs in place. The model pushes series setup, new points and visibility changes through
 * the callbacks, and the view model asks for a base64 JPEG of the chart through the screenshot
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Data;
using NorvaDor.Dsmps.Common.Logger;
using NorvaDor.Dsmps.Desktop.Infrastructure.Utils;
using NorvaDor.Dsmps.Desktop.Infrastructure.View;
using NorvaDor.Dsmps.Desktop.UniversalModule.ViewModels;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Arction.Wpf.BindableCharting.SeriesXY;
using Microsoft.Practices.Unity;
using NorvaDor.Dsmps.Desktop.UniversalModule.Models;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.Views;

/// <summary>
/// Interaction logic for MainView.xaml
/// </summary>
public partial class MainView : BaseView
{
    private IApplicationLogger Logger { get; }
    private readonly IUnityContainer _unityContainer;

    public MainView(MainViewModel vm, IApplicationLogger logger, IUnityContainer unityContainer)
    {
        InitializeComponent();
        DataContext = vm;

        Logger = logger;
        _unityContainer = unityContainer;

        // The chart starts with no series until ConfigInputPointsCallback supplies them; the tweak
        // call is wrapped in BeginUpdate/EndUpdate so the chart applies it in one batch.
        universalModuleMonitoringTab.lightningChartMonitoring.ViewXY.PointLineSeries = [];
        universalModuleMonitoringTab.lightningChartMonitoring.BeginUpdate();
        universalModuleMonitoringTab.lightningChartMonitoring.TweakDisablePresent();
        universalModuleMonitoringTab.lightningChartMonitoring.EndUpdate();

        // Callbacks and handlers are wired before vm.Start, so anything Start triggers already
        // finds them set.
        vm.TakeScreenshotMonitoringCallback = TakeScreenshotMonitoringCallback;
        vm.Model.ConfigInputPointsCallback = ConfigInputPointsCallback;
        vm.Model.AddInputPointsCallback = AddInputPointsCallback;
        vm.Model.ChangeInputPointsPlotCallback = ChangeInputPointsPlotCallback;
        vm.ClearMonitoringEvent += Vm_ClearMonitoringEvent;

        vm.Model.Pages.CollectionChanged += SetUpPages;
        vm.Model.Pages.PageNamePropertyChanged += SetUpPages;
        vm.Model.AsciiLogs.CollectionChanged += SetUpAsciiLogs;

        vm.Start();
    }

    /// <summary>
    /// Dispatcher.Invoke runs the buffer clear on the view's UI thread and blocks the raiser until
    /// it finishes.
    /// </summary>
    private void Vm_ClearMonitoringEvent(object sender, EventArgs e)
    {
        Dispatcher.Invoke(() => universalModuleMonitoringTab.ClearMonitoringBuffer());
    }

    private void SetUpPages(object sender, PropertyChangedEventArgs e)
    {
        SetUp();
    }

    private void SetUpPages(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        SetUp();
    }

    private void SetUpAsciiLogs(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        SetUp();
    }

    /// <summary>
    /// The tabs fall into deleted pages, renamed pages, kept pages and kept ASCII logs, and all
    /// four groups are taken out of the TabControl. Renamed tabs are retitled, missing tabs are
    /// created, and the rebuilt tabs are inserted at the front. Tabs of any other kind stay where
    /// they are.
    /// </summary>
    private void SetUp()
    {
        var vm = (MainViewModel)DataContext;
        var tabItemsToClear = new List<TabItem>();
        var tabItemsToRename = new List<TabItem>();
        var pageTabItemsToLeave = new List<TabItem>();
        var asciiLogTabItemsToLeave = new List<TabItem>();
        // This remembers the tab that was selected before the rebuild, so the selection can be
        // restored at the end.
        var selectedTab = TabControll.Items[TabControll.SelectedIndex] as TabItem;

        foreach (TabItem tabItem in TabControll.Items)
        {
            var title = GetTabTitle(tabItem);
            switch (tabItem.Content)
            {
                // A page tab whose title is no longer a page is renamed if Pages.Contained still
                // recognises the title, and is discarded otherwise.
                case MainTab when !vm.Model.Pages.Contains(title):
                    {
                        if (vm.Model.Pages.Contained(title))
                        {
                            tabItemsToRename.Add(tabItem);
                            break;
                        }

                        tabItemsToClear.Add(tabItem);
                        break;
                    }
                case MainTab:
                    pageTabItemsToLeave.Add(tabItem);
                    break;
                case AsciiLogTab:
                    asciiLogTabItemsToLeave.Add(tabItem);
                    break;
                default:
                    break;
            }
        }

        // Kept and renamed tabs are removed as well, so that they can be re-inserted in the new
        // order together with the newly created tabs.
        foreach (var tabItemToClear in tabItemsToClear.Concat(tabItemsToRename).Concat(pageTabItemsToLeave).Concat(asciiLogTabItemsToLeave))
        {
            TabControll.Items.Remove(tabItemToClear);
        }

        foreach (var existingTabItem in tabItemsToRename)
        {
            // GetByOldName maps the tab's former title to the renamed page, and both the header
            // text and MainTab.PageName take the new name.
            var page = vm.Model.Pages.GetByOldName(GetTabTitle(existingTabItem));
            ((TextBlock)((Border)existingTabItem.Header).Child).Text = page.Name;
            ((MainTab)existingTabItem.Content).PageName = page.Name;
            pageTabItemsToLeave.Add(existingTabItem);
        }

        // Each page reuses the tab whose title equals its name, or gets a fresh tab, so the result
        // holds exactly one tab per page in model order.
        var pageTabItems = vm.Model.Pages.Select(page => new
        {
            page,
            existingTabItem = pageTabItemsToLeave.FirstOrDefault(t => GetTabTitle(t).Equals(page.Name))
        }).Select(a => a.existingTabItem ?? CreatePageTabItem(a.page.Name)).ToList();
        pageTabItems.Sort(TabItemDescComparisonMethod);
        // ASCII log tabs are matched by identity, not by title: a tab is reused when its header
        // TextBlock's Text binding has that log object as its Source.
        var asciiLogTabItems = vm.Model.AsciiLogs.Select(asciiLog => new
        {
            asciiLog,
            existingTabItem = asciiLogTabItemsToLeave.FirstOrDefault(t => t.Header is Border { Child: TextBlock tb } && Equals(BindingOperations.GetBinding(tb, TextBlock.TextProperty)?.Source, asciiLog))
        }).Select(a => a.existingTabItem ?? CreateAsciiLogTabItem(a.asciiLog)).ToList();
        // Inserting at index 0 reverses the sequence, so the logs are reversed here to end up in
        // model order, for example [L1,L2] becomes [L2,L1] and is inserted as L1,L2.
        asciiLogTabItems.Reverse();

        // If tabs were created, the first new page tab is selected, or failing that the first new
        // log tab; otherwise the previous selection is kept.
        if (pageTabItems.Count > pageTabItemsToLeave.Count)
        {
            selectedTab = pageTabItems.First(p => !pageTabItemsToLeave.Contains(p));
        }
        else if (asciiLogTabItems.Count > asciiLogTabItemsToLeave.Count)
        {
            selectedTab = asciiLogTabItems.First(p => !asciiLogTabItemsToLeave.Contains(p));
        }

        // For example, pages sorted to [B,A] and logs [L2,L1] are inserted L2, L1, B, A, each at
        // index 0, giving A, B, L1, L2 followed by the untouched tabs.
        foreach (var tabItem in asciiLogTabItems.Concat(pageTabItems))
        {
            TabControll.Items.Insert(0, tabItem);
        }

        // The previously selected tab may have been deleted, so it is reselected only when it is
        // still present.
        if (TabControll.Items.Contains(selectedTab))
            TabControll.SelectedItem = selectedTab;
    }

    /// <summary>
    /// The arguments are swapped to sort titles in descending ordinal order, so "Page2" sorts
    /// before "Page10" and, once reversed by the inserts, the tabs read "Page10", "Page2".
    /// </summary>
    private int TabItemDescComparisonMethod(TabItem item1, TabItem item2)
    {
        return String.Compare(GetTabTitle(item2), GetTabTitle(item1), StringComparison.Ordinal);
    }

    /// <summary>
    /// Headers that are not a Border holding a TextBlock give an empty title.
    /// </summary>
    private string GetTabTitle(TabItem tab)
    {
        return tab.Header is Border header && header.Child is TextBlock title ? title.Text : string.Empty;
    }

    private TabItem CreatePageTabItem(string title)
    {
        return new TabItem
        {
            Style = FindResource("TabItemCustomizedStyle") as System.Windows.Style,
            Header = new Border
            {
                Style = (System.Windows.Style)FindResource("tabItemBorderStyle"),
                Child = new TextBlock
                {
                    Style = (System.Windows.Style)FindResource("tabItemTextBlockStyle"),
                    Text = title,
                },
            },
            Content = new MainTab
            {
                PageName = title,
            },
        };
    }

    /// <summary>
    /// The header text is bound to the log's Name, so renames show without a rebuild, and SetUp
    /// relies on this binding's Source to find the tab again.
    /// </summary>
    private TabItem CreateAsciiLogTabItem(AsciiLog asciiLog)
    {
        var binding = new Binding("Name") { Source = asciiLog };
        var textBlock = new TextBlock
        {
            Style = (System.Windows.Style)FindResource("tabItemTextBlockStyle"),
        };
        textBlock.SetBinding(TextBlock.TextProperty, binding);

        var asciiLogTab = _unityContainer.Resolve<AsciiLogTab>();
        asciiLogTab.SetModel(asciiLog);

        return new TabItem
        {
            Style = FindResource("TabItemCustomizedStyle") as System.Windows.Style,
            Header = new Border
            {
                Style = (System.Windows.Style)FindResource("tabItemBorderStyle"),
                Child = textBlock,
            },
            Content = asciiLogTab,
        };
    }

    /// <summary>
    /// Selects the monitoring tab on the UI thread, then captures the chart's screen area as a JPEG
    /// and returns it base64-encoded, or an empty string if any step throws.
    /// </summary>
    private string TakeScreenshotMonitoringCallback()
    {
        try
        {
            bool wasSelected = true;
            Dispatcher.Invoke(() => {
                wasSelected = MonitoringTabItem.IsSelected;
                MonitoringTabItem.IsSelected = true;
            });

            // When the tab was just switched to, the empty Invoke waits for pending dispatcher
            // work and the one-second sleep gives the chart time to render before capture.
            if (!wasSelected)
            {
                Dispatcher.Invoke(() => {});
                Thread.Sleep(1000);
            }

            return Dispatcher.Invoke(() =>
            {
                var tab = universalModuleMonitoringTab.lightningChartMonitoring;
                var pointScreen = tab.PointToScreen(new Point(0,0));
                // PointToScreen gives the chart's top-left corner in screen pixels, and the
                // capture covers the chart's ActualWidth by ActualHeight from there.
                var screenshot = Screenshot.TakeScreenshot((int)pointScreen.X, (int)pointScreen.Y, (int)tab.ActualWidth, (int)tab.ActualHeight);

                using (var memoryStream = new MemoryStream())
                {
                    screenshot.Save(memoryStream, ImageFormat.Jpeg);

                    return Convert.ToBase64String(memoryStream.ToArray());
                }
            });
        }
        catch
        {
            // ignored
        }

        return string.Empty;
    }

    /// <summary>
    /// The chart's series are replaced by the given list, and a null list simply leaves the chart
    /// with no series.
    /// </summary>
    private void ConfigInputPointsCallback(List<PointLineSeries> series)
    {
        Logger.Debug("Universal module: Config input points callback");

        var view = universalModuleMonitoringTab.lightningChartMonitoring.ViewXY;
        view?.PointLineSeries?.Clear();
        if (series != null)
        {
            view?.PointLineSeries?.AddRange(series);
        }
    }

    private void AddInputPointsCallback(List<SeriesPointCollection> points)
    {
        // Nothing happens when the batch is null or empty, or when its first collection is null or
        // empty.
        if (points?.Count is 0 or null || points[0]?.Count is 0 or null) return;

        var lineSeriesCollection = universalModuleMonitoringTab.lightningChartMonitoring.ViewXY.PointLineSeries;

        // The trim threshold is the first new point's X minus the buffer length: with X 500 and
        // length 100, points before X 400 are deleted from every series.
        var oldX = points[0][0].X - ((MainViewModel)DataContext).Model.MaxMonitorBufferLength.Value;

        Parallel.ForEach(lineSeriesCollection, (s) => s.DeletePointsBeforeX(oldX));

        FeedNewDataToChart(points);
    }

    /// <summary>
    /// points[i] feeds series i, so the batch needs at least as many collections as the chart has
    /// series, and the X axis then scrolls to the last X of the first collection.
    /// </summary>
    private void FeedNewDataToChart(IList<SeriesPointCollection> points)
    {
        var lineSeriesCollection = universalModuleMonitoringTab.lightningChartMonitoring.ViewXY.PointLineSeries;

        for (var i = 0; i < lineSeriesCollection.Count; i++)
            lineSeriesCollection[i].Points.AddRange(points[i]);
        universalModuleMonitoringTab.lightningChartMonitoring.ViewXY.XAxes[0].ScrollPosition =
            points[0].Last().X;
    }

    /// <summary>
    /// Shows or hides the line of the series at seriesOrdinal, inside BeginUpdate/EndUpdate so the
    /// chart applies the change in one batch.
    /// </summary>
    private void ChangeInputPointsPlotCallback(int seriesOrdinal, Boolean plot)
    {
        Logger.Debug("Universal module: Change input points plot callback");

        universalModuleMonitoringTab.lightningChartMonitoring.BeginUpdate();

        universalModuleMonitoringTab.lightningChartMonitoring.ViewXY.PointLineSeries[seriesOrdinal].LineVisible = plot;

        universalModuleMonitoringTab.lightningChartMonitoring.EndUpdate();
    }
}
