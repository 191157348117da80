/*
 * Backs the detail page for one article. The constructor looks the article up by id, builds an
 * Exporter, sets export button visibility from the configuration and generates the detail pairs to
 * display. Each send or export command performs its action through DatabaseAccess or the Exporter,
 * then records a statistics entry for the same article. The Back command raises Close so the owner
 * can drop this page.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Dial.Css.Api.Client.PlugIns.Enums;
using Dial.PlugIns.Backend.ArticleDetails;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Dial.PlugIns.Standard.Offline.Export;

namespace Dial.PlugIns.Standard.Offline.ViewModel
{
    internal class ArticleDetailsViewModel : ViewModelBase
    {
        private readonly DatabaseAccess _databaseAccess;
        private readonly StatisticsController _statisticsController;
        private readonly Exporter _exporter;

        public ICommand BackCommand { get; set; }
        public ICommand SendToDialuxCommand { get; set; }
        public ICommand ExportPhotometryCommand { get; set; }
        public ICommand ExportIesXmlCommand { get; set; }
        public ICommand ExportDataSheetCommand { get; set; }

        /// <summary>
        /// These visibilities are set once in the constructor, and their setters raise no
        /// PropertyChanged, so later changes would not reach a bound view.
        /// </summary>
        public Visibility ExportIesXmlVisibility { get; set; }
        public Visibility ExportPhotometryVisibility { get; set; }
        public Visibility ExportPdfVisibility { get; set; }
        public PlugInComponents.Model.Article Article { get; set; }
        public Dictionary<string, string> ArticleDetails { get; set; }

        public ArticleDetailsViewModel(
            DatabaseAccess databaseAccess,
            int articleId,
            LocalizedConfiguration config,
            LoggingController loggingController,
            StatisticsController statisticsController,
            bool demoMode)
        {
            _databaseAccess = databaseAccess;
            _statisticsController = statisticsController;
            // Each details page gets its own Exporter, built from the same database access,
            // configuration, logging and demo flag.
            _exporter = new Exporter(databaseAccess, config, loggingController, demoMode);

            // articleId must be present in Articles; every command and the detail generation below
            // act on this one instance.
            Article = _databaseAccess.Articles[articleId];

            InitializeCommands();

            // IES/XML export is opt-in and shown only when the configuration enables it, while
            // photometry and PDF export are shown unless explicitly disabled.
            ExportIesXmlVisibility = config.IsUsingUniXmlExport ? Visibility.Visible : Visibility.Collapsed;
            ExportPhotometryVisibility = config.PhotometryExportDisabled ? Visibility.Collapsed : Visibility.Visible;
            ExportPdfVisibility = config.PdfExportDisabled ? Visibility.Collapsed : Visibility.Visible;

            var articleDetailsGenerator = new ArticleDetailsGenerator();
            // This must follow the Article lookup, because the generator reads the article
            // together with the configuration.
            ArticleDetails = articleDetailsGenerator.GetArticleDetails(Article, config);
        }

        private void InitializeCommands()
        {
            BackCommand = new RelayCommand(x =>
            {
                InvokeClose();
            });
            SendToDialuxCommand = new RelayCommand(param =>
            {
                SendToDialux();
            });
            ExportPhotometryCommand = new RelayCommand(param =>
            {
                ExportPhotometry();
            });
            ExportIesXmlCommand = new RelayCommand(param =>
            {
                ExportIesXml();
            });
            ExportDataSheetCommand = new RelayCommand(param =>
            {
                ExportDatasheet();
            });
        }
        /// <summary>
        /// This sends the article id the page was opened with, as the result list does.
        /// </summary>
        private void SendToDialux()
        {
            _databaseAccess.SendToDialux(Article.Id);
            // The statistic is sent only after the action returns; if the action throws, no entry
            // is recorded.
            _statisticsController.SendStatisticEntry(PlugInAction.SearchAndLoadInProject, Article);
        }
        private void ExportPhotometry()
        {
            _exporter.ExportPhotometry(Article);
            _statisticsController.SendStatisticEntry(PlugInAction.SearchAndExportPhotometry, Article);
        }
        private void ExportIesXml()
        {
            _exporter.ExportIesXml(Article);
            _statisticsController.SendStatisticEntry(PlugInAction.SearchAndExportIES, Article);
        }
        private void ExportDatasheet()
        {
            _exporter.ExportDatasheet(Article);
            _statisticsController.SendStatisticEntry(PlugInAction.SearchAndGeneratePDF, Article);
        }
        public event Action Close;
        /// <summary>
        /// With no subscriber, the back command does nothing.
        /// </summary>
        private void InvokeClose()
        {
            Close?.Invoke();
        }
    }
}
