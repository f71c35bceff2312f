/*
 * Sets up tracing, then builds one updater from the arguments and constants, attaches logging
 * handlers, runs a single check and reports its outcome in a message box.
 */
using System;
using System.Windows.Forms;
using VelreLia.General;

namespace VelreLia.Example
{
    /// <summary>
    /// Starts trace logging and checks for an update, as a program that ships the library would.
    /// Arguments: the update folder, then Optional or Mandatory.
    /// </summary>
    internal static class Program
    {
        private static readonly Guid c_ApplicationId = new Guid("5b0d7c8e-3f1a-4c62-9e47-a1d2b3c4e5f6");
        private const string c_sPublicKeyToken = "0f4e9c2d7a1b3e58";

        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();

            MLTrace trace = new MLTrace();
            try
            {
                trace.StartTracing();
            }
            catch (Exception ex)
            {
                // A failure to start tracing is shown to the user but does not stop the program;
                // the update check still runs.
                trace.ShowTraceExceptionMessageBox(ex);
            }
            MLTrace.Log("Example started with {0} argument(s)", args.Length);

            string sUpdateFolder = args.Length > 0 ? args[0] : "updates";
            // The second argument is matched ignoring case, so "mandatory" gives Mandatory; with
            // one argument or none, Optional is used.
            MLUpdateOptions options = args.Length > 1 ? (MLUpdateOptions)Enum.Parse(typeof(MLUpdateOptions), args[1], true) : MLUpdateOptions.Optional;

            MLApplicationUpdater updater = new MLApplicationUpdater(c_ApplicationId, sUpdateFolder, c_sPublicKeyToken, options);
            // Both handlers are attached before CheckForUpdate is called, so they are in place for
            // that check.
            updater.FoundUpdate += () => MLTrace.Log("Example: an update was found");
            updater.CompletedUpdateCheck += () => MLTrace.Log("Example: the update check is complete");
            MLUpdateResult result = updater.CheckForUpdate();

            // The result enum is turned into text by string concatenation.
            MLMessageBox.Show("Update check result: " + result, "Update check", MessageBoxButtons.OK, MLMessageBoxIcon.Information, MessageBoxDefaultButton.Button3);
        }
    }
}
