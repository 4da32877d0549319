/*
 * Hosts the main window, which binds to one SessionView created at startup; its browse handler
 * turns a chosen file into an UploadFile and appends it to the editing request's files.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Microsoft.Win32;

namespace HttpInvoker
{
    /// <summary>
    ///     Interaction logic for MainWindow.xaml
    /// </summary>
    [SuppressMessage("ReSharper", "PartialTypeWithSinglePart")]
    public partial class MainWindow
    {
        private readonly SessionView _session;

        public MainWindow()
        {
            InitializeComponent();

            _session = new SessionView();
            DataContext = _session;
        }

        private void OnBrowseFile(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog();
            // ShowDialog returns a nullable bool, so both cancel (false) and no result (null)
            // count as no selection.
            if (!dlg.ShowDialog().GetValueOrDefault())
                return;

            var fileName = dlg.FileName;
            UploadFile file;
            try
            {
                file = UploadFile.FromFile(fileName);
            }
            catch (Exception ex)
            {
                // A file that cannot be loaded is reported through the session message and nothing
                // is added to the request.
                _session.Message = ex.Message;
                return;
            }

            _session.EditingEntry.Request.Files.Add(file);
            // Refresh makes the grid re-read its items so the new file appears.
            FilesGrid.Items.Refresh();
        }
    }
}
