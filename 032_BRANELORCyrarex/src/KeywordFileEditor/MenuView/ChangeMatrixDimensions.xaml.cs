/*
 * A modal dialog where the user picks a new row and column count for a matrix, along with the
 * increments used to name new rows and columns. The constructor stores the starting counts in
 * _initialRowCount and _initialColumnCount. It also binds the window to itself, so the XAML reads
 * and writes the dependency properties directly. Each change to RowCount or ColumnCount runs a
 * static callback that compares the new value with the starting one and sets EnableRowIncrement,
 * EnableColumnIncrement and CanResize. OK, Cancel, Return and Escape set DialogResult and close
 * the dialog, and the caller then reads the counts and increments back.
 */
using System.Windows;
using System.Windows.Input;
using BRANELOR.Cyrarex.Controls;
using BRANELOR.Cyrarex.Util;

namespace BRANELOR.Cyrarex.KeywordFileEditor.MenuView
{
    /// <summary>
    /// Interaction logic for ChangeMatrixDimensions.xaml
    /// </summary>
    public partial class ChangeMatrixDimensions : GlassWindow
    {

        /// <summary>
        /// Counts passed to the constructor, which the change callbacks compare against. They must
        /// hold their values before RowCount and ColumnCount receive theirs.
        /// </summary>
        int _initialRowCount;
        int _initialColumnCount;

        #region DependencyProperties

        /// <summary>
        /// Defaults to 1 and binds two-way, so edits made in the dialog's controls flow back here
        /// and fire OnChangedRowCount.
        /// </summary>
        public static readonly DependencyProperty RowCountProperty =
            DependencyProperty.Register("RowCount", typeof(int), typeof(ChangeMatrixDimensions),
            new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnChangedRowCount));

        public int RowCount
        {
            get { return (int)GetValue(RowCountProperty); }
            set { SetValue(RowCountProperty, value); }
        }

        public static readonly DependencyProperty ColumnCountProperty =
            DependencyProperty.Register("ColumnCount", typeof(int), typeof(ChangeMatrixDimensions),
            new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnChangedColumnCount));

        /// <summary>
        /// The row increment is offered only when rows grow. For example, with an initial count of
        /// 4, a new value of 6 gives EnableRowIncrement true and 3 gives false. CanResize is true
        /// when the row count differs in either direction or the column count has grown. A column
        /// count below the initial one, on its own, leaves CanResize false.
        /// </summary>
        private static void OnChangedRowCount(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            var changeMatrixDimensions = o as ChangeMatrixDimensions;
            if (changeMatrixDimensions != null)
            {
                changeMatrixDimensions.EnableRowIncrement = changeMatrixDimensions.RowCount > changeMatrixDimensions._initialRowCount;

                changeMatrixDimensions.CanResize = (changeMatrixDimensions.RowCount != changeMatrixDimensions._initialRowCount ||
                                                    changeMatrixDimensions.ColumnCount > changeMatrixDimensions._initialColumnCount);
            }
        }

        public int ColumnCount
        {
            get { return (int)GetValue(ColumnCountProperty); }
            set { SetValue(ColumnCountProperty, value); }
        }

        /// <summary>
        /// Column counterpart of OnChangedRowCount. It recomputes CanResize with the same
        /// expression, so the flag agrees whichever count changed last.
        /// </summary>
        private static void OnChangedColumnCount(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            var changeMatrixDimensions = o as ChangeMatrixDimensions;
            if (changeMatrixDimensions != null)
            {
                changeMatrixDimensions.EnableColumnIncrement = changeMatrixDimensions.ColumnCount > changeMatrixDimensions._initialColumnCount;

                changeMatrixDimensions.CanResize = (changeMatrixDimensions.RowCount != changeMatrixDimensions._initialRowCount ||
                                                    changeMatrixDimensions.ColumnCount > changeMatrixDimensions._initialColumnCount);
            }
        }

        /// <summary>
        /// Step applied to the names of newly added rows. The resize command seeds it from the menu
        /// before showing the dialog and reads it back on OK.
        /// </summary>
        public static readonly DependencyProperty RowIncrementProperty =
            DependencyProperty.Register("RowIncrement", typeof(double), typeof(ChangeMatrixDimensions),
            new FrameworkPropertyMetadata(1.0d));

        public double RowIncrement
        {
            get { return (double)GetValue(RowIncrementProperty); }
            set { SetValue(RowIncrementProperty, value); }
        }

        public static readonly DependencyProperty ColumnIncrementProperty =
            DependencyProperty.Register("ColumnIncrement", typeof(double), typeof(ChangeMatrixDimensions),
            new FrameworkPropertyMetadata(1.0d));

        public double ColumnIncrement
        {
            get { return (double)GetValue(ColumnIncrementProperty); }
            set { SetValue(ColumnIncrementProperty, value); }
        }

        /// <summary>
        /// Written only by OnChangedRowCount. It has no default metadata, so it starts false until
        /// the row count exceeds its starting value.
        /// </summary>
        public static readonly DependencyProperty EnableRowIncrementProperty =
            DependencyProperty.Register("EnableRowIncrement", typeof(bool), typeof(ChangeMatrixDimensions));

        public bool EnableRowIncrement
        {
            get { return (bool)GetValue(EnableRowIncrementProperty); }
            set { SetValue(EnableRowIncrementProperty, value); }
        }

        public static readonly DependencyProperty EnableColumnIncrementProperty =
            DependencyProperty.Register("EnableColumnIncrement", typeof(bool), typeof(ChangeMatrixDimensions));

        public bool EnableColumnIncrement
        {
            get { return (bool)GetValue(EnableColumnIncrementProperty); }
            set { SetValue(EnableColumnIncrementProperty, value); }
        }

        /// <summary>
        /// Derived by both change callbacks. It is false when the dialog opens, because both counts
        /// start equal to their initial values.
        /// </summary>
        public static readonly DependencyProperty CanResizeProperty =
            DependencyProperty.Register("CanResize", typeof(bool), typeof(ChangeMatrixDimensions));

        public bool CanResize
        {
            get { return (bool)GetValue(CanResizeProperty); }
            set { SetValue(CanResizeProperty, value); }
        }

        #endregion

        /// <summary>
        /// In each chained assignment the field is written before the property. This order matters
        /// because setting the property runs the callback, which reads the field. If the passed
        /// count equals the current value, no callback runs and the flags keep their false
        /// defaults.
        /// </summary>
        public ChangeMatrixDimensions(int rowCount, int columnCount)
        {
            InitializeComponent();

            //Set the data context to the local variables  
            DataContext = this;

            RowCount = _initialRowCount = rowCount;
            ColumnCount = _initialColumnCount = columnCount;
        }

        #region Event Handlers

        void OnClick_OK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        void OnClick_Cancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Return accepts and Escape cancels. Any other key returns early, so the dialog stays
        /// open.
        /// </summary>
        void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Return == e.Key)
            {
                this.DialogResult = true;
            }
            else if (Key.Escape == e.Key)
            {
                this.DialogResult = false;
            }
            else
            {
                return;
            }
            Close();
        }

        #endregion
    }
}
