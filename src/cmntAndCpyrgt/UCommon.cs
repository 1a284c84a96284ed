/*
 * Provides one shared instance holding the main form, an edit flag and two description strings,
 * plus static helpers that build paths under the executable's directory. GetFilePath needs that
 * instance's MainForm assigned before it reports a missing file.
 */
using System.IO;
using System.Windows.Forms;

namespace cmntAndCpyrgt
{
    public class UCommon
    {
        private UCommon()
        {
        }
        private static UCommon Instance = new UCommon();

        public static UCommon GetInstance()
        {
            return Instance;
        }

        public System.Windows.Forms.Form MainForm;
        public bool EditMode;
        public string Description1;
        public string Description2;

        //---------------------------------
        // フォルダパスの作成
        public static string GetFolderPath(string Folder)
        {

            // No existence check is made here; for Folder "data" the result is the executable's
            // directory joined with data.
            string FolderPath = Path.Combine(
                   Path.GetDirectoryName(Application.ExecutablePath), Folder);
            return FolderPath;
        }
        //---------------------------------
        // ファイルパスの作成
        public static string GetFilePath(string Folder, string File)
        {

            string FilePath = Path.Combine(
             Path.Combine(Path.GetDirectoryName(
             Application.ExecutablePath), Folder), File);
            // When the file is missing, an error box is shown and the main form is closed, yet the
            // path is still returned.
            if (!System.IO.File.Exists(FilePath))
            {
                System.Windows.Forms.MessageBox.Show(
               "ファイルがありません。パス名: " + FilePath + "\r\n" +
               "プログラムを終了します。", Application.ProductName,
               MessageBoxButtons.OK, MessageBoxIcon.Error);
                Instance.MainForm.Close();
            }
            return FilePath;
        }
    }
}
