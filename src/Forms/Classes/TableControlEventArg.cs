using Informer.Online.Core.Classes;
using Informer.Online.Forms.Controls;
using System.Windows.Controls;

namespace Informer.Online.Forms.Classes
{
    /// <summary>
    /// Identifies a grid cell event. Equality uses row, column and row index, not the control.
    /// </summary>
    public class TableControlEventArg
    {
        public TableControl TableControl { get { return Control as TableControl; } }
        public DataGrid Table { get; set; }
        public DataGridRow Row { get; set; }
        public DataGridCell Cell { get; set; }
        public DataGridColumn Column { get; set; }
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public UserControl Control { get; private set; }

        public GameProcessInfo Process { get; internal set; }

        public TableControlEventArg(UserControl control)
        {
            Control = control;
        }

        #region Overrides
        public override int GetHashCode()
        {
            return (Row?.GetHashCode() ?? 0) ^ (Column?.GetHashCode() ?? 0) ^ RowIndex;
        }

        public override bool Equals(object otherArgs)
        {
            var args = otherArgs as TableControlEventArg;
            if (otherArgs is TableControlEventArg)
            {
                return Equals(Row, args.Row) && Equals(Column, args.Column) && RowIndex == args.RowIndex;
            }

            return base.Equals(otherArgs);
        }
        #endregion
    }
}
