/*
 * Lets the user pick an .exe or .msi file and rejects unsupported picks while the dialog is still
 * open. For an accepted file it shows the name, folder, SHA-256 hash and signer organization in
 * text boxes, each with a button that copies its value to the clipboard.
 */
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PedmFileParametersExtractor
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new OpenFileDialog
            {
                Filter = SupportedFileTypes.DialogFilter,
                DefaultExt = ".exe",
                CheckFileExists = true,
                ValidateNames = true
            };

            // FileOk fires before the dialog closes, and cancelling it keeps the dialog open, so
            // ShowDialog returns true only for files that pass the content check.
            openFileDialog.FileOk += FileDialog_FileOk;

            if (openFileDialog.ShowDialog() == true)
            {
                txtFilePath.Text = openFileDialog.FileName;
                txtFilePath.Foreground = Brushes.Black;

                // Hashing reads the whole file synchronously, so the window waits until it
                // finishes.
                var parameters = ParametersExtractor.ExtractParameters(openFileDialog.FileName);
                txtHash.Text = parameters.Hash;
                txtName.Text = parameters.Name;
                txtPath.Text = parameters.Path;
                txtSignature.Text = parameters.Signature;
            }
        }

        private static void FileDialog_FileOk(object? sender, CancelEventArgs e)
        {
            // The sender is the dialog that raised the event, and its FileName is the path being
            // confirmed.
            if (!SupportedFileTypes.IsSupported(((OpenFileDialog)sender!).FileName, out var error))
            {
                MessageBox.Show(error, "Unsupported file", MessageBoxButton.OK, MessageBoxImage.Warning);
                e.Cancel = true;
            }
        }

        private void CopyHash_Click(object sender, RoutedEventArgs e) => Copy(txtHash.Text);

        private void CopyName_Click(object sender, RoutedEventArgs e) => Copy(txtName.Text);

        private void CopyPath_Click(object sender, RoutedEventArgs e) => Copy(txtPath.Text);

        private void CopySignature_Click(object sender, RoutedEventArgs e) => Copy(txtSignature.Text);

        private static void Copy(string text)
        {
            // Empty text is skipped, so a copy button pressed before any file is chosen leaves the
            // clipboard unchanged.
            if (!string.IsNullOrEmpty(text))
            {
                Clipboard.SetText(text);
            }
        }
    }
}
