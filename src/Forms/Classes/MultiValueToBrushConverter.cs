using Informer.Online.Forms.Controls;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Informer.Online.Forms.Classes
{
    /// <summary>
    /// Lets a cell binding ask its enclosing TableControl for a brush. The property name comes in
    /// as the converter parameter.
    /// </summary>
    public class MultiValueToBrushConverter : IMultiValueConverter
    {
        private WeakReference<TableControl> parentTableControl;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                DataGridCell cell = (DataGridCell)values[0];

                if (parameter is string propertyName)
                {
                    // The parent is looked up only on the first call and cached weakly, so one
                    // converter instance stays tied to the first table it sees.
                    if (parentTableControl == null)
                    {
                        parentTableControl = new WeakReference<TableControl>(WPFHelper.GetParent<TableControl>(cell));
                    }

                    if (parentTableControl != null && parentTableControl.TryGetTarget(out var parent))
                    {
                        System.Windows.Media.Brush brush = parent.RaiseSetGridCellBrush(propertyName, cell);
                        if (brush != null)
                        {
                            return brush;
                        }
                    }
                }
            }
            catch (InvalidCastException ) { }

            // UnsetValue makes WPF fall back to the default brush when no parent is found, no
            // brush is given, or the value is not a cell.
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
