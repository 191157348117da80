/*
 * Holds a lower and an upper bound that start at the smallest and largest of the given values.
 * Every set of either bound notifies the view and runs the owner's change action, and Contains
 * tests a value against the current bounds, both included.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dial.PlugIns.Standard.Offline.ViewModel
{
    /// <summary>
    /// A range between the lowest and highest value of the region's articles, narrowed by the slider.
    /// </summary>
    public class FilterRange : ViewModelBase
    {
        private readonly Action _changed;
        private double _lower;
        private double _upper;

        public double Minimum { get; }
        public double Maximum { get; }

        public double Lower
        {
            get => _lower;
            set
            {
                // The value is stored as given, with no clamping, and the callback runs even when
                // the value has not changed.
                _lower = value;
                RaisePropertyChanged(nameof(Lower));
                _changed();
            }
        }

        public double Upper
        {
            get => _upper;
            set
            {
                _upper = value;
                RaisePropertyChanged(nameof(Upper));
                _changed();
            }
        }

        public FilterRange(IEnumerable<double> values, Action changed)
        {
            _changed = changed;
            // DefaultIfEmpty turns an empty sequence into a single 0, so a region with no articles
            // gives a range of 0 to 0 instead of throwing.
            Minimum = _lower = values.DefaultIfEmpty().Min();
            Maximum = _upper = values.DefaultIfEmpty().Max();
        }

        public bool Contains(double value)
        {
            return value >= Lower && value <= Upper;
        }

        public void Reset()
        {
            // Each of the two sets runs the change action, so a reset reports twice unless the
            // owner mutes it.
            Lower = Minimum;
            Upper = Maximum;
        }
    }
}
