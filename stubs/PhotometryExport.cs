// Stand-in for the maker's photometry export library (Dial.PhotometryExport.*): a plain export dialog
// and one file per chosen type, holding the luminaire's data in a plain EULUMDAT or IES LM-63 text layout.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Dial.FilepathGenerator.GenerationPattern;
using Dial.PhotometryExport.Model;
using Dial.PhotometryExport.Model.Enumerations;
using Dial.PhotometryExport.PhotometrySuiteWrapping.Abstractions;
using Ookii.Dialogs.Wpf;

namespace Dial.PhotometryExport.Model.Enumerations
{
    public enum FileType { LDT, IES, LDTAndIES }
}

namespace Dial.PhotometryExport.Model
{
    public class PhotometryFile
    {
        public FileType FileType { get; set; }
        public string Path { get; set; }
        public double RotationAngle { get; set; }
        public Structure.Article Luminaire { get; set; }
    }
}

namespace Dial.PhotometryExport.Import.Structure
{
    public class Importer
    {
        public List<PhotometryFile> Parse(global::Structure.Article luminaire, FileType fileTypes, FilenamePattern pattern,
            string exportPath, double rotationAngle, bool separateFolders, bool overwrite)
        {
            var types = fileTypes == FileType.LDTAndIES ? new[] { FileType.LDT, FileType.IES } : new[] { fileTypes };
            return types.Select(type => new PhotometryFile
            {
                FileType = type,
                Path = System.IO.Path.Combine(exportPath, pattern.CreateFilename(luminaire) + "." + type.ToString().ToLowerInvariant()),
                RotationAngle = rotationAngle,
                Luminaire = luminaire
            }).ToList();
        }
    }
}

namespace Dial.PhotometryExport.PhotometrySuiteWrapping.Abstractions
{
    public interface IPhotometrySuiteWrapper
    {
        string CreateFileContent(PhotometryFile file);
    }
}

namespace Dial.PhotometryExport.PhotometrySuiteWrapping
{
    public class PhotometrySuiteWrapper : IPhotometrySuiteWrapper
    {
        public string CreateFileContent(PhotometryFile file)
        {
            var luminaire = file.Luminaire;
            var angles = luminaire.Intensities.Select((x, i) => (i * 180.0 / Math.Max(1, luminaire.Intensities.Count - 1)).ToString(CultureInfo.InvariantCulture));
            var intensities = luminaire.Intensities.Select(x => x.ToString(CultureInfo.InvariantCulture));
            var flux = luminaire.Flux.ToString(CultureInfo.InvariantCulture);
            var lines = file.FileType == FileType.LDT
                ? new[] { luminaire.Name, luminaire.Number, luminaire.LampName, flux, file.RotationAngle.ToString(CultureInfo.InvariantCulture) }.Concat(angles).Concat(intensities)
                : new[] { "IESNA:LM-63-2002", "[LUMCAT] " + luminaire.Number, "[LUMINAIRE] " + luminaire.Name, "[LAMP] " + luminaire.LampName, "TILT=NONE",
                    "1 " + flux + " 1 " + luminaire.Intensities.Count + " 1 1 2 0 0 0", string.Join(" ", angles), "0", string.Join(" ", intensities) };
            return string.Join(Environment.NewLine, lines) + Environment.NewLine;
        }
    }
}

namespace Dial.PhotometryExport.Export
{
    public class PhotometryExporter
    {
        private readonly IPhotometrySuiteWrapper _wrapper;

        public PhotometryExporter(IPhotometrySuiteWrapper wrapper)
        {
            _wrapper = wrapper;
        }

        public void ExportFiles(List<PhotometryFile> files)
        {
            foreach (var file in files)
            {
                File.WriteAllText(file.Path, _wrapper.CreateFileContent(file));
            }
        }
    }
}

namespace Dial.PhotometryExport.Gui
{
    public class PhotometryExportDialog : Window
    {
        private readonly ComboBox _fileTypes = new ComboBox { ItemsSource = Enum.GetValues(typeof(FileType)), SelectedIndex = 0 };
        private readonly TextBox _exportPath = new TextBox();
        private readonly TextBox _rotationAngle = new TextBox { Text = "0" };

        public FileType GetExportFileTypes => (FileType)_fileTypes.SelectedItem;
        public string GetExportPath => _exportPath.Text;
        public double GetRotationAngle => double.Parse(_rotationAngle.Text, CultureInfo.InvariantCulture);

        public PhotometryExportDialog(bool showRotationAngle)
        {
            Title = "Export photometry";
            SizeToContent = SizeToContent.WidthAndHeight;
            var browseButton = new Button { Content = "Folder..." };
            browseButton.Click += (sender, e) =>
            {
                var dialog = new VistaFolderBrowserDialog { SelectedPath = _exportPath.Text };
                if (dialog.ShowDialog() == true) _exportPath.Text = dialog.SelectedPath;
            };
            var okButton = new Button { Content = "Export", IsDefault = true };
            okButton.Click += (sender, e) =>
            {
                if (Directory.Exists(GetExportPath)) DialogResult = true;
            };
            var panel = new StackPanel { Width = 300, Margin = new Thickness(10) };
            panel.Children.Add(_fileTypes);
            panel.Children.Add(_exportPath);
            panel.Children.Add(browseButton);
            if (showRotationAngle) panel.Children.Add(_rotationAngle);
            panel.Children.Add(okButton);
            Content = panel;
        }
    }
}
