using System;
using System.Globalization;
using System.Windows.Media;
using Informer.Online.Forms.Controls;

namespace Informer.Online.Forms.Classes
{
    /// <summary>
    /// Supplies one font property of a DataGridCell, as chosen by the parent TableControl, to a
    /// cell binding. Every binding that shares the instance shares the cached font, so fonts are
    /// fetched once per cell rather than once per property.
    /// </summary>
    public class ValueToFontConverter: System.Windows.Data.IValueConverter
    {
        private WeakReference<TableControl> parentTableControl;
        private WeakReference<System.Windows.Controls.DataGridCell> lastCellProcessed;
        private FontProperties fontProperties;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            try {
                // A non-cell value throws InvalidCastException, which is caught below and gives
                // UnsetValue, so the binding falls back to its default.
                System.Windows.Controls.DataGridCell cell = (System.Windows.Controls.DataGridCell)value;
                if (parameter != null)
                {
                    int paramNo = 0;
                    // The parameter can be a number 1..5 or a property name. Any other text leaves
                    // paramNo at 0, which matches no case and yields UnsetValue.
                    if (!int.TryParse((string)parameter, out paramNo))
                    {
                        switch ((string)parameter)
                        {
                            case "FontFamily": paramNo = 1; break;
                            case "FontSize": paramNo = 2; break;
                            case "FontStyle": paramNo = 3; break;
                            case "FontStretch": paramNo = 4; break;
                            case "FontWeight": paramNo = 5; break;
                            default: break;
                        }
                    }
                    if (lastCellProcessed == null)
                    {
                        lastCellProcessed = new WeakReference<System.Windows.Controls.DataGridCell>(cell);
                    }
                    if (parentTableControl == null) {
                        // The parent is found from the first cell only and held weakly. Once the
                        // table is collected, the converter returns UnsetValue from then on.
                        parentTableControl = new WeakReference<TableControl>(WPFHelper.GetParent<TableControl>(cell));
                    }
                    if (parentTableControl != null && parentTableControl.TryGetTarget(out TableControl tableControl))
                    {
                        lastCellProcessed.TryGetTarget(out System.Windows.Controls.DataGridCell lastProcessed);
                        // The TableControl is asked again only when the cell changes or no font is
                        // cached. Five bindings on one cell therefore cost one
                        // RaiseSetGridCellFont call.
                        if (lastProcessed==null || !cell.Equals(lastProcessed) || fontProperties == null) {
                            lastCellProcessed.SetTarget(cell);
                            fontProperties = tableControl.RaiseSetGridCellFont(cell);
                        }
                        if (fontProperties != null) {
                            switch (paramNo) {
                                case 1: return fontProperties.FontFamily;
                                case 2: return fontProperties.FontSize;
                                case 3: return fontProperties.FontStyle;
                                case 4: return fontProperties.FontStretch;
                                case 5: return fontProperties.FontWeight;
                            }
                        }
                    }
                }
            } catch (System.InvalidCastException) {
            }
            return System.Windows.DependencyProperty.UnsetValue;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
