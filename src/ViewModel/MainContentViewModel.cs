/*
 * View model for the main window. It takes title, layout sizes, logo and links from the
 * configuration once at construction and exposes them as bindable properties. Its commands open
 * the website or about link or start a catalogue update. It owns the article search view model,
 * created later through InitializeArticleSearch. When that search reports a selected database, it
 * clears the search and forwards the selection through its own DatabaseSelected event.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Dial.PlugIns.Standard.Offline.Updater;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Dial.Catalogues.UpdateDetection;
using Dial.Infrastructure.Logging;
using Dial.PhotometryExport.Export;
using Dial.PhotometryExport.PhotometrySuiteWrapping;
using Dial.PlugIns.Standard.Offline.Resources;
using Dial.PlugIns.Standard.Offline.Properties;
using Dial.FilepathGenerator.GenerationPattern;
using Dial.IESTM33.Parsing;
using Dial.Catalogues.Updater.Xml;
using Ookii.Dialogs.Wpf;
using System.Windows.Forms;

namespace Dial.PlugIns.Standard.Offline.ViewModel
{
	internal class MainContentViewModel : ViewModelBase
	{
		private ArticleSearchViewModel _articleSearch;
		private readonly LocalizedConfiguration _config;
		private readonly LoggingController _loggingController;
		private readonly StatisticsController _statisticsController;
		private readonly List<SearchTableLocationInformation> _searchTablePaths;
		private readonly ILogger _logger;
		private readonly bool _demoMode;

		public ArticleSearchViewModel ArticleSearch
		{
			get { return _articleSearch; }
			// Only this property raises a change notification; the auto-properties below are set
			// in the constructor, and later changes to them do not reach the view.
			set { _articleSearch = value; RaisePropertyChanged("ArticleSearch"); }
		}
		
		public ImageSource Logo { get; set; }
		
		public double MinHeight { get; set; }
		
		public double HeaderHeight { get; set; }
		public Thickness LogoMargin { get; set; }
		
		public double LogoHeight { get; set; }

		public ICommand LogoLinkCommand { get; set; }
		
		public ICommand AboutUsCommand { get; set; }
		
		public ICommand UpdateCommand { get; set; }
		
		public Visibility AboutLinkVisibility { get; set; }
		
		public string WindowTitle { get; set; }

		public MainContentViewModel(LocalizedConfiguration config, LoggingController loggingController, StatisticsController statisticsController, PlugInUpdater updater, List<SearchTableLocationInformation> searchTablePaths, bool demoMode)
		{
			_demoMode = demoMode;
			WindowTitle = config.ManufacturerDisplayName;
			// The header height is added to a fixed 600, so a header of 80 gives a minimum height
			// of 680.
			MinHeight = 600 + config.HeaderHeight;
			HeaderHeight = config.HeaderHeight;
			LogoMargin =
				new Thickness(config.LogoMarginLeft, config.LogoMarginTop, 0, 0);
			LogoHeight = config.LogoHeight;
			// LoadLogo runs before the fields below are assigned and uses only its argument.
			LoadLogo(demoMode);
			_config = config;
			_loggingController = loggingController;
			_statisticsController = statisticsController;
			_searchTablePaths = searchTablePaths;
			_logger = loggingController.Factory.CreateForType<MainContentViewModel>();
			// The lambdas capture the config object, so link values are read when the command
			// runs.
			LogoLinkCommand = new RelayCommand(param => OpenLink(config.WebsiteLink));
			AboutUsCommand = new RelayCommand(param => OpenLink(config.AboutPageLink));
			UpdateCommand = new RelayCommand(param => updater.UpdateAll());
			SetAboutLinkVisibility(config);
		}
				
		/// <summary>
		/// Demo mode loads Config/Logo.png from the folder of the executing assembly as a file URI;
		/// otherwise the logo comes from a pack resource compiled into the application.
		/// </summary>
		private void LoadLogo(bool demoMode)
		{
			if (demoMode)
			{
				var logoUri = new Uri(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
					"Config/Logo.png"));
				Logo = new BitmapImage(logoUri);
				return;
			}

			Logo = new BitmapImage(
				new Uri("pack://application:,,,/Resources/Images/Logo.png"));
		}
		
		/// <summary>
		/// ArticleSearch stays null until this is called. Each call creates a new search view model
		/// and subscribes to its DatabaseSelected event.
		/// </summary>
		public void InitializeArticleSearch(DatabaseAccess databaseAccess)
		{
			ArticleSearch = new ArticleSearchViewModel(databaseAccess, _config, _loggingController, _statisticsController, _searchTablePaths, _demoMode);
			ArticleSearch.DatabaseSelected += InvokeDatabaseSelected;
		}

		private void SetAboutLinkVisibility(LocalizedConfiguration config)
		{
			// Collapsed for an empty or whitespace link, the same case in which OpenLink does
			// nothing.
			AboutLinkVisibility = string.IsNullOrWhiteSpace(config.AboutPageLink) ? Visibility.Collapsed : Visibility.Visible;
		}

		/// <summary>
		/// The URL is handed to Process.Start for the system to open. Any failure is caught and
		/// logged without the exception details.
		/// </summary>
		private void OpenLink(string url)
		{
			if (string.IsNullOrWhiteSpace(url))
			{
				return;
			}

			try
			{
				Process.Start(new ProcessStartInfo(url));
			}
			catch
			{
				_logger.Error("Can't open url.");
			}
		}

		public event Action<SearchTableLocationInformation> DatabaseSelected;

		/// <summary>
		/// ArticleSearch is cleared first, raising its change notification, before forwarding, so a
		/// new search needs another InitializeArticleSearch call.
		/// </summary>
		private void InvokeDatabaseSelected(SearchTableLocationInformation database)
		{
			ArticleSearch = null;
			DatabaseSelected?.Invoke(database);
		}
	}
}
