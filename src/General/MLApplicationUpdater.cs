/*
 * Checks a remote update location for a newer build of the host application through the
 * UpdateController, asks the user whether to install it, then downloads, validates and applies it.
 * CheckForUpdate runs the whole sequence synchronously and returns an MLUpdateResult.
 * CheckForUpdateAsync runs the same method on a BackgroundWorker and drops that result. The
 * Optional flag in the options decides the default prompt text and whether the prompt offers
 * Yes/No or OK/Cancel. Progress and failures are written through MLTrace.Log, and
 * CompletedUpdateCheck fires at the end of every check, whatever its outcome.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Kjs.AppLife.Update.Controller;
using System.Diagnostics;

namespace VelreLia.General
{
    public class MLApplicationUpdater 
    {
        /// <summary>
        /// Both events share this signature, so handlers receive no sender and no MLUpdateResult.
        /// </summary>
        public delegate void delUpdateEvent();
        /// <summary>
        /// Raised as soon as the controller reports an update, before the user is prompted, so it
        /// also fires when the user then declines.
        /// </summary>
        public event delUpdateEvent FoundUpdate;
        /// <summary>
        /// Raised from the finally block, so it fires after every check: no update, cancelled,
        /// failed validation, applied, or ended by an exception.
        /// </summary>
        public event delUpdateEvent CompletedUpdateCheck;

        private readonly Guid _ApplicationId;
        private readonly string _sUpdateLocation;
        private readonly string _sPublicKeyToken;
        /// <summary>
        /// Starts as the update-service elevation. It is copied onto a new controller on each
        /// check, so a change made through ElevationType applies from the next check on.
        /// </summary>
        private UpdateElevationType _ElevationType;
        private MLUpdateOptions _options;
        /// <summary>
        /// Template whose [OLDVERSION], [NEWVERSION] and [UPDATEDESCRIPTION] placeholders
        /// CheckForUpdate fills in on each check.
        /// </summary>
        private string _sUpdateMessage;
		private BackgroundWorker _bw;
		
        public MLApplicationUpdater(Guid ApplicationId, string sUpdateLocation, string sPublicKeyToken, MLUpdateOptions options)
        {
            _ApplicationId = ApplicationId;
            _sUpdateLocation = sUpdateLocation;
            _sPublicKeyToken = sPublicKeyToken;
            _ElevationType = UpdateElevationType.AppLifeUpdateService;
            _options = options;
            // The template is picked once, here, from the Optional bit. Setting Options later
            // changes the dialog buttons but not this text, so set UpdateMessage as well if the
            // mode changes.
            _sUpdateMessage = (_options & MLUpdateOptions.Optional) == MLUpdateOptions.Optional ? 
                Resources.UpdateMessage : Resources.UpdateMessageMandatory;
        }

        public UpdateElevationType ElevationType
        {
            get { return _ElevationType; }
            set { _ElevationType = value; }
        }

        public Guid ApplicationId
        {
            get { return _ApplicationId; }
        }

        public string UpdateLocation
        {
            get { return _sUpdateLocation; }
        }

        public string PublicKeyToken
        {
            get { return _sPublicKeyToken; }
        }

        public string UpdateMessage
        {
            get { return _sUpdateMessage; }
            set { _sUpdateMessage = value; }
        }

        public MLUpdateOptions Options
        {
            get { return _options; }
            set { _options = value; }
        }

		private void RaiseFoundUpdate()
        {
            if (FoundUpdate != null)
                FoundUpdate();
        }

        private void RaiseCompletedUpdateCheck()
        {
            if (CompletedUpdateCheck != null)
                CompletedUpdateCheck();
        }

		private void _bw_DoWork(object sender, DoWorkEventArgs e)
		{
			CheckForUpdate();
		}

		/// <summary>
		/// Each call creates a new worker, so CheckForUpdate, its message boxes and both events run
		/// on a thread-pool thread rather than the caller's. The returned MLUpdateResult is
		/// discarded, and completion is visible only through CompletedUpdateCheck.
		/// </summary>
		public void CheckForUpdateAsync()
		{
			_bw = new BackgroundWorker();
			_bw.DoWork += new DoWorkEventHandler(_bw_DoWork);
			_bw.RunWorkerAsync();
		}

		/// <summary>
        /// Check for an update and, if the user agrees, download and apply it
        /// </summary>
        public MLUpdateResult CheckForUpdate()
        {
            // A fresh controller is built on each call, so property changes made between checks
            // take effect on the next one.
            UpdateController controller = new UpdateController();
            controller.BypassProxyOnLocal = true;
            controller.UseHostAssemblyVersion = true;
            controller.ApplicationId = this.ApplicationId;
            controller.UpdateLocation = this.UpdateLocation;
            controller.PublicKeyToken = this.PublicKeyToken;
            controller.ElevationType = this.ElevationType;

            MLTrace.Log("UPDATES: Checking for update...");

			try
			{
				if (controller.CheckForUpdate())
				{
                    RaiseFoundUpdate();

                    MLTrace.Log("UPDATES: Found update from {0} to {1}", controller.Version, controller.CurrentUpdate.Version);

                    // Works on a copy so the stored template keeps its placeholders for later
                    // checks.
                    string sMessage = _sUpdateMessage;

                    sMessage = sMessage.Replace("[OLDVERSION]", controller.Version.ToString());
                    sMessage = sMessage.Replace("[NEWVERSION]", controller.CurrentUpdate.Version.ToString());
                    sMessage = sMessage.Replace("[UPDATEDESCRIPTION]", controller.CurrentUpdate.SimpleSummary);

                    // Optional updates ask Yes/No and treat No as a cancel. Mandatory updates ask
                    // OK/Cancel and treat Cancel as a cancel.
                    if ((_options & MLUpdateOptions.Optional) == MLUpdateOptions.Optional)
                    {
                        if (MLMessageBox.Show(sMessage,
                                "Software update available",
                                MessageBoxButtons.YesNo,
                                MLMessageBoxIcon.Update,
                                MessageBoxDefaultButton.Button1) == DialogResult.No)
                        {
                            MLTrace.Log("UPDATES: User rejected optional update.");
                            return MLUpdateResult.UserCancelledUpdate;
                        }
                    }
                    else
                    {
                        if (MLMessageBox.Show(sMessage,
                                "Software update available",
                                MessageBoxButtons.OKCancel,
                                MLMessageBoxIcon.Update,
                                MessageBoxDefaultButton.Button1) == DialogResult.Cancel)
                        {
                            MLTrace.Log("UPDATES: User rejected mandatory.");
                            return MLUpdateResult.UserCancelledUpdate;
                        }
                    }

					// Blocks while the controller's own download dialog runs. The downloaded
					// package is then validated before anything is applied.
					controller.ShowDownloadUpdateDialog();
		            
                    MLTrace.Log("UPDATES: update downloaded");
					// A failed validation stops here with UpdateApplicationFailed, and the package
					// is never applied.
					if(!controller.ValidateUpdate())
					{
						// I'm checking for validity and creating this message for security reasons
						// to ensure that people don't announce they're invalid and have slimy
						// code inserted into them.

                        MLTrace.Log("UPDATES: INVALID UPDATE!");
                        MLMessageBox.Show("The downloaded update is corrupt and could not be installed!", "Invalid Update",
							MessageBoxButtons.OK,
                            MLMessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button3);
                        return MLUpdateResult.UpdateApplicationFailed;
					}
                    
                    MLTrace.Log("UPDATES: update will be applied");
					// Whenever ApplyUpdate returns, the method logs a failure and returns
					// UpdateApplicationFailed.
					controller.ApplyUpdate();
						
                    MLTrace.Log("UPDATES: update application failed");
                    return MLUpdateResult.UpdateApplicationFailed;
				}
				else
				{
					MLTrace.Log("UPDATES: No update available");
                    return MLUpdateResult.NoUpdate;
				}
			}
			catch(Exception ex)
			{
                // Any exception from the controller, the prompts or the message formatting ends
                // the check as UpdateApplicationFailed. Only the outer message and the first inner
                // message are logged, without stack traces.
                MLTrace.Log("UPDATES: EXCEPTION - {0}", ex.Message);
                if (ex.InnerException != null)
                {
                    MLTrace.Log("UPDATES:    INNER EXCEPTION - {0}", ex.InnerException.Message);
                }
                return MLUpdateResult.UpdateApplicationFailed;
            }
            finally
            {
                // Runs on every path out of the try, before the completion event is raised.
                Trace.Flush();
                RaiseCompletedUpdateCheck();
            }
        }
    }
}
