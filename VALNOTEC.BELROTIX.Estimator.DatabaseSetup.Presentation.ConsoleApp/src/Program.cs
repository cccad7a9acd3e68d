/*
 * Entry point: the controller's Run result, 0 or 1, becomes the process exit code.
 */
namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    class Program
    {
        static int Main(string[] args)
        {
            var controller = new ConsoleApplicationController();
            return controller.Run(args);
        }
    }
}
