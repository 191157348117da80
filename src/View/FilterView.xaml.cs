/*
 * Code-behind for the filter panel: it swaps between two reset buttons depending on whether the
 * scroll viewer shows a vertical scrollbar, and refits a range slider to its width when the slider
 * is resized.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Dial.PlugIns.Standard.Offline.Controls;

namespace Dial.PlugIns.Standard.Offline.View
{
    public partial class FilterView : UserControl
    {
        public FilterView()
        {
            InitializeComponent();
        }

        private void ScrollViewer_LayoutUpdated(object sender, EventArgs e)
        {
            if (ScrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
            {
                DynamicResetButton.Visibility = Visibility.Hidden;
                FixedResetButton.Visibility = Visibility.Visible;
            }
            else
            {
                DynamicResetButton.Visibility = Visibility.Visible;
                FixedResetButton.Visibility = Visibility.Collapsed;
            }
        }
        private void FrameworkElement_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var slider = (DoubleSlider)sender;
            slider.RangeWidth = slider.ActualWidth;
            // The +1/-1 round trip leaves LowerValue unchanged but assigns it twice, so anything
            // that reacts to it runs again against the new RangeWidth.
            slider.LowerValue = slider.LowerValue + 1;
            slider.LowerValue = slider.LowerValue - 1;
        }
    }
}
