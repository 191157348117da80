// Stand-in for the maker's file name library (Dial.FilepathGenerator.GenerationPattern): builds a file
// name from a luminaire's values, one fragment after the other.
using System.Collections.Generic;
using System.Linq;
using Dial.FilepathGenerator.GenerationPattern.Enums;

namespace Dial.FilepathGenerator.GenerationPattern.Enums
{
    public enum SeparatorOptions { Underline, Hyphen }

    public enum DynamicPatternOptions { LampName, ArticleName, ArticleNumber }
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
            switch (Option)
            {
                case DynamicPatternOptions.LampName: return luminaire.LampName;
                case DynamicPatternOptions.ArticleName: return luminaire.Name;
                default: return luminaire.Number;
            }
        }
    }

    public class FilenamePattern
    {
        public SeparatorOptions Separator { get; set; }
        public List<PatternFragment> PatternOptions { get; } = new List<PatternFragment>();

        public string CreateFilename(Structure.Article luminaire)
        {
            var name = string.Join(Separator == SeparatorOptions.Underline ? "_" : "-", PatternOptions.Select(x => x.GetValue(luminaire)));
            return string.Concat(name.Split(System.IO.Path.GetInvalidFileNameChars()));
        }
    }
}
