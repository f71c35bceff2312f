using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Xunit;

namespace VelreLia.Tests
{
    public class MLMessageBoxTests
    {
        [Fact]
        public void ShowReturnsTheClickedButtonsResult()
        {
            string sCaption = null, sText = null;
            string[] texts = null;
            object icon = null;
            DialogClicker.Click(form =>
            {
                sCaption = form.Text;
                sText = form.Controls["rtbMessage"].Text;
                texts = new[] { form.Controls["btnOne"].Text, form.Controls["btnTwo"].Text, form.Controls["btnThree"].Text };
                icon = ((PictureEdit)form.Controls["peIcon"]).EditValue;
            }, "btnTwo");

            DialogResult result = MLMessageBox.Show("Save changes?", "Editor", MessageBoxButtons.YesNoCancel, MLMessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

            Assert.Equal(DialogResult.No, result);
            Assert.Equal("Editor", sCaption);
            Assert.Equal("Save changes?", sText);
            Assert.Equal(new[] { "&Yes", "&No", "&Cancel" }, texts);
            Assert.IsType<Bitmap>(icon);
        }

        [Fact]
        public void OkLayoutHasNoIconAndLongTextMovesTheButtons()
        {
            bool bOneVisible = true, bTwoVisible = true;
            object icon = "not read";
            IButtonControl accept = null;
            int nGapBefore = 0, nGapAfter = 0, nHeight = 0, nTopTwo = 0, nTopThree = 0;
            DialogClicker.Click(form =>
            {
                bOneVisible = form.Controls["btnOne"].Visible;
                bTwoVisible = form.Controls["btnTwo"].Visible;
                icon = ((PictureEdit)form.Controls["peIcon"]).EditValue;
                accept = form.AcceptButton;

                // Mono's RichTextBox never raises ContentsResized, so it is raised as Windows would.
                var rtb = (RichTextBox)form.Controls["rtbMessage"];
                nGapBefore = form.Controls["btnOne"].Top - rtb.Bottom;
                typeof(RichTextBox).GetMethod("OnContentsResized", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(rtb, new object[] { new ContentsResizedEventArgs(new Rectangle(0, 0, 316, 120)) });
                nGapAfter = form.Controls["btnOne"].Top - rtb.Bottom;
                nHeight = rtb.Height;
                nTopTwo = form.Controls["btnTwo"].Top;
                nTopThree = form.Controls["btnThree"].Top;
            }, "btnThree");

            DialogResult result = MLMessageBox.Show("A long message", "Notice", MessageBoxButtons.OK, MLMessageBoxIcon.None, MessageBoxDefaultButton.Button3);

            Assert.Equal(DialogResult.OK, result);
            Assert.False(bOneVisible);
            Assert.False(bTwoVisible);
            Assert.Null(icon);
            Assert.Equal("btnThree", ((Control)accept).Name);
            Assert.Equal(120, nHeight);
            Assert.Equal(nGapBefore, nGapAfter);
            Assert.Equal(nTopTwo, nTopThree);
        }

        [Fact]
        public void ClosingTheWindowReturnsCancel()
        {
            DialogClicker.Click(null, new string[] { null });

            Assert.Equal(DialogResult.Cancel, MLMessageBox.Show("Close me", "Closing", MessageBoxButtons.YesNo, MLMessageBoxIcon.Warning, MessageBoxDefaultButton.Button2));
        }
    }
}
