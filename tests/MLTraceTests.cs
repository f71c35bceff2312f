using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using VelreLia.General;
using Xunit;

// Trace listeners and the WinForms message loop are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelreLia.Tests
{
    public class MLTraceTests
    {
        private static string NewFolder()
        {
            string sFolder = Path.Combine(Path.GetTempPath(), "VelreLia.Tests", Guid.NewGuid().ToString());
            Directory.CreateDirectory(sFolder);
            return sFolder;
        }

        [Fact]
        public void StartTracingCreatesTheFolderAndRefusesWithoutAclAccessUnderMono()
        {
            string sFolder = Path.Combine(NewFolder(), "logs");
            int nListeners = Trace.Listeners.Count;

            var ex = Assert.Throws<Exception>(() => new MLTrace(sFolder, "app", 3).StartTracing());

            Assert.True(Directory.Exists(sFolder));
            Assert.Equal("Insufficent permissions to access trace log folder", ex.Message);
            Assert.Equal(nListeners, Trace.Listeners.Count);
        }

        [Fact]
        public void StartTracingRefusesAFolderThatCannotBeCreated()
        {
            string sFile = Path.Combine(NewFolder(), "file");
            File.WriteAllText(sFile, "");

            var ex = Assert.Throws<Exception>(() => new MLTrace(Path.Combine(sFile, "logs"), "app", 3).StartTracing());

            Assert.Equal("Cannot create directory for trace logging", ex.Message);
            Assert.NotNull(ex.InnerException);
        }

        [Fact]
        public void LogWritesTimestampedFormattedLinesAndFlushes()
        {
            var stream = new MemoryStream();
            var listener = new TextWriterTraceListener(new StreamWriter(stream, new UTF8Encoding(false)));
            Trace.Listeners.Add(listener);
            try
            {
                MLTrace.LogNoFlush("buffered {0}", 1);
                Assert.Equal(0, stream.Length);

                MLTrace.Log("entry {0} of {1}", 2, "two");
                string[] lines = Encoding.UTF8.GetString(stream.ToArray()).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                Assert.Equal(2, lines.Length);
                Assert.EndsWith(": buffered 1", lines[0]);
                Assert.EndsWith(": entry 2 of two", lines[1]);
                DateTime.ParseExact(lines[1].Substring(0, 20), "u", null);
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
        }

        [Fact]
        public void TraceErrorBoxShowsBothMessagesAsText()
        {
            Exception thrown;
            try
            {
                throw new Exception("Outer failure", new IOException(@"Cannot open C:\Logs\app.log"));
            }
            catch (Exception ex)
            {
                thrown = ex;
            }
            string sCaption = null, sText = null;
            DialogClicker.Click(form =>
            {
                sCaption = form.Text;
                sText = form.Controls["rtbMessage"].Text;
            }, "btnThree");

            new MLTrace().ShowTraceExceptionMessageBox(thrown);

            Assert.Equal("Trace Log Error", sCaption);
            Assert.Contains("Outer failure", sText);
            Assert.Contains("TraceErrorBoxShowsBothMessagesAsText", sText);
            Assert.Contains(@"Cannot open C:\Logs\app.log", sText);
            Assert.DoesNotContain("[ERROR]", sText);
        }
    }
}
