/*
 * Path helpers: the user profile folder read from USERPROFILE, which is null when that variable is
 * not set, and the names of the files that sit beside a project file.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace BraveLix
{
	class FileUtils
	{
        public static string GetUserDir()
        {
            string sys_drive = System.Environment.GetEnvironmentVariable("USERPROFILE");
            
            return sys_drive;
        }

        public static string MakeOptionsFileName(string project_path)
        {
            string project_name = Path.GetFileNameWithoutExtension(project_path);
            string project_folder = Path.GetDirectoryName(project_path);

            // Both helpers keep the folder and replace the extension with a suffix. For example,
            // C:\T\tmp1.mjt gives C:\T\tmp1.options.jff and C:\T\tmp1.settings.jff.
            return project_folder + "\\" + project_name + ".options.jff";
        }

        public static string MakeSettingsFileName(string project_path)
        {
            string project_name = Path.GetFileNameWithoutExtension(project_path);
            string project_folder = Path.GetDirectoryName(project_path);

            return project_folder + "\\" + project_name + ".settings.jff";
        }
    }
}
