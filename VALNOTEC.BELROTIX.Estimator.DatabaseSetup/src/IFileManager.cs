/*
 * Declares a single operation that writes string content to a path.
 */
namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public interface IFileManager
    {
        void WriteFile(string path, string content);
    }
}
