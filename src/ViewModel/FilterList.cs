/*
 * Each FilterOption calls back into its list when its IsSelected really changes, and the list then
 * announces SelectedOption and runs the owner's change action. Setting SelectedOption flips many
 * options in one loop, so the _selecting flag mutes those per-option callbacks and a single
 * notification follows the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dial.PlugInComponents.Model;

namespace Dial.PlugIns.Standard.Offline.ViewModel
{
    /// <summary>
    /// The distinct values of one article property as options. An article matches when nothing is
    /// selected or its value is one of the selected options.
    /// </summary>
    public class FilterList : ViewModelBase
    {
        private readonly Func<Article, string> _value;
        private readonly Action _changed;
        private bool _selecting;

        public List<FilterOption> Options { get; set; }

        /// <summary>
        /// Single choice for the combo boxes: selects this option alone, or none for null.
        /// </summary>
        public FilterOption SelectedOption
        {
            // When several options are selected, this gives the first in sorted order.
            get => Options.FirstOrDefault(x => x.IsSelected);
            set
            {
                _selecting = true;
                // Setting null clears every option, because no option equals null.
                Options.ForEach(x => x.IsSelected = x == value);
                _selecting = false;
                // Runs even when no option changed, so the owner filters again on every set.
                InvokeChanged();
            }
        }

        public FilterList(IEnumerable<Article> articles, Func<Article, string> value, Action changed)
        {
            _value = value;
            _changed = changed;
            // Null and empty values give no option, and duplicates collapse; for example, B, A,
            // empty, B give the options A and B. An article with an empty value therefore matches
            // only while nothing is selected.
            Options = articles.Select(value).Where(x => !string.IsNullOrEmpty(x)).Distinct().OrderBy(x => x)
                .Select(x => new FilterOption(x, InvokeChanged)).ToList();
        }

        public bool Matches(Article article)
        {
            // The comparison with the article's value is exact and case-sensitive.
            return Options.All(x => !x.IsSelected) || Options.Any(x => x.IsSelected && x.Name == _value(article));
        }

        private void InvokeChanged()
        {
            if (_selecting)
            {
                return;
            }

            RaisePropertyChanged(nameof(SelectedOption));
            _changed();
        }
    }

    public class FilterOption : ViewModelBase
    {
        private readonly Action _changed;
        private bool _isSelected;

        public string Name { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Setting the same value again does nothing: no notification and no callback.
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
                _changed();
            }
        }

        public FilterOption(string name, Action changed)
        {
            Name = name;
            _changed = changed;
        }
    }
}
