/*
 * Models each cell of a matrix menu and the rectangular blocks that cells can be grouped into. A
 * cell view model wraps one row of data whose children hold, in order, the column coordinate, the
 * row coordinate, the cell value, the block key and a reference flag. The cell listens to the
 * block and reference children and to the parent menu's BlocksChanged event. A changed block key
 * asks the menu to rebuild its blocks. On BlocksChanged, each cell recomputes which block it falls
 * into and which block edges it lies on. All of this, along with the cell's commands, applies only
 * when the menu allows blocks or references.
 */
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;

using BRANELOR.Cyrarex.DataModels;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.CommandSystem;

namespace BRANELOR.Cyrarex.KeywordFileEditor.MenuView
{
    /// <summary>
    /// A block's bounds in row and column coordinate values, inclusive on every side, as tested by
    /// GetBlockCellFallsInto.
    /// </summary>
    internal class MatrixMenuBlock
    {
        /// <summary>
        /// Compares blocks by their four bounds rather than by reference.
        /// </summary>
        public static IEqualityComparer<MatrixMenuBlock> Comparer = new BlockComparer();

        public double Top { get; set; }
        public double Bottom { get; set; }
        public double Left { get; set; }
        public double Right { get; set; }

        public MatrixMenuBlock(double top, double bottom, double left, double right)
        {
            Top = top;
            Bottom = bottom;
            Left = left;
            Right = right;
        }

        /// <summary>   
        /// Nested class to perform value equality for MatrixMenuBlocks  
        /// </summary>   
        private class BlockComparer : IEqualityComparer<MatrixMenuBlock>
        {
            public bool Equals(MatrixMenuBlock x, MatrixMenuBlock y)
            {
                return
                    x.Top == y.Top &&
                    x.Bottom == y.Bottom &&
                    x.Left == y.Left &&
                    x.Right == y.Right;
            }

            public int GetHashCode(MatrixMenuBlock obj)
            {
                return base.GetHashCode();
            }
        }
    }

    /// <summary>   
    /// A view model for a single cell of a matrix menu, holding its value and its reference and block state.  
    /// </summary>   
    public class MatrixMenuCellVM : ViewModelBase
    {
        /// <summary>
        /// The menu that owns this cell; it supplies the block map, the enable flag and the
        /// selection.
        /// </summary>
        private MatrixMenuVM _parentMenu;
        /// <summary>
        /// Cached copy of the reference flag held in Children[4]; written only through
        /// IsReference's private setter.
        /// </summary>
        private bool _isReference;

        internal MenuRowDM RowDataModel { get; private set; }

        /// <summary>
        /// Row coordinate parsed from Children[1] and compared with block Top and Bottom. It is
        /// parsed on every read, so it follows edits to the data.
        /// </summary>
        private double Row
        {
            get
            {
                return BRANELORDoubleParser.Parse(RowDataModel.Children[1].EvaluatedValue);
            }
        }

        /// <summary>
        /// Column coordinate parsed from Children[0] and compared with block Left and Right.
        /// </summary>
        private double Column
        {
            get
            {
                return BRANELORDoubleParser.Parse(RowDataModel.Children[0].EvaluatedValue);
            }
        }

        /// <summary>
        /// Raw block key from Children[3]; it is not checked against the menu's block map here.
        /// </summary>
        public string Block
        {
            get
            {
                return RowDataModel.Children[3].EvaluatedValue;
            }
        }

        /// <summary>
        /// True when the cell's own value, Children[2], evaluates to null or empty.
        /// </summary>
        internal bool IsEmpty { get { return string.IsNullOrEmpty(DataModel.EvaluatedValue); } }

        /// <summary>
        /// Raises a change only when the value actually differs and the menu allows references.
        /// </summary>
        public bool IsReference { get { return _isReference; } private set { if (_isReference != value && _parentMenu.CanHaveBlocksOrReferences) { _isReference = value; SendPropertyChanged(PropIsReference); } } }


        /// <summary>
        /// Derived on each read from the menu's current blocks, not from the Block key.
        /// </summary>
        public bool IsPartOfBlock { get { return GetBlockCellFallsInto() != null; } }

        public UndoStack UndoStack { get; set; }
        public static readonly DependencyProperty DataModelProperty = DependencyProperty.Register("DataModel", typeof(MenuCellDM), typeof(MatrixMenuCellVM));
        public MenuCellDM DataModel { get { return (MenuCellDM)GetValue(DataModelProperty); } set { SetValue(DataModelProperty, value); } }


        //Booleans to indicate relative position of block highlights  

        public static readonly DependencyProperty IsBlockTopProperty =
            DependencyProperty.Register("IsBlockTop", typeof(bool), typeof(MatrixMenuCellVM),
            new FrameworkPropertyMetadata(false));

        public bool IsBlockTop
        {
            get { return (bool)GetValue(IsBlockTopProperty); }
            set { SetValue(IsBlockTopProperty, value); }
        }

        public static readonly DependencyProperty IsBlockBottomProperty =
            DependencyProperty.Register("IsBlockBottom", typeof(bool), typeof(MatrixMenuCellVM),
            new FrameworkPropertyMetadata(false));

        public bool IsBlockBottom
        {
            get { return (bool)GetValue(IsBlockBottomProperty); }
            set { SetValue(IsBlockBottomProperty, value); }
        }

        public static readonly DependencyProperty IsBlockLeftProperty =
            DependencyProperty.Register("IsBlockLeft", typeof(bool), typeof(MatrixMenuCellVM),
            new FrameworkPropertyMetadata(false));

        public bool IsBlockLeft
        {
            get { return (bool)GetValue(IsBlockLeftProperty); }
            set { SetValue(IsBlockLeftProperty, value); }
        }

        public static readonly DependencyProperty IsBlockRightProperty =
            DependencyProperty.Register("IsBlockRight", typeof(bool), typeof(MatrixMenuCellVM),
            new FrameworkPropertyMetadata(false));

        public bool IsBlockRight
        {
            get { return (bool)GetValue(IsBlockRightProperty); }
            set { SetValue(IsBlockRightProperty, value); }
        }

        /// <summary>
        /// DataModel is assigned before the flag check, so it is always set. The listeners, initial
        /// state and four commands are set up only when blocks or references are allowed.
        /// SetIsReference and SetBlockBorderProperties run after the handlers are attached, so the
        /// cell starts in step with its data.
        /// </summary>
        public MatrixMenuCellVM(MatrixMenuVM parentMenu, MenuRowDM rowDM)
        {
            RowDataModel = rowDM;
            _parentMenu = parentMenu;
            _parentMenu.BlocksChanged += new System.EventHandler(OnMatrixMenuBlocksChanged);

            DataModel = RowDataModel.Children[2];

            if (parentMenu.CanHaveBlocksOrReferences)
            {
                RowDataModel.Children[4].PropertyChanged += new PropertyChangedEventHandler(OnDMReferenceChanged);
                RowDataModel.Children[3].PropertyChanged += new PropertyChangedEventHandler(OnDMBlockNumberChanged);
                SetIsReference();
                SetBlockBorderProperties();
                AddCommand(new MarkAsReferenceCommand(this, _parentMenu));
                AddCommand(new RemoveReferenceCommand(this, _parentMenu));
                AddCommand(new MarkSelectionAsBlockCommand(this, _parentMenu));
                AddCommand(new RemoveBlockCommand(this, _parentMenu));
            }
        }

        private void OnMatrixMenuBlocksChanged(object sender, System.EventArgs e)
        {
            SetBlockBorderProperties();
        }

        /// <summary>
        /// Only EvaluatedValue changes reload the flag; other property notifications are ignored.
        /// </summary>
        private void OnDMReferenceChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "EvaluatedValue")
            {
                SetIsReference();
            }
        }

        /// <summary>
        /// A new block key changes the menu's block map, so the menu rebuilds it rather than this
        /// cell adjusting on its own.
        /// </summary>
        private void OnDMBlockNumberChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "EvaluatedValue")
            {
                _parentMenu.UpdateBlocks();
            }
        }

        /// <summary>
        /// Detaches the handlers added in the constructor. Removal with a fresh delegate works
        /// because delegates compare by target and method. Removing a handler that was never added,
        /// as when blocks are disabled, has no effect.
        /// </summary>
        protected override void OnRelease()
        {
            _parentMenu.BlocksChanged -= new System.EventHandler(OnMatrixMenuBlocksChanged);
            RowDataModel.Children[4].PropertyChanged -= new PropertyChangedEventHandler(OnDMReferenceChanged);
            RowDataModel.Children[3].PropertyChanged -= new PropertyChangedEventHandler(OnDMBlockNumberChanged);
        }

        public static string PropIsReference = "IsReference";

        /// <summary>
        /// Delegates to the menu and does nothing when the menu disallows references.
        /// </summary>
        public void MarkAsReference()
        {
            if (_parentMenu.CanHaveBlocksOrReferences)
                _parentMenu.MarkCellAsReference(this);
        }

        internal void RemoveReferenceMark()
        {
            if (_parentMenu.CanHaveBlocksOrReferences)
                _parentMenu.RemoveReferenceMark(this);
        }

        /// <summary>
        /// Scans the blocks in map order and returns the first key whose inclusive bounds contain
        /// this cell. For example, a block with Top 2, Bottom 4, Left 10 and Right 30 holds a cell
        /// at row 3, column 10, but not one at row 5. Returns null when there are no blocks or none
        /// match.
        /// </summary>
        internal string GetBlockCellFallsInto()
        {
            if (_parentMenu.CanHaveBlocksOrReferences && _parentMenu.Blocks != null)
            {
                foreach (var pair in _parentMenu.Blocks)
                {
                    if (Row >= pair.Value.Top && Row <= pair.Value.Bottom)
                    {
                        if (Column >= pair.Value.Left && Column <= pair.Value.Right)
                        {
                            return pair.Key;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only a case-insensitive "yes" counts as a reference; any other text makes the flag
        /// false.
        /// </summary>
        private void SetIsReference()
        {
            if (_parentMenu.CanHaveBlocksOrReferences)
                IsReference = RowDataModel.Children[4].EvaluatedValue.Equals("yes", System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// All four edge flags are cleared first, so a cell that leaves a block loses its borders.
        /// Inside a block, each flag is set when the cell's coordinate equals that edge, so a
        /// one-cell block sets all four.
        /// </summary>
        private void SetBlockBorderProperties()
        {
            if (!_parentMenu.CanHaveBlocksOrReferences)
                return;

            this.IsBlockLeft = this.IsBlockRight = this.IsBlockBottom = this.IsBlockTop = false;

            string blockNum = GetBlockCellFallsInto();
            if (!string.IsNullOrEmpty(blockNum) && _parentMenu.Blocks != null && _parentMenu.Blocks.ContainsKey(blockNum))
            {
                this.IsBlockTop = _parentMenu.Blocks[blockNum].Top == Row;
                this.IsBlockBottom = _parentMenu.Blocks[blockNum].Bottom == Row;
                this.IsBlockLeft = _parentMenu.Blocks[blockNum].Left == Column;
                this.IsBlockRight = _parentMenu.Blocks[blockNum].Right == Column;
            }
        }
    }
}
