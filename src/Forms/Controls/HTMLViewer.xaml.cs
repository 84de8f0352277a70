using Informer.Common.Classes;
using Informer.Online.Core.Enums;
using Informer.Online.Core.Interfaces;
using Informer.Online.Forms.Classes;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static Informer.Online.Forms.Classes.Win32APIHelper;

namespace Informer.Online.Forms.Controls
{
    public partial class HTMLViewer : UserControl, IOverlayMouseHandler
    {
        List<FrameworkElement> visibleElements = new List<FrameworkElement>();

        public HTMLViewer()
        {
            this.InitializeComponent();

            // Auto height lets the top and bottom rows collapse to zero when empty, so the panel
            // fills the rest.
            this.topRow.Height = new GridLength(0, GridUnitType.Auto);
            this.bottomRow.Height = new GridLength(0, GridUnitType.Auto);
        }

        public void AppendToBottom(FrameworkElement element, bool active)
        {
            // Elements added to the same row share one cell and overlap rather than stack.
            grid.Children.Add(element);
            Grid.SetColumn(element, 0);
            Grid.SetRow(element, 2);

            if (active)
                visibleElements.Add(element);

        }

        public void AppendToTop(FrameworkElement element, bool active)
        {
            grid.Children.Add(element);
            Grid.SetColumn(element, 0);
            Grid.SetRow(element, 0);

            if (active)
                visibleElements.Add(element);
        }

        public void AppendToPanel(FrameworkElement element, bool active)
        {
            grid.Children.Add(element);
            Grid.SetColumn(element, 0);
            Grid.SetRow(element, 1);

            if (active)
                visibleElements.Add(element);
        }

        public void AddToActiveElements(FrameworkElement element)
        {
            visibleElements.Add(element);
        }

        #region Public Methods

        public IEnumerable<SimpleRect> GetLocalActiveZones(int dx, int dy)
        {
            List<SimpleRect> output = new List<SimpleRect>();

            output.AddRange(visibleElements.Select(e => WPFHelper.GetActiveZoneForChildElement(grid, e, dx, dy)));

            // The panel's zone is always reported, after every active element.
            output.Add(WPFHelper.GetActiveZoneForChildElement(grid, htmlPanel, dx, dy));

            return output;
        }

        #endregion

        #region IOverlayMouseHandler implementation

        public void OnClick(IOverlayManager overlay, object tag, MouseButton button)
        {
        }

        public void OnDoubleClick(IOverlayManager overlay, object tag, MouseButton button)
        {
        }

        public void OnMouseDown(IOverlayManager overlay, object tag, int x, int y, MouseButton button)
        {
            // Overlay y is relative to this control; subtracting the top row's height shifts it
            // into the panel's own space. Example: y = 50 with a 30-pixel top row gives sy = 20. x
            // is passed through unchanged because there is a single column.
            int sy = y - (int)grid.RowDefinitions[0].ActualHeight;

            // Presses over the top or bottom rows are not forwarded; sy = 0 is the panel's first row.
            if (sy >= 0 && sy < htmlPanel.ActualHeight)
                htmlPanel.OnMouseDown(overlay, tag, x, sy, button);
        }

        public void OnMouseEnter(IOverlayManager overlay, object tag)
        {
        }

        public void OnMouseLeave(IOverlayManager overlay, object tag)
        {
        }

        public void OnMouseMove(IOverlayManager overlay, object tag, int x, int y)
        {
        }

        public void OnMouseUp(IOverlayManager overlay, object tag, int x, int y, MouseButton button)
        {
            // Uses the same mapping and bounds as OnMouseDown, so a press and its release reach
            // the panel under the same rules.
            int sy = y - (int)grid.RowDefinitions[0].ActualHeight;

            if (sy >= 0 && sy < htmlPanel.ActualHeight)
                htmlPanel.OnMouseUp(overlay, tag, x, sy, button);
        }
        #endregion
    }
}
