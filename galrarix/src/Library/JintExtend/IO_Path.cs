using galrarix.Library;
using System;

namespace galrarix.Library.JintExtend
{
    /// <summary>
    /// Script-facing wrapper over System.IO.Path (lib_sys.io.path). Temporary names point into the
    /// instance's own temp folder, which the folder access checks allow.
    /// </summary>
    public class IO_Path
    {
        Sys_Context context;

        public IO_Path(Sys_Context context)
        {
            this.context = context;
        }

        public string GetRandomFileName()
        {
            return System.IO.Path.GetRandomFileName();
        }

        // creates an empty file with a new unique name in the temp folder, as System.IO.Path.GetTempFileName does
        public string GetTempFileName()
        {
            string fileName = GetTempPath() + Files.TempFileNameGet(".tmp");
            System.IO.File.WriteAllBytes(fileName, new byte[0]);
            return fileName;
        }

        public string GetTempPath()
        {
            Files.FolderEnsureExists(context.tempFolder);
            return context.tempFolder;
        }

        public string GetFileName(string path)
        {
            return System.IO.Path.GetFileName(path);
        }

        public string GetExtension(string path)
        {
            return System.IO.Path.GetExtension(path);
        }

        public string GetDirectoryName(string path)
        {
            return System.IO.Path.GetDirectoryName(path);
        }
    }
}
