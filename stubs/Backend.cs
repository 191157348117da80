// Stand-in for the maker's plug-in backend library (Dial.PlugIns.Backend.*): text search, sorting,
// the result list rows and the detail pairs of an article.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dial.PlugInComponents.Model;
using Dial.PlugIns.Models;

namespace Dial.PlugIns.Backend.ArticleSearch
{
    public class TextSearch
    {
        public List<Article> SearchByText(List<Article> articles, string text)
        {
            var words = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return articles.Where(article => words.All(word =>
                (article.Name + " " + article.Number).IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
        }
    }

    public class SortDefinition
    {
        public string Label { get; set; }
        public Func<Article, object> Key { get; set; }
        public bool Descending { get; set; }
    }

    public class ArticleSortOrder
    {
        public List<SortDefinition> SortOrder { get; } = new List<SortDefinition>
        {
            new SortDefinition { Label = "Name", Key = x => x.Name },
            new SortDefinition { Label = "Number", Key = x => x.Number },
            new SortDefinition { Label = "Flux, highest first", Key = x => x.Flux, Descending = true },
            new SortDefinition { Label = "Power, lowest first", Key = x => x.Power }
        };
    }

    public class ArticleSorter
    {
        public List<Article> SortArticles(List<Article> articles, SortDefinition definition)
        {
            return (definition.Descending ? articles.OrderByDescending(definition.Key) : articles.OrderBy(definition.Key)).ToList();
        }
    }
}

namespace Dial.PlugIns.Backend.ResultList
{
    public class ResultListArticle
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public string Details { get; set; }
    }

    public class ArticleToResultListArticleConverter
    {
        public ResultListArticle ConvertArticle(Article article)
        {
            return new ResultListArticle
            {
                Id = article.Id,
                Name = article.Name,
                Number = article.Number,
                Details = string.Format(CultureInfo.InvariantCulture, "{0} lm, {1} W", article.Flux, article.Power)
            };
        }
    }
}

namespace Dial.PlugIns.Backend.ArticleDetails
{
    public class ArticleDetailsGenerator
    {
        public Dictionary<string, string> GetArticleDetails(Article article, LocalizedConfiguration config)
        {
            var details = new Dictionary<string, string>
            {
                { "Manufacturer", config.ManufacturerDisplayName },
                { "Name", article.Name },
                { "Number", article.Number },
                { "Luminous flux", article.Flux.ToString(CultureInfo.InvariantCulture) + " lm" },
                { "Power", article.Power.ToString(CultureInfo.InvariantCulture) + " W" },
                { "Regions", string.Join(", ", article.Regions) },
                { "Product type", article.ProductType },
                { "Application", article.Application },
                { "Mounting", article.MountingType },
                { "Light distribution", article.LightDistribution },
                { "Light colour", article.LightColour },
                { "Shape", article.Shape },
                { "IP", article.Ip },
                { "IK", article.Ik },
                { "Lamp type", article.LampType },
                { "Socket", article.Socket },
                { "Emergency lighting", article.EmergencyLighting }
            };
            return details.Where(x => !string.IsNullOrEmpty(x.Value)).ToDictionary(x => x.Key, x => x.Value);
        }
    }
}
