/*
 * Writes one line to a log file per call, opening and closing the file each time.
 */
using System.IO;
using System.Runtime.Versioning;

namespace SIDCmd
{
    public class MsmLogger
    {
        bool bCreate;

        public MsmLogger()
        {
            bCreate = false;
        }

        public void logging(string logfile, string message)
        {
            FileMode fileMode = FileMode.Append;
            // Only an instance's first call creates or truncates the file and later calls append.
            // The flag is per instance, not per path.
            if (!bCreate)
            {
                fileMode = FileMode.Create;
                bCreate = true;
            }

            FileStream fileStream = new FileStream(logfile, fileMode);
            StreamWriter streamWriter = new StreamWriter(fileStream);
            streamWriter.WriteLine(message);
            streamWriter.Close();
            fileStream.Close();
        }
    }
}
