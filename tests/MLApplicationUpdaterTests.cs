using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using VelreLia.General;
using Xunit;

namespace VelreLia.Tests
{
    public class MLApplicationUpdaterTests : IDisposable
    {
        private const string c_sToken = "a1b2c3d4e5f60718";
        private readonly Guid _id = Guid.NewGuid();
        private readonly StringWriter _log = new StringWriter();
        private readonly TextWriterTraceListener _listener;
        private readonly Version _current = Assembly.GetEntryAssembly().GetName().Version;
        private readonly Version _newer;
        private int _nFound, _nCompleted;

        public MLApplicationUpdaterTests()
        {
            _newer = new Version(_current.Major + 1, 0, 0, 0);
            _listener = new TextWriterTraceListener(_log);
            Trace.Listeners.Add(_listener);
        }

        public void Dispose()
        {
            Trace.Listeners.Remove(_listener);
        }

        /// <summary>
        /// An update folder offering the given version, with the package's right or wrong check value.
        /// </summary>
        private string UpdateFolder(Version version, bool bValidPackage)
        {
            string sFolder = Path.Combine(Path.GetTempPath(), "VelreLia.Tests", Guid.NewGuid().ToString());
            Directory.CreateDirectory(sFolder);
            byte[] package = Encoding.UTF8.GetBytes("package " + version);
            File.WriteAllBytes(Path.Combine(sFolder, "app.update"), package);
            string sCheck;
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(c_sToken)))
            {
                sCheck = BitConverter.ToString(hmac.ComputeHash(bValidPackage ? package : new byte[1])).Replace("-", "");
            }
            File.WriteAllText(Path.Combine(sFolder, _id + ".txt"),
                "1.0.0.0|old.update|00|An old one\n" + version + "|app.update|" + sCheck + "|Fixes things\n");
            return sFolder;
        }

        private MLApplicationUpdater Updater(string sFolder, MLUpdateOptions options)
        {
            var updater = new MLApplicationUpdater(_id, sFolder, c_sToken, options);
            updater.FoundUpdate += () => _nFound++;
            updater.CompletedUpdateCheck += () => _nCompleted++;
            return updater;
        }

        [Theory]
        [InlineData(MLUpdateOptions.Optional, "&Yes", "&No", "Do you want to install", "User rejected optional update.")]
        [InlineData(MLUpdateOptions.Mandatory, "&Ok", "&Cancel", "is required", "User rejected mandatory.")]
        public void DeclinedUpdateAsksWithTheFilledMessage(MLUpdateOptions options, string sAccept, string sDecline, string sWording, string sLogged)
        {
            string sCaption = null, sText = null, sAcceptText = null, sDeclineText = null;
            DialogClicker.Click(form =>
            {
                sCaption = form.Text;
                sText = form.Controls["rtbMessage"].Text;
                sAcceptText = form.Controls["btnTwo"].Text;
                sDeclineText = form.Controls["btnThree"].Text;
            }, "btnThree");

            MLUpdateResult result = Updater(UpdateFolder(_newer, true), options).CheckForUpdate();

            Assert.Equal(MLUpdateResult.UserCancelledUpdate, result);
            Assert.Equal("Software update available", sCaption);
            Assert.Equal(sAccept, sAcceptText);
            Assert.Equal(sDecline, sDeclineText);
            Assert.Contains(sWording, sText);
            Assert.Contains(_current.ToString(), sText);
            Assert.Contains(_newer.ToString(), sText);
            Assert.Contains("Fixes things", sText);
            Assert.Equal(1, _nFound);
            Assert.Equal(1, _nCompleted);
            Assert.Contains("UPDATES: Found update from " + _current + " to " + _newer, _log.ToString());
            Assert.Contains(sLogged, _log.ToString());
        }

        [Fact]
        public void NoNewerVersionIsNoUpdate()
        {
            MLUpdateResult result = Updater(UpdateFolder(_current, true), MLUpdateOptions.Optional).CheckForUpdate();

            Assert.Equal(MLUpdateResult.NoUpdate, result);
            Assert.Equal(0, _nFound);
            Assert.Equal(1, _nCompleted);
            Assert.Contains("UPDATES: No update available", _log.ToString());
        }

        [Fact]
        public void AcceptedPackageWithAWrongCheckValueIsNotApplied()
        {
            MLApplicationUpdater updater = Updater(UpdateFolder(_newer, false), MLUpdateOptions.Optional);
            updater.UpdateMessage = "Custom: [NEWVERSION]";
            string sQuestion = null, sCaption = null;
            DialogClicker.Click(form =>
            {
                if (sQuestion == null) sQuestion = form.Controls["rtbMessage"].Text;
                else sCaption = form.Text;
            }, "btnTwo", "btnThree");

            MLUpdateResult result = updater.CheckForUpdate();

            Assert.Equal(MLUpdateResult.UpdateApplicationFailed, result);
            Assert.Equal("Custom: " + _newer, sQuestion);
            Assert.Equal("Invalid Update", sCaption);
            Assert.True(File.Exists(Path.Combine(Path.GetTempPath(), _id.ToString(), "app.update")));
            Assert.Contains("UPDATES: INVALID UPDATE!", _log.ToString());
            Assert.DoesNotContain("update will be applied", _log.ToString());
            Assert.Equal(1, _nCompleted);
        }

        [Fact]
        public void UnreadableLocationFailsAndLogsTheException()
        {
            // A braced folder name puts braces into the exception's message.
            string sMissing = Path.Combine(Path.GetTempPath(), "VelreLia.Tests", Guid.NewGuid().ToString("B"));

            MLUpdateResult result = Updater(sMissing, MLUpdateOptions.Optional).CheckForUpdate();

            Assert.Equal(MLUpdateResult.UpdateApplicationFailed, result);
            Assert.Contains("UPDATES: EXCEPTION - ", _log.ToString());
            Assert.Contains(Path.GetFileName(sMissing), _log.ToString());
            Assert.Equal(1, _nCompleted);
        }

        [Fact]
        public void BackgroundCheckRaisesItsEvents()
        {
            var completed = new ManualResetEventSlim();
            MLApplicationUpdater updater = Updater(UpdateFolder(_newer, true), MLUpdateOptions.Optional);
            updater.CompletedUpdateCheck += completed.Set;
            DialogClicker.Click(null, "btnThree");

            updater.CheckForUpdateAsync();

            Assert.True(completed.Wait(TimeSpan.FromSeconds(30)));
            Assert.Equal(1, _nFound);
            Assert.Contains("User rejected optional update.", _log.ToString());
        }
    }
}
