/*
 * Dialog helpers that pick the files the add-in reads and writes: a RIF import file, a mapping
 * definition (.MAP) file to open or save, and a Revit family (.rfa). Start locations come from
 * last-used paths held by Application, and only GetMappingDefinitionFileName stores a new choice
 * back through Application.SetLastUsedBIXFile. Most helpers report success as a bool and hand the
 * chosen path through an out or ref parameter. WindowHandle adapts a raw window handle to
 * IWin32Window.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace RVTFabExchange
{
    public static class Utils
    {
        /// <summary>
        /// The out value is set to the last used file before the dialog opens. On cancel the method
        /// returns false while RIFFileName still holds that earlier path, which may be null.
        /// </summary>
        public static bool GetRIFFile(out string RIFFileName)
        {
            // first, try to get the last RIF file from the setting
            RIFFileName = Application.LastUsedRIFFile;

            // open the filedialog box
            OpenFileDialog ofdRIF = new();

            // if lastRIFfile is valid, set it as the default
            if (RIFFileName != null && File.Exists(RIFFileName))
            {
                // Folder and name are preselected only when the last file still exists; otherwise
                // the dialog opens at its default location.
                ofdRIF.InitialDirectory = Path.GetDirectoryName(RIFFileName);
                ofdRIF.FileName = Path.GetFileName(RIFFileName);
            }
            ofdRIF.Filter = "Revit Import File (*.RIF)|*.RIF";

            if (ofdRIF.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            RIFFileName = ofdRIF.FileName;
            return true;
        }

        /// <summary>
        /// Shows no dialog. It keeps the last used mapping file if that file exists; otherwise it
        /// falls back to a fixed path under the common application data folder, creating the folder
        /// and an empty file there when they are missing. File.Exists returns false for null, so a
        /// null last-used value also takes the fallback.
        /// </summary>
        public static bool GetBIXFile(out string BIXFileName)
        {
            BIXFileName = Application.LastUsedBIXFile;
            if (!File.Exists(BIXFileName))
            {
                BIXFileName = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Autodesk\FABtoRME\2014\RvtMapDefinition.MAP";
                try
                {
                    if (!Directory.Exists(Path.GetDirectoryName(BIXFileName)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(BIXFileName));
                    }

                    if (!File.Exists(BIXFileName))
                    {
                        // Dispose closes the stream File.Create returns, so the new empty file is
                        // not left open.
                        File.Create(BIXFileName).Dispose();
                    }
                }
                catch (Exception)
                {
                    // Any failure while creating the folder or file is shown to the user and
                    // reported as false, with BIXFileName still holding the fallback path.
                    _ = MessageBox.Show($"Error Creating Family mapping file\n{BIXFileName}.");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the chosen path and also stores it in familyFileName. On cancel it returns an
        /// empty string and leaves familyFileName unchanged.
        /// </summary>
        public static string GetFamilyNameFromUser(string dboxTitle, ref string familyFileName)
        {
            OpenFileDialog openFileDialog = new();
            string fileLocation = Application.FamilyLibraryPath();
            // FamilyLibraryPath must return non-null text; an empty path leaves the dialog's own
            // start folder.
            if (fileLocation.Length > 0)
            {
                openFileDialog.InitialDirectory = fileLocation;
            }

            openFileDialog.CheckFileExists = true;
            openFileDialog.AddExtension = true;
            openFileDialog.DefaultExt = "rfa";
            openFileDialog.Filter = "Revit Family Files (*.rfa)|*.rfa";
            openFileDialog.Multiselect = false;

            if (dboxTitle != null && dboxTitle != string.Empty)
            {
                openFileDialog.Title = dboxTitle;
            }
            else
            {
                openFileDialog.Title = "Select a Revit Family file";
            }

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                familyFileName = openFileDialog.FileName;
                return familyFileName;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// The dialog does not require an existing file, but the result is checked afterwards, so a
        /// typed name that does not exist returns false and leaves mappingBIXFileName unchanged. A
        /// confirmed existing file is written back and recorded as the last used mapping file.
        /// </summary>
        public static bool GetMappingDefinitionFileName(string dboxTitle, ref string mappingBIXFileName)
        {
            OpenFileDialog dlgMappingBIXFileName = new();

            if (mappingBIXFileName != null && File.Exists(mappingBIXFileName))
            {
                dlgMappingBIXFileName.InitialDirectory = Path.GetDirectoryName(mappingBIXFileName);
                dlgMappingBIXFileName.FileName = Path.GetFileName(mappingBIXFileName);
            }

            dlgMappingBIXFileName.CheckFileExists = false;
            dlgMappingBIXFileName.AddExtension = true;
            dlgMappingBIXFileName.DefaultExt = "MAP";
            dlgMappingBIXFileName.Filter = "Mapping Definition File (*.MAP)|*.MAP";
            dlgMappingBIXFileName.Multiselect = false;

            if (dboxTitle != null && dboxTitle != string.Empty)
            {
                dlgMappingBIXFileName.Title = dboxTitle;
            }
            else
            {
                dlgMappingBIXFileName.Title = "Select a Mapping Definition File";
            }

            if ((dlgMappingBIXFileName.ShowDialog() == DialogResult.OK) && File.Exists(dlgMappingBIXFileName.FileName))
            {
                mappingBIXFileName = dlgMappingBIXFileName.FileName;
                Application.SetLastUsedBIXFile(mappingBIXFileName);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Save variant: the chosen name is accepted whether or not the file exists, and it is not
        /// recorded as the last used file.
        /// </summary>
        public static bool SetMappingDefinitionFileName(string dboxTitle, ref string mappingBIXFileName)
        {
            SaveFileDialog dlgMappingBIXFileName = new();

            if (mappingBIXFileName != null && File.Exists(mappingBIXFileName))
            {
                dlgMappingBIXFileName.InitialDirectory = Path.GetDirectoryName(mappingBIXFileName);
                dlgMappingBIXFileName.FileName = Path.GetFileName(mappingBIXFileName);
            }

            dlgMappingBIXFileName.CheckFileExists = false;
            dlgMappingBIXFileName.AddExtension = true;
            dlgMappingBIXFileName.DefaultExt = "MAP";
            dlgMappingBIXFileName.Filter = "Mapping Definition File (*.MAP)|*.MAP";

            if (dboxTitle != null && dboxTitle != string.Empty)
            {
                dlgMappingBIXFileName.Title = dboxTitle;
            }
            else
            {
                dlgMappingBIXFileName.Title = "Save Mapping Definition File as";
            }

            if ((dlgMappingBIXFileName.ShowDialog() == DialogResult.OK))
            {
                mappingBIXFileName = dlgMappingBIXFileName.FileName;
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    internal class WindowHandle : IWin32Window
    {
        private IntPtr handle;

        /// <summary>
        /// Lets a raw IntPtr be passed wherever a WindowHandle is expected, wrapping it in a new
        /// instance each time.
        /// </summary>
        public static implicit operator WindowHandle(IntPtr Handle)
        {
            return new WindowHandle(Handle);
        }

        public WindowHandle(IntPtr Handle)
        {
            handle = Handle;
        }

        public IntPtr Handle => handle;
    }
}
