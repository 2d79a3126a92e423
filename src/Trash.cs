using System;
using System.IO;

namespace BraveLix
{
    /// <summary>
    /// Files that may still be in use are moved to a folder under the user's temporary folder and
    /// deleted from there later.
    /// </summary>
    static class Trash
    {
        private static string TrashDirectory
        {
            get { return Path.Combine(Path.GetTempPath(), "CADOnPlugin2011.Trash"); }
        }

        /// <summary>
        /// A missing file is nothing to move; a failure is only traced, so a chain goes on.
        /// </summary>
        public static void MoveFileToTrash(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    Directory.CreateDirectory(TrashDirectory);
                    File.Move(path, Path.Combine(TrashDirectory, Guid.NewGuid().ToString() + Path.GetExtension(path)));
                }
            }
            catch (Exception ex)
            {
                Trace.Message(ex);
            }
        }

        /// <summary>
        /// A file that is still in use stays for the next time.
        /// </summary>
        public static void EmptyTrash()
        {
            if (!Directory.Exists(TrashDirectory))
            {
                return;
            }

            foreach (string file in Directory.GetFiles(TrashDirectory))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
