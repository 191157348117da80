/*
 * Turns drag movements in pixels into value changes through ToValue and clamps them, so the lower
 * value stays between Minimum and UpperValue and the upper value between LowerValue and Maximum.
 * Writing a value fires the shared property callback, which positions both thumbs again through
 * ToPixels. Both value properties bind two-way by default, so a drag goes straight back to the
 * bound source.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Dial.PlugIns.Standard.Offline.Controls
{
    /// <summary>
    /// A range slider: two thumbs on one track, laid out across RangeWidth. The thumbs are placed
    /// again whenever one of the values changes.
    /// </summary>
    public class DoubleSlider : Canvas
    {
        /// <summary>
        /// The usable track is two thumb widths shorter than RangeWidth: the lower thumb moves
        /// within 0 to TrackWidth, and the upper thumb is shifted one thumb width to the right, so
        /// at equal values the two sit side by side.
        /// </summary>
        private const double ThumbWidth = 10;

        public static readonly DependencyProperty MinimumProperty = RegisterValue(nameof(Minimum), FrameworkPropertyMetadataOptions.None);
        public static readonly DependencyProperty MaximumProperty = RegisterValue(nameof(Maximum), FrameworkPropertyMetadataOptions.None);
        public static readonly DependencyProperty LowerValueProperty = RegisterValue(nameof(LowerValue), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault);
        public static readonly DependencyProperty UpperValueProperty = RegisterValue(nameof(UpperValue), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault);

        private readonly Border _track = new Border { Height = 4, Background = Brushes.LightGray };
        private readonly Thumb _lowerThumb = new Thumb { Width = ThumbWidth, Height = 20 };
        private readonly Thumb _upperThumb = new Thumb { Width = ThumbWidth, Height = 20 };

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }
        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }
        public double LowerValue
        {
            get => (double)GetValue(LowerValueProperty);
            set => SetValue(LowerValueProperty, value);
        }
        public double UpperValue
        {
            get => (double)GetValue(UpperValueProperty);
            set => SetValue(UpperValueProperty, value);
        }
        /// <summary>
        /// A plain property, not a dependency property: changing it moves nothing until one of the
        /// four values changes.
        /// </summary>
        public double RangeWidth { get; set; }

        /// <summary>
        /// Held at 1 or more so ToValue never divides by zero; for example, RangeWidth 100 gives 80
        /// and RangeWidth 15 gives 1.
        /// </summary>
        private double TrackWidth => Math.Max(1, RangeWidth - 2 * ThumbWidth);

        public DoubleSlider()
        {
            // The 4 high track at top 8 is centred on the 20 high thumbs and control, since 8 + 2
            // = 10.
            Height = 20;
            SetTop(_track, 8);
            Children.Add(_track);
            Children.Add(_lowerThumb);
            Children.Add(_upperThumb);
            // The pixel delta is added as a value change and then clamped; for example, with 0 to
            // 100 on an 80 px track, a 20 px drag to the right adds 25, but never past UpperValue.
            _lowerThumb.DragDelta += (sender, e) =>
                LowerValue = Math.Max(Minimum, Math.Min(UpperValue, LowerValue + ToValue(e.HorizontalChange)));
            _upperThumb.DragDelta += (sender, e) =>
                UpperValue = Math.Min(Maximum, Math.Max(LowerValue, UpperValue + ToValue(e.HorizontalChange)));
        }

        private static DependencyProperty RegisterValue(string name, FrameworkPropertyMetadataOptions options)
        {
            // All four values share this registration, with default 0 and the same callback, so
            // changing Minimum or Maximum also moves the thumbs.
            return DependencyProperty.Register(name, typeof(double), typeof(DoubleSlider),
                new FrameworkPropertyMetadata(0.0, options, (d, e) => ((DoubleSlider)d).PlaceThumbs()));
        }

        private double ToValue(double pixels)
        {
            // Scales pixels by the value span over the track width; when Maximum equals Minimum
            // this gives 0, so a drag changes nothing.
            return pixels / TrackWidth * (Maximum - Minimum);
        }

        private double ToPixels(double value)
        {
            // The inverse of ToValue; for example, 50 in 0 to 100 on an 80 px track gives 40. An
            // empty or inverted range puts the thumb at 0.
            return Maximum > Minimum ? (value - Minimum) / (Maximum - Minimum) * TrackWidth : 0;
        }

        private void PlaceThumbs()
        {
            // The track is sized here, so it takes the RangeWidth in force at the last value
            // change.
            _track.Width = RangeWidth;
            SetLeft(_lowerThumb, ToPixels(LowerValue));
            SetLeft(_upperThumb, ThumbWidth + ToPixels(UpperValue));
        }
    }
}
