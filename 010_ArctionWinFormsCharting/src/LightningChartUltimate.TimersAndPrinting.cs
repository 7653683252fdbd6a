namespace Arction.WinForms.Charting
{
    using System;
#pragma warning disable CA1303
    using System.Diagnostics;
#pragma warning restore CA1303
    using System.Threading;
    using System.Windows.Forms;

    using Arction.WinForms.Charting.Titles;
    using Arction.WinForms.Charting.Views;
    using Arction.WinForms.Charting.Views.View3D;
    using Arction.WinForms.Charting.Views.ViewPie3D;
    using Arction.WinForms.Charting.Views.ViewPolar;
    using Arction.WinForms.Charting.Views.ViewSmith;
    using Arction.WinForms.Charting.Views.ViewXY;
    using Arction.RenderingDefinitions;

    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : UserControl, IChartNode, A.JE
    {
        #region Methods

#pragma warning disable CA1502
        /// <summary>
        /// Checks the chart parts for changes and updates the chart when needed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void ZPC(object sender, EventArgs e)
        {
            // This accumulates changes from every part, so the chart redraws at most once per
            // tick.
            bool flag = false;
            if (this.m_fillBackground != null &&
                this.m_fillBackground.YEC(this))
            {
                flag |= true;
            }

            if (this.m_title != null)
            {
                // A title change also calls PLC, in addition to marking the chart for redraw.
                var flag2 = this.m_title.YEC(this);
                flag |= flag2;
                if (flag2)
                {
                    this.PLC();
                }
            }

#pragma warning disable IDE0019 // Use pattern matching
            // Only the active view is polled. Views of other types are not checked, even when they
            // exist.
            if (this.m_chartType == ActiveView.ViewPie3D && this.m_viewPie3D != null)
            {
                if (this.m_viewPie3D.YEC(this))
                {
                    flag |= true;
                }
            }
#pragma warning restore IDE0019 // Use pattern matching

#pragma warning disable IDE0019 // Use pattern matching
            if (this.m_chartType == ActiveView.View3D && this.m_view3D != null)
            {
                if (this.m_view3D.YEC(this))
                {
                    flag |= true;
                }

                // EGC is checked separately from YEC, and either one forces a redraw.
                if (this.m_view3D.EGC())
                {
                    flag |= true;
                }
            }
#pragma warning restore IDE0019 // Use pattern matching

            if (this.m_chartType == ActiveView.ViewPolar && this.m_viewPolar != null)
            {
                if (this.m_viewPolar.YEC(this))
                {
                    flag |= true;
                }

                if (this.m_viewPolar.EGC())
                {
                    flag |= true;
                }
            }

            if (this.m_chartType == ActiveView.ViewSmith && this.m_viewSmith != null)
            {
                if (this.m_viewSmith.YEC(this))
                {
                    flag |= true;
                }

                if (this.m_viewSmith.EGC())
                {
                    flag |= true;
                }
            }

            if (this.m_chartType == ActiveView.ViewXY && this.m_viewXY != null)
            {
                if (this.m_viewXY.YEC(this))
                {
                    flag |= true;
                }
            }

            // DG is raised before the render options check and lowered after it, under the same TE
            // lock that IQC uses to save, zero and restore DG. Both changes must stay paired and
            // locked.
            object obj = this.TE;
            bool flag4 = false;
            try
            {
                Monitor.Enter(obj, ref flag4);
                this.DG++;
            }
            finally
            {
                if (flag4)
                {
                    Monitor.Exit(obj);
                }
            }

            if (this.m_renderOptions != null)
            {
                if (this.m_renderOptions.YEC(this))
                {
                    flag |= true;
                }
            }

            obj = this.TE;
            flag4 = false;
            try
            {
                Monitor.Enter(obj, ref flag4);
                this.DG--;
            }
            finally
            {
                if (flag4)
                {
                    Monitor.Exit(obj);
                }
            }

            if (this.m_listHorizontalScrollBars != null)
            {
                // A change in the number of scroll bars counts as a change even when every
                // remaining bar reports none, for example after a bar is removed.
                if (this.m_listHorizontalScrollBars.Count != this.EB)
                {
                    flag |= true;
                }

                foreach (HorizontalScrollBar horizontalScrollBar in this.m_listHorizontalScrollBars)
                {
                    if (horizontalScrollBar != null)
                    {
                        // Using |= always evaluates the right side, so YEC runs on every bar on
                        // every tick, even after flag is already set.
                        flag |= horizontalScrollBar.YEC(this);
                    }
                }

                // This count is stored for comparison on the next tick.
                this.EB = this.m_listHorizontalScrollBars.Count;
            }

            if (this.m_listVerticalScrollBars != null)
            {
                if (this.m_listVerticalScrollBars.Count != this.FB)
                {
                    flag |= true;
                }

                foreach (VerticalScrollBar verticalScrollBar in this.m_listVerticalScrollBars)
                {
                    if (verticalScrollBar != null)
                    {
                        flag |= verticalScrollBar.YEC(this);
                    }
                }

                this.FB = this.m_listVerticalScrollBars.Count;
            }

#pragma warning disable IDE0019 // Use pattern matching
            // This check runs whatever the active view type is. A change in the visible series
            // count resets the auto label locator and forces a redraw. The new count is stored
            // every tick.
            if (this.m_viewXY != null)
            {
                // Detect visible series count change.
                var countVisible_New = this.m_viewXY.MND();
                if (this.m_viewXY.m_iCountVisibleSeries != countVisible_New)
                {
                    // Mark Auto label locator to be reset.
                    this.m_viewXY.m_autoLabelLocator.DID();
                    flag |= true;
                }
                this.m_viewXY.m_iCountVisibleSeries = countVisible_New;
            }
#pragma warning restore IDE0019 // Use pattern matching

            // Pending errors are reported before the early return below, so they go out even on
            // ticks when nothing changed. The fields are then cleared so each error is reported
            // once.
            if (this.m_bTimeredErrorPending)
            {
                this.OPC(this.m_enumTimeredErrorType, this.ED, this.PD, "", this.m_bThrowTimeredError, null);
                this.ED = null;
                this.PD = "";
                this.m_bTimeredErrorPending = false;
            }

            // The redraw happens only when at least one part reported a change.
            if (!flag)
            {
                return;
            }

            this.ULC();
        }
#pragma warning restore CA1502

        /// <summary>
        /// Reports a pending timered error.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void AQC(object sender, EventArgs e)
        {
            if (this.m_bDisposing)
            {
                return;
            }

            // With no error pending, the TD timer is stopped so it stops firing.
            if (this.ED == null)
            {
                this.TD.Stop();
                return;
            }

            // The error is reported and cleared, and the timer keeps running. The next tick finds
            // ED null and stops the timer.
            this.OPC(this.m_enumTimeredErrorType, this.ED, this.PD, "", this.m_bThrowTimeredError, null);
            this.ED = null;
            this.PD = "";
        }

        /// <summary>
        /// Handles the elapsed event of the repaint timer.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void BQC(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The timer arguments are not passed on, because CQC does not use them.
            this.CQC(null, null);
        }

        /// <summary>
        /// Repaints the chart after a rendering failure.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void CQC(object sender, EventArgs e)
        {
            if (this.m_bDisposing)
            {
                return;
            }

            try
            {
                if (this.ZE == LightningChartUltimate.HC.I || this.ZE == LightningChartUltimate.HC.J)
                {
                    this.RD.Stop();
                    this.YE = true;
                    this.FullRepaint();
                }
            }
            catch
            {
                this.BPC(true);
                this.ZE = LightningChartUltimate.HC.K;
            }
        }

        /// <summary>
        /// Gets the current modifier keys.
        /// </summary>
        /// <returns>
        /// The <see cref="Keys"/>.
        /// </returns>
        internal Keys DQC()
        {
            return ModifierKeys;
        }

        /// <summary>
        /// Gets the current modifier keys in chart format.
        /// </summary>
        /// <returns>
        /// The <see cref="A.NB"/>.
        /// </returns>
        internal A.NB EQC()
        {
            return ExtensionsClass.K(ModifierKeys);
        }

        /// <summary>
        /// Checks that a render device is available.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool FQC()
        {
            // Options are tested for null first because the next check reads from them. Each
            // failure logs a warning with the current stack trace and returns false, so callers do
            // nothing.
            if (this.m_renderOptions == null)
            {
                this.GJC(MessageSeverity.Warning, MessageType.MissingRenderDevice, this, A.HM.C(19921), new StackTrace().ToString(), false, null);
                return false;
            }

            if (this.m_renderOptions.m_deviceType == RendererDeviceType.None)
            {
                this.GJC(MessageSeverity.Warning, MessageType.MissingRenderDevice, this, A.HM.C(20193), new StackTrace().ToString(), false, null);
                return false;
            }

            if (this.m_rd == null)
            {
                this.GJC(MessageSeverity.Warning, MessageType.MissingRenderDevice, this, A.HM.C(20671), new StackTrace().ToString(), false, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets whether the draw timer is running.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool GQC()
        {
            // With no draw timer, the timer is reported as not running.
            if (this.m_tDrawTimer == null)
            {
                return false;
            }

            return this.m_tDrawTimer.Enabled;
        }

        /// <summary>
        /// Gets the chart update type.
        /// </summary>
        /// <returns>
        /// The <see cref="ChartUpdateTypes"/>.
        /// </returns>
        private ChartUpdateTypes HQC()
        {
            // With no render options, the update type defaults to Sync.
            if (this.m_renderOptions == null)
            {
                return ChartUpdateTypes.Sync;
            }

            return this.m_renderOptions.UpdateType;
        }

        /// <summary>
        /// Opens a print preview with the default viewer.
        /// </summary>
        public void PrintPreview()
        {
            if (!this.FQC())
            {
                return;
            }

            var printerPrinter = new A.AJ(this, null, null, false, this.HQC(), this.GQC());
            // The handler is attached to HJ while the modal dialog is open. It is detached before
            // Dispose, so HJ no longer reaches the disposed previewer.
            this.HJ += printerPrinter.UB;
            printerPrinter.ShowDialog();
            this.HJ -= printerPrinter.UB;
            printerPrinter.Dispose();
        }

        /// <summary>
        /// Opens a print preview with the default viewer.
        /// </summary>
        /// <param name="header">
        /// Header.
        /// </param>
        /// <param name="footer">
        /// Footer.
        /// </param>
        /// <param name="autoCloseAfterPrint">
        /// Auto close after print.
        /// </param>
        public void PrintPreview(string header, string footer, bool autoCloseAfterPrint)
        {
            if (!this.FQC())
            {
                return;
            }

            var printerPrinter = new A.AJ(this, header, footer, autoCloseAfterPrint, this.HQC(), this.GQC());
            this.HJ += printerPrinter.UB;
            printerPrinter.ShowDialog();
            this.HJ -= printerPrinter.UB;
            printerPrinter.Dispose();
        }

        /// <summary>
        /// Prints chart with Windows print dialog.
        /// </summary>
        public void Print()
        {
            // Print with default arguments.
            this.Print(ImageType.Raster, false, false, false, null, null, true, new System.Windows.Forms.Padding(-1));
        }

        /// <summary>
        /// Sets PrinterSetup page settings.
        /// </summary>
        /// <param name="reset">
        /// If true, the page settings are reset. If false, the page setup reflects the last PageSetup settings used.
        /// </param>
        /// <param name="print">
        /// If true, chart is printed after old page settings are set.
        /// </param>
        public void PrintWithPageSetup(bool reset, bool print)
        {
            if (!this.FQC())
            {
                return;
            }

            var printerSetupDialog = new PageSetupDialog();

            if (reset)
            {
                printerSetupDialog.Reset();
            }

            var printDocument = new System.Drawing.Printing.PrintDocument();

            // Stored printer settings are used as they are. Without them, a clone of a new
            // document's defaults is used.
            printerSetupDialog.PrinterSettings = this.KD ?? (System.Drawing.Printing.PrinterSettings)printDocument.PrinterSettings.Clone();

            // A reset, or having no stored page settings, starts from fresh defaults. Otherwise a
            // clone is given to the dialog, so cancelling leaves GD unchanged.
            if (reset || this.GD == null)
            {
                printerSetupDialog.PageSettings = new System.Drawing.Printing.PageSettings();
            }
            else
            {
                printerSetupDialog.PageSettings = (System.Drawing.Printing.PageSettings)this.GD.Clone();
            }

            printerSetupDialog.AllowPrinter = true;
            printerSetupDialog.EnableMetric = true;
            printerSetupDialog.ShowNetwork = true;

            if (System.Windows.Forms.DialogResult.OK == printerSetupDialog.ShowDialog())
            {
                // Page settings are stored only on OK, and are cloned so later dialog use does not
                // alter them. Print then starts from them.
                this.GD = (System.Drawing.Printing.PageSettings)printerSetupDialog.PageSettings.Clone();

                if (print)
                {
                    this.Print();
                }
            }
        }

        /// <summary>
        /// Prints chart with Windows print dialog and makes possible to select the printer.
        /// </summary>
        public void PrintWithPrinterSelection()
        {
            if (!this.FQC())
            {
                return;
            }

            var printingToolBox = new PrintDialog();

            printingToolBox.Document = new System.Drawing.Printing.PrintDocument();

            printingToolBox.PrinterSettings = this.KD ?? new System.Drawing.Printing.PrinterSettings();
            printingToolBox.UseEXDialog = true;
            printingToolBox.AllowCurrentPage = true;
            printingToolBox.AllowPrintToFile = true;
            printingToolBox.AllowSelection = true;
            printingToolBox.AllowSomePages = true;
            printingToolBox.ShowHelp = true;
            printingToolBox.ShowNetwork = true;
            if (System.Windows.Forms.DialogResult.OK == printingToolBox.ShowDialog())
            {
                // The printer choice is kept only when the dialog is confirmed with OK.
                this.KD = (System.Drawing.Printing.PrinterSettings)printingToolBox.PrinterSettings.Clone();
                this.Print();
            }
        }

        public void ResetPageSettings()
        {
            // After this, Print and PrintWithPageSetup start from default page settings.
            this.GD = null;
        }

        /// <summary>
        /// Renders the chart with the given arguments.
        /// </summary>
        /// <param name="renderArgs">Render arguments.</param>
        /// <param name="text">Render description.</param>
        private void IQC(A.ZK renderArgs, string text)
        {
            if(!FQC())
            {
                return;
            }
            // While this render runs, SE is forced to A and DG to 0. Both are restored afterwards,
            // so the timer-driven state seen under TE is unchanged once rendering ends. WE is true
            // only for the duration of the WEC call.
            lock (this.TE)
            {
                LightningChartUltimate.GC gc = this.SE;
                int deltaS = this.DG;

                this.SE = LightningChartUltimate.GC.A;
                this.DG = 0;

                this.WE = true;
                this.ak = renderArgs;
                this.OD = text;
                this.m_bTriggerGDIRender = true;
                this.WEC(this, this, 0u, "");
                this.WE = false;
                this.SE = gc;
                this.DG = deltaS;
            }
        }

        /// <summary>
        /// Measures text size using chart font properties.
        /// </summary>
        /// <param name="text">Text string to be measured.</param>
        /// <param name="font">Text font to be measured.</param>
        /// <returns>Width and Height measured in pixels.</returns>
        public PointInt MeasureText(string text, System.Drawing.Font font)
        {
            // When m_rd is null, (0, 0) is returned without the warning that FQC would log.
            if (this.m_rd == null)
            {
                // Chart resources uninitialized.
                return new PointInt(0, 0);
            }
            if (!FQC())
            {
                return new PointInt(0, 0);
            }
            var sizeRect = this.BG(text, font);
            return new PointInt(sizeRect.Width, sizeRect.Height);
        }

        internal bool JQC()
        {
            return this.DesignMode;
        }

        /// <summary>
        /// Prints Chart with Windows print dialog.
        /// </summary>
        /// <param name="type">Image type.</param>
        /// <param name="backgroundFill">If true, prints a filled background with the color and gradient of the form background.	</param>
        /// <param name="graphFill">If true, prints a filled graph with the color and gradient of the controls background.</param>
        /// <param name="doubleRasterResolution">If true and if the image is a raster image, sets the raster resolution to 2 times bigger than computer screens resolution.</param>
        /// <param name="header">Optional header.</param>
        /// <param name="footer">Optional footer.</param>
        /// <param name="keepAspectRatio">If true, the printing remains the aspect ratio of this control.</param>
        /// <param name="margins">Sets margins in hundredths (0.01) of an inch. Size -1 or less leaves the default margin on place.</param>
        public void Print(ImageType type, bool backgroundFill, bool graphFill, bool doubleRasterResolution, string header, string footer, bool keepAspectRatio, System.Windows.Forms.Padding margins)
        {
            if (!FQC())
            {
                return;
            }
            // The stored page settings are cloned, so the margin changes below affect only this
            // print job.
            System.Drawing.Printing.PageSettings pageSettings = null;
            if (this.GD != null)
            {
                pageSettings = (System.Drawing.Printing.PageSettings)this.GD.Clone();
            }
            else
            {
                pageSettings = new System.Drawing.Printing.PageSettings();
            }

            var printerPrinter = new A.BJ(null, null, this, pageSettings, new System.Drawing.Printing.PrintDocument(), header, footer, this.HQC(), this.GQC());
            // The handler stays attached to HJ only while WB runs.
            this.HJ += printerPrinter.YB;
            // A negative margin leaves the existing value, and zero counts as set. Values are in
            // hundredths of an inch. For example, Padding(-1) keeps all four margins, and
            // Padding(50) sets each to 0.5 inch.
            if (0 <= margins.Bottom)
            {
                pageSettings.Margins.Bottom = margins.Bottom;
            }

            if (0 <= margins.Left)
            {
                pageSettings.Margins.Left = margins.Left;
            }

            if (0 <= margins.Right)
            {
                pageSettings.Margins.Right = margins.Right;
            }

            if (0 <= margins.Top)
            {
                pageSettings.Margins.Top = margins.Top;
            }

            printerPrinter.WB(type, backgroundFill, graphFill, doubleRasterResolution, header, footer, keepAspectRatio, pageSettings);
            this.HJ -= printerPrinter.YB;
        }

        /// <summary>
        /// Returns the string representation of the chart.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public override string ToString()
        {
            return A.HM.C(6674);
        }
        #endregion
    }
}
