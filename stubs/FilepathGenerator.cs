// Stand-in for the maker's file name library (Dial.FilepathGenerator.GenerationPattern): builds a file
// name from a luminaire's values, one fragment after the other.
using System.Collections.Generic;
using System.Linq;
using Dial.FilepathGenerator.GenerationPattern.Enums;

namespace Dial.FilepathGenerator.GenerationPattern.Enums
{
    public enum SeparatorOptions { Underline }

    public enum DynamicPatternOptions { LampName, ArticleName }
}

namespace Dial.FilepathGenerator.GenerationPattern
{
    public class PatternFragment
    {
        public DynamicPatternOptions Option { get; }

        public PatternFragment(DynamicPatternOptions option)
        {
            Option = option;
        }

        public string GetValue(Structure.Article luminaire)
        {
            return Option == DynamicPatternOptions.LampName ? luminaire.LampName : luminaire.Name;
        }
    }

    public class FilenamePattern
    {
        public SeparatorOptions Separator { get; set; }
        public List<PatternFragment> PatternOptions { get; } = new List<PatternFragment>();

        public string CreateFilename(Structure.Article luminaire)
        {
            var name = string.Join("_", PatternOptions.Select(x => x.GetValue(luminaire)));
            return string.Concat(name.Split(System.IO.Path.GetInvalidFileNameChars()));
        }
    }
}
