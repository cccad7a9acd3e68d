/*
 * Writes text to a path as UTF-8, replacing any existing file at that path.
 */
using System.Text;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public class FileManager : IFileManager
    {
        public void WriteFile(string path, string content)
        {
            System.IO.File.WriteAllText(path, content, Encoding.UTF8);
        }
    }
}
