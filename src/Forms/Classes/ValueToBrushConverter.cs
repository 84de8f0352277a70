using Informer.Online.Forms.Controls;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Informer.Online.Forms.Classes
{
    /// <summary>
    /// Single-value version of MultiValueToBrushConverter, where the bound value itself is the
    /// DataGridCell.
    /// </summary>
    public class ValueToBrushConverter : IValueConverter
    {
        private WeakReference<TableControl> parentTableControl;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                DataGridCell cell = (DataGridCell)value;

                if (parameter is string propertyName)
                {
                    // The TableControl is found once per converter instance and held weakly so the
                    // converter does not keep the control alive.
                    if (parentTableControl == null)
                    {
                        parentTableControl = new WeakReference<TableControl>(WPFHelper.GetParent<TableControl>(cell));
                    }

                    if (parentTableControl != null && parentTableControl.TryGetTarget(out var parent))
                    {
                        Brush brush = parent.RaiseSetGridCellBrush(propertyName, cell);
                        if (brush != null)
                        {
                            return brush;
                        }
                    }

                }
            }
            catch (InvalidCastException ) { }
            // UnsetValue tells WPF to use the default brush when the value is not a cell, the
            // parameter is not a string, or the handler returns null.
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
