/*
 * Writes timestamped lines to System.Diagnostics.Trace and, once StartTracing has run, to a log
 * file. The file lives in a folder under the user's application-data directory or in a folder the
 * caller gives. StartTracing creates the folder and checks its permissions, shifts older numbered
 * logs up by one and drops the oldest, then attaches a text listener to the plain stub.log file.
 * The two private permission checks read the access rules of a folder or file for the current
 * Windows user and its groups, and any matching write deny wins over any allow. Log and LogNoFlush
 * are static, so they need no instance and write to whatever listeners are registered.
 */
using System.IO;
using System.Diagnostics;

namespace VelreLia.General
{
    public class MLTrace
    {
        private const string c_sLogFile = "GalvevikLINK";
        private const string c_sLogPath = @"WellaDor\GalvevikLINK";
        /// <summary>
        /// Number of numbered backups kept besides the current log; with 9, the backups are
        /// stub.1.log through stub.9.log.
        /// </summary>
        private const int c_nLogRotation = 9;
        private readonly string _sLogFileFolder;
        private readonly string _sLogFilenameStub;
        private readonly int _nLogRotation;


        public MLTrace()
        {
            string sFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            _sLogFileFolder = Path.Combine(sFolder, c_sLogPath);
            _sLogFilenameStub = c_sLogFile;
            _nLogRotation = c_nLogRotation;
        }

        /// <summary>
        /// Lets the caller choose the folder, file stub and backup count. Nothing is checked here;
        /// the folder is only created and validated in StartTracing.
        /// </summary>
        public MLTrace(string sLogFileFolder, string sLogFilenameStub, int nLogRotation)
        {
						_sLogFileFolder = sLogFileFolder;
						_sLogFilenameStub = sLogFilenameStub;
						_nLogRotation = nLogRotation;
        }

        public string LogFileFolder
		    {
			    get { return _sLogFileFolder; }
		    }

        public string LogFilenameStub
        {
            get { return _sLogFilenameStub; }
        }

        public int LogRotation
        {
            get { return _nLogRotation; }
        }

        /// <summary>
        /// Each failure throws System.Exception with a descriptive message, and the listener is
        /// only added at the very end, so nothing is logged to file unless the whole method
        /// succeeds.
        /// </summary>
        public void StartTracing()
        {
            if (Directory.Exists(_sLogFileFolder) == false)
            {
                try
                {
                    Directory.CreateDirectory(_sLogFileFolder);
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception("Cannot create directory for trace logging", ex);
                }
            }

            // Applies to a folder just created above as well as to an existing one. An exception
            // inside the check also lands here as a false result.
            if (!IsFolderWritable(_sLogFileFolder))
            {
                throw new System.Exception("Insufficent permissions to access trace log folder");
            }

            // Let's rotate the file
            string sNewLogFilename = Path.Combine(_sLogFileFolder, string.Format("{0}.{1}.log", _sLogFilenameStub, _nLogRotation));

            if (File.Exists(sNewLogFilename))
            {
                File.Delete(sNewLogFilename);
            }

            // Walks from the highest slot down so each target is already empty. i = 9 moves
            // T.8.log to T.9.log, and so on; i = 2 moves T.1.log to T.2.log, and i = 1 moves the
            // unnumbered T.log to T.1.log, leaving T.log free. Missing source files are skipped,
            // so gaps in the sequence do no harm. With a rotation of 0 the loop never runs.
            for (int i = _nLogRotation; i > 0; i--)
            {
                string sOldLogFilename = (i > 1) ?
                    Path.Combine(_sLogFileFolder, string.Format("{0}.{1}.log", _sLogFilenameStub, i - 1)) :
                    Path.Combine(_sLogFileFolder, string.Format("{0}.log", _sLogFilenameStub));

                sNewLogFilename = Path.Combine(_sLogFileFolder, string.Format("{0}.{1}.log", _sLogFilenameStub, i));

                // Because the loop runs downward, this target was deleted or moved on an earlier
                // step. If it still exists, rotation stops rather than overwriting it.
                if (File.Exists(sNewLogFilename))
                {
                    throw new System.Exception(string.Format("Error rotating log file {0}.", i));
                }

                if (File.Exists(sOldLogFilename))
                {
                    // Checked before the move so an unwritable log gets its own error message
                    // instead of a generic move failure.
                    if (IsFileWritable(sOldLogFilename) == false)
                    {
                        throw new System.Exception(string.Format("Log file '{0}' could not be rotated due to file permissions", sOldLogFilename));
                    }
                    try
                    {
                        File.Move(sOldLogFilename, sNewLogFilename);
                    }
                    catch (System.Exception ex)
                    {
                        throw new System.Exception(string.Format("Log file '{0}' could not be rotated", sOldLogFilename), ex);
                    }
                }

            }

            // Setup Tracing
            sNewLogFilename = Path.Combine(_sLogFileFolder, string.Format("{0}.log", _sLogFilenameStub));

            // Adds rather than replaces, so any listeners already registered keep receiving output
            // alongside the new file.
            System.Diagnostics.Trace.Listeners.Add(new System.Diagnostics.TextWriterTraceListener(sNewLogFilename, "MLNK"));
        }

        /// <summary>
        /// Makes two passes over the same rules. The first returns false on any deny of WriteData
        /// that names the user's SID or one of its groups. Only then does the second pass look for
        /// a matching allow, so a deny wins regardless of rule order. A missing folder, or any
        /// exception while reading the rules, also gives false.
        /// </summary>
        private static bool IsFolderWritable(string sFolder)
        {
            bool bIsWritable = false;

            try
            {
                if (Directory.Exists(sFolder) == false) return false;
                var acl = File.GetAccessControl(sFolder);
                // Requesting the identities as SecurityIdentifier makes them comparable with the
                // SIDs in the token's group list and user value.
                var rules = acl.GetAccessRules(true, true, typeof (System.Security.Principal.SecurityIdentifier));

                var wi = System.Security.Principal.WindowsIdentity.GetCurrent();
                var groups = wi.Groups;
                var sid = wi.User.Value;

                // Check for write access - deny
                foreach (System.Security.AccessControl.AuthorizationRule rule in rules)
                {
                    if (rule is System.Security.AccessControl.FileSystemAccessRule)
                    {
                        var fsAccessRule = (System.Security.AccessControl.FileSystemAccessRule)rule;

                        // If identity is present in any of the AccessRules
                        if (groups.Contains(fsAccessRule.IdentityReference) || fsAccessRule.IdentityReference.Value == sid)
                        {
                            // Only rules that include the WriteData bit count; a deny covering
                            // only other rights does not block writing here.
                            if (fsAccessRule.AccessControlType == System.Security.AccessControl.AccessControlType.Deny && (fsAccessRule.FileSystemRights & System.Security.AccessControl.FileSystemRights.WriteData) == System.Security.AccessControl.FileSystemRights.WriteData)
                            {
                                return false;
                            }
                        }
                    }
                }

                // Check for write access - allow
                foreach (System.Security.AccessControl.AuthorizationRule rule in rules)
                {
                    if (rule is System.Security.AccessControl.FileSystemAccessRule)
                    {
                        var fsAccessRule = (System.Security.AccessControl.FileSystemAccessRule)rule;

                        // If identity is present in any of the AccessRules
                        if (groups.Contains(fsAccessRule.IdentityReference) || fsAccessRule.IdentityReference.Value == sid)
                        {
                            if (fsAccessRule.AccessControlType == System.Security.AccessControl.AccessControlType.Allow && (fsAccessRule.FileSystemRights & System.Security.AccessControl.FileSystemRights.WriteData) == System.Security.AccessControl.FileSystemRights.WriteData)
                            {
                                // If Deny and Allow are in the same ACL, Deny takes precedent

                                bIsWritable = true;
                            }
                        }
                    }
                }
            }
            catch
            {
                return false;
            }

            return bIsWritable;
        }

        /// <summary>
        /// Uses the same deny-then-allow rule as IsFolderWritable, with three differences. A
        /// missing file or the read-only attribute returns false first. The first matching allow
        /// returns true at once. Exceptions are not caught, so they propagate out of StartTracing.
        /// </summary>
        private static bool IsFileWritable(string sFilename)
        {
            if (File.Exists(sFilename) == false) return false;

            if ((File.GetAttributes(sFilename) & System.IO.FileAttributes.ReadOnly) != System.IO.FileAttributes.ReadOnly)
            {
                // Check security
                var acl = File.GetAccessControl(sFilename);
                var rules = acl.GetAccessRules(true, true, typeof (System.Security.Principal.SecurityIdentifier));

                var wi = System.Security.Principal.WindowsIdentity.GetCurrent();
                var groups = wi.Groups;
                var sid = wi.User.Value;

                // Check for write access - deny
                foreach (System.Security.AccessControl.AuthorizationRule rule in rules)
                {
                    if (rule is System.Security.AccessControl.FileSystemAccessRule)
                    {
                        var fsAccessRule = (System.Security.AccessControl.FileSystemAccessRule)rule;

                        // If identity is present in any of the AccessRules
                        if (groups.Contains(fsAccessRule.IdentityReference) || fsAccessRule.IdentityReference.Value == sid)
                        {
                            if (fsAccessRule.AccessControlType == System.Security.AccessControl.AccessControlType.Deny && (fsAccessRule.FileSystemRights & System.Security.AccessControl.FileSystemRights.WriteData) == System.Security.AccessControl.FileSystemRights.WriteData)
                            {
                                return false;
                            }
                        }
                    }
                }

                // Check for write access - allow
                foreach (System.Security.AccessControl.AuthorizationRule rule in rules)
                {
                    if (rule is System.Security.AccessControl.FileSystemAccessRule)
                    {
                        var fsAccessRule = (System.Security.AccessControl.FileSystemAccessRule)rule;

                        // If identity is present in any of the AccessRules
                        if (groups.Contains(fsAccessRule.IdentityReference) || fsAccessRule.IdentityReference.Value == sid)
                        {
                            if (fsAccessRule.AccessControlType == System.Security.AccessControl.AccessControlType.Allow && (fsAccessRule.FileSystemRights & System.Security.AccessControl.FileSystemRights.WriteData) == System.Security.AccessControl.FileSystemRights.WriteData)
                            {
                                // If Deny and Allow are in the same ACL, Deny takes precedent

                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Joins the outer message and stack trace plus one level of inner exception with newlines,
        /// then places the result into the TraceLogError template at [ERROR].
        /// </summary>
        public void ShowTraceExceptionMessageBox(System.Exception ex)
        {
            string sMessage = ex.Message + '\n' + ex.StackTrace;
            if (ex.InnerException != null)
            {
                sMessage += '\n' + ex.InnerException.Message + '\n' + ex.InnerException.StackTrace;
            }

	        string sRtfMsg = Resources.TraceLogError;
            // Backslashes are doubled because a single backslash starts a control word in RTF.
            // MLMessageBox renders the text as RTF when it begins with {\rtf.
            sRtfMsg = sRtfMsg.Replace("[ERROR]", sMessage.Replace("\\", "\\\\"));

            VelreLia.MLMessageBox.Show(sRtfMsg, "Trace Log Error", 
			    System.Windows.Forms.MessageBoxButtons.OK,
			    VelreLia.MLMessageBoxIcon.Error,
			    System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// The timestamp is prepended before formatting, and args fill sEntry's {0}-style
        /// placeholders, so literal braces in a message must be doubled. Flushing after every line
        /// keeps the file current at the cost of a write per call.
        /// </summary>
        public static void Log(string sEntry, params object[] args)
        {
            sEntry = System.DateTime.Now.ToString("u") + ": " + sEntry;
            System.Diagnostics.Trace.WriteLine(string.Format(sEntry, args));
            System.Diagnostics.Trace.Flush();
        }

        /// <summary>
        /// Produces the same output as Log but does not flush, so lines can stay buffered until a
        /// later Log or Trace.Flush call, such as the one at the end of an update check.
        /// </summary>
        public static void LogNoFlush(string sEntry, params object[] args)
        {
            sEntry = System.DateTime.Now.ToString("u") + ": " + sEntry;
            System.Diagnostics.Trace.WriteLine(string.Format(sEntry, args));
        }
    }
}
