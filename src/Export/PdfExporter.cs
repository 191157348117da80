/*
 * Saves an article's datasheet as a PDF at a path the user picks. ExportDatasheet shows the save
 * dialog and keeps a wait cursor up during the work. It then either copies a fixed demo PDF from
 * the resources or has WriteDatasheet draw one page with a logo, a title and a two-column list of
 * details. Any exception is caught and only logged, so the caller never sees a failure.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using Dial.Infrastructure.Logging;
using Dial.PlugIns.Backend.ArticleDetails;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Dial.PlugIns.Standard.Offline.Resources;
using Dial.PlugInComponents.Model;
using Microsoft.Win32;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Dial.PlugIns.Standard.Offline.Export
{
	public class PdfExporter
	{
		private readonly LocalizedConfiguration _config;
		private readonly ILogger _logger;
		private readonly bool _demoMode;

		public PdfExporter(DatabaseAccess databaseAccess, LocalizedConfiguration config, LoggingController loggingController, bool demoMode)
		{
			_config = config;
			_logger = loggingController.Factory.CreateForType<PdfExporter>();
			_demoMode = demoMode;
		}

		public void ExportDatasheet(Article article)
		{
			try
			{
				var dialog = new SaveFileDialog { FileName = article.Number + ".pdf", Filter = "PDF (*.pdf)|*.pdf" };
				// ShowDialog returns a nullable bool, and anything but true ends the export
				// without writing.
				if (dialog.ShowDialog() != true)
				{
					return;
				}

				// The cursor is put back on every way out of this block, including the demo return
				// and exceptions.
				using (new WaitCursor())
				{
					if (_demoMode)
					{
						File.WriteAllBytes(dialog.FileName, Resource.DemoDatasheet);
						return;
					}

					WriteDatasheet(article, dialog.FileName);
				}
			}
			catch (Exception ex)
			{
				_logger.Error("Can't export datasheet. " + ex.Message);
			}
		}

		private void WriteDatasheet(Article article, string fileName)
		{
			// Set before the first XFont is created, since the Arial fonts below are looked up
			// through these global settings.
			GlobalFontSettings.UseWindowsFontsUnderWindows = true;
			var document = new PdfDocument();
			using (var graphics = XGraphics.FromPdfPage(document.AddPage()))
			using (var logoStream = new MemoryStream())
			{
				Resource.PDFLogo.Save(logoStream, ImageFormat.Png);
				// Coordinates are in points from the top-left corner: the logo fills 120 by 40 at
				// (40, 40), and the title sits at y 110.
				graphics.DrawImage(XImage.FromStream(logoStream), 40, 40, 120, 40);
				graphics.DrawString(article.Name + " " + article.Number, new XFont("Arial", 16, XFontStyleEx.Bold), XBrushes.Black, 40, 110);

				var font = new XFont("Arial", 10);
				var top = 140.0;
				// Each detail takes a 16 point line, with labels at x 40 and values at x 200; for
				// example, the fifth detail is drawn at y 140 + 4 × 16 = 204.
				foreach (var detail in new ArticleDetailsGenerator().GetArticleDetails(article, _config))
				{
					graphics.DrawString(detail.Key, font, XBrushes.Black, 40, top);
					graphics.DrawString(detail.Value, font, XBrushes.Black, 200, top);
					top += 16;
				}
			}

			// Saved only after the graphics object has been disposed, which ends drawing on the
			// page.
			document.Save(fileName);
		}
	}
}
