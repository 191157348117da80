/*
 * Exports data for one catalogue article in three forms: photometry files, IES TM-33 XML files and
 * a PDF datasheet. Photometry export shows a dialog for file types, path and rotation. In demo
 * mode it writes bundled sample files instead. Otherwise it loads the luminaire structure through
 * the file cache, parses it into files named from lamp and article name, and passes them to a
 * PhotometryExporter. IES XML export is skipped in demo mode, asks for a folder and remembers it
 * in user settings. Datasheets go to the PdfExporter built once in the constructor, and failures
 * in both other exports are logged and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.IO;
using Dial.FilepathGenerator.GenerationPattern;
using Dial.IESTM33.Parsing;
using Dial.Catalogues.Updater.Xml;
using Dial.PhotometryExport.Export;
using Dial.Infrastructure.Logging;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Ookii.Dialogs.Wpf;
using System.Linq;
using System.Windows.Forms;
using Dial.PhotometryExport.Gui;
using Dial.PhotometryExport.Model;
using Dial.PhotometryExport.Model.Enumerations;
using Dial.PhotometryExport.PhotometrySuiteWrapping;
using Dial.PhotometryExport.PhotometrySuiteWrapping.Abstractions;
using Dial.PlugIns.Standard.Offline.Resources;
using Dial.PlugIns.Standard.Offline.Properties;
using Dial.PlugInComponents.Model;

namespace Dial.PlugIns.Standard.Offline.Export
{
	public class Exporter
	{
		private readonly DatabaseAccess _databaseAccess;
		private readonly LocalizedConfiguration _config;
		private readonly ILogger _logger;
		private readonly bool _demoMode;
		/// <summary>
		/// Built once in the constructor with the same dependencies and demo flag, then reused for
		/// every datasheet export.
		/// </summary>
		private PdfExporter _pdfExporter;

		public Exporter(DatabaseAccess databaseAccess, LocalizedConfiguration config, LoggingController loggingController, bool demoMode)
		{
			_databaseAccess = databaseAccess;
			_config = config;
			_logger = loggingController.Factory.CreateForType<Exporter>();
			_demoMode = demoMode;
			_pdfExporter =
				new PdfExporter(databaseAccess, config, loggingController, demoMode);
		}

		/// <summary>
		/// Only a dialog result of true proceeds; cancelling, or a null result, does nothing. Any
		/// exception from the dialog, the database, parsing or writing is caught below and logged
		/// by message only, so the caller never sees a failure.
		/// </summary>
		public void ExportPhotometry(Article article)
		{
			try
			{
				var photometryExportDialog = new PhotometryExportDialog(false);
				if (photometryExportDialog.ShowDialog() == true)
				{
					// The wait cursor is disposed when the using block ends, including on the
					// early return of the demo branch.
					using (new WaitCursor())
					{
						if (_demoMode)
						{
							// Demo exports use only the chosen file types and folder and never
							// touch the database.
							ExportDemoPhotometries(photometryExportDialog.GetExportFileTypes, photometryExportDialog.GetExportPath);
							return;
						}

						// Unlike ExportIesXml, no language id is passed and the result is used
						// without cloning.
						var structureArticle = _databaseAccess.Dba.GetLuminaireUsingFileCache(article.NodeId);
						var importer = new PhotometryExport.Import.Structure.Importer();
						// Fragments are added in order, lamp name first and then article name, and
						// are joined with the underline separator.
						var filenamePattern = new FilenamePattern
						{
							Separator = Dial.FilepathGenerator.GenerationPattern.Enums.SeparatorOptions.Underline,
						};
						filenamePattern.PatternOptions.Add(new PatternFragment(Dial.FilepathGenerator.GenerationPattern.Enums.DynamicPatternOptions.LampName));
						filenamePattern.PatternOptions.Add(new PatternFragment(Dial.FilepathGenerator.GenerationPattern.Enums.DynamicPatternOptions.ArticleName));
						var files = importer.Parse(structureArticle, photometryExportDialog.GetExportFileTypes, filenamePattern,
							photometryExportDialog.GetExportPath, photometryExportDialog.GetRotationAngle, false, true);

						// A new wrapper and exporter are created for every export call.
						IPhotometrySuiteWrapper photometrySuiteWrapper = new PhotometrySuiteWrapper();
						PhotometryExporter photometryExporter = new PhotometryExporter(photometrySuiteWrapper);
						photometryExporter.ExportFiles(files);
					}
				}
			}
			catch (Exception ex)
			{
				_logger.Error("Can't export photometry. " + ex.Message);
			}
		}

		/// <summary>
		/// An LDT type writes only the LDT sample and an IES type writes only the IES sample. Any
		/// other value writes both. Files keep fixed names in exportPath and File.WriteAllBytes
		/// replaces existing files. Write errors propagate to the catch in ExportPhotometry.
		/// </summary>
		private void ExportDemoPhotometries(FileType fileType, string exportPath)
		{
			var demoPhotometries = new Dictionary<string, byte[]>();
			if (fileType == FileType.LDT)
			{
				demoPhotometries.Add("DemoLdt.ldt", Resource.DemoLdt);
			}
			else if (fileType == FileType.IES)
			{
				demoPhotometries.Add("DemoIes.ies", Resource.DemoIes);
			}
			else
			{
				demoPhotometries.Add("DemoLdt.ldt", Resource.DemoLdt);
				demoPhotometries.Add("DemoIes.ies", Resource.DemoIes);
			}

			if (demoPhotometries.Any())
			{
				foreach (var demoPhotometry in demoPhotometries)
				{
					File.WriteAllBytes(Path.Combine(exportPath, demoPhotometry.Key), demoPhotometry.Value);
				}
			}
		}

		/// <summary>
		/// In demo mode this returns before any cursor or dialog is shown. Otherwise the wait
		/// cursor covers the folder dialog and the export.
		/// </summary>
		public void ExportIesXml(Article article)
		{
			if (_demoMode)
			{
				return;
			}

			using (new WaitCursor())
			{
				var iesTM33Exporter = new IESTM33Exporter(_databaseAccess.Dba);

				var dialog = new VistaFolderBrowserDialog();
				// The dialog starts at the folder from the last successful export.
				dialog.SelectedPath = Settings.Default.ExportPathIesXmls;
				if (dialog.ShowDialog() == false)
				{
					return;
				}

				try
				{
					// The lookup uses the current language, and the export works on the clone
					// rather than the instance the cache returned; a result that is not a
					// Structure.Article becomes null.
					var structureArticle =
						_databaseAccess.Dba.GetLuminaireUsingFileCache(article.NodeId, _databaseAccess.LanguageId).Clone() as
							Structure.Article;
					string remove = "<Article_Name> <Article_Number> <Lamp_Name>";
					iesTM33Exporter.ExportIESTM33s(structureArticle, dialog.SelectedPath, remove);
					// The folder is saved only after the export returns without an exception, so a
					// failed export leaves the previous folder in place.
					Settings.Default.ExportPathIesXmls = dialog.SelectedPath;
					Settings.Default.Save();
				}
				catch (Exception ex)
				{
					_logger.Error("Can't export IES XML. " + ex.Message);
				}
				finally
				{
					// Runs after every attempt, whether it succeeded or failed, forcing a full
					// collection and waiting for pending finalizers.
					GC.Collect();
					GC.WaitForPendingFinalizers();
				}
			}
		}
		
		
		public void ExportDatasheet(Article article)
		{
			_pdfExporter.ExportDatasheet(article);
		}
	}
}
