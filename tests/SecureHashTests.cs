/*
 * Drives the real program end to end: each test starts Main on its own STA thread, waits for the
 * window with a WinForms timer, then presses buttons by their captions and checks the three text
 * boxes. RunProgram owns the thread, the form's lifetime and any exception, so test bodies run on
 * the UI thread inside the message loop. Message boxes would block a click, so a second timer in
 * PressAndAnswer closes them and reports their title. The hash check recomputes SHA-512 over the
 * UTF-8 bytes of the original text followed by the salt, Base64-encoded.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Changer.Tests {
    public class SecureHashTests
    {
        /// <summary>
        /// Every character a generated salt may contain; repeats do not matter because only
        /// membership is checked.
        /// </summary>
        private const string SaltChars = "123456789!@#$%^&*ABCDEFGHIJKLMNOPQRSTUVWXYZ&!@#$%^&*()_";

        // Starts the program as Main does and hands its shown window to the test, then closes it.
        private static void RunProgram(Action<SecureHash> test)
        {
            // Set on the UI thread and read after Join, so a rethrown exception keeps its original
            // stack.
            ExceptionDispatchInfo failure = null;
            // Stays false if the test threw or the tick never fired.
            var ran = false;
            var thread = new Thread(() =>
            {
                // Its ticks are handled only once Application.Run pumps messages, so MainForm is
                // already assigned and shown.
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (sender, e) =>
                {
                    // Stopped first so a nested message loop, such as a message box, cannot fire
                    // the test a second time.
                    timer.Stop();
                    var form = (SecureHash) Program.MainForm;
                    try
                    {
                        test(form);
                        ran = true;
                    }
                    finally
                    {
                        // Closing the main form ends Application.Run and so returns Main; skipped
                        // when the test already closed it, as Close program does.
                        if (!form.IsDisposed)
                        {
                            form.Close();
                        }
                    }
                };
                try
                {
                    timer.Start();
                    // Blocks until the main form closes.
                    Program.Main();
                }
                catch (Exception ex)
                {
                    failure = ExceptionDispatchInfo.Capture(ex);
                }
                timer.Dispose();
            });
            // WinForms controls and message boxes need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Thirty seconds bounds a hung loop, such as a message box that nobody closed.
            Assert.True(thread.Join(30000), "the program's message loop did not end");
            failure?.Throw();
            Assert.True(ran);
        }

        /// <summary>
        /// Depth-first search through nested containers for the first button whose caption matches
        /// exactly; null if none, which makes Press throw.
        /// </summary>
        private static Button Find(Control parent, string label)
        {
            foreach (Control control in parent.Controls)
            {
                var found = control is Button && control.Text == label ? (Button) control : Find(control, label);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        private static void Press(Form form, string label)
        {
            Find(form, label).PerformClick();
        }

        // Presses the button while a timer closes the message box it opens; returns that box's title.
        private static string PressAndAnswer(Form form, string label)
        {
            string title = null;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // Any open form other than the main window is taken to be the box just shown.
                foreach (Form open in Application.OpenForms)
                {
                    if (open != form)
                    {
                        timer.Stop();
                        title = open.Text;
                        open.Close();
                        return;
                    }
                }
            };
            timer.Start();
            // PerformClick returns only after the handler and its modal box finish, so the timer
            // is disposed afterwards.
            Press(form, label);
            timer.Dispose();
            // Null when the button showed no box.
            return title;
        }

        [Fact]
        public void StartOpensTheWindowWithItsResources()
        {
            RunProgram(form =>
            {
                var resources = new ComponentResourceManager(typeof(SecureHash));
                Assert.True(form.Visible);
                Assert.Equal("SecureHash", form.Text);
                Assert.NotNull(form.BackgroundImage);
                // Only sizes are compared, since the loaded Icon is a separate object from the
                // form's.
                Assert.Equal(((Icon) resources.GetObject("$this.Icon")).Size, form.Icon.Size);
            });
        }

        [Fact]
        public void RegenerateSaltMakesANewSaltEachPress()
        {
            RunProgram(form =>
            {
                Press(form, "Regenerate salt");
                var first = form.SaltTextBox.Text;
                Press(form, "Regenerate salt");
                Assert.Equal(257, first.Length);
                Assert.All(first, c => Assert.Contains(c, SaltChars));
                // A second press must produce a different salt, so a repeated value fails the
                // test.
                Assert.NotEqual(first, form.SaltTextBox.Text);
            });
        }

        [Theory]
        [InlineData("CREATE !")]
        [InlineData("+ SALT")]
        public void HashButtonsPutTheSaltedHashInEncoded(string label)
        {
            RunProgram(form =>
            {
                // The non-ASCII letter makes the test depend on both sides encoding with UTF-8.
                form.OriginalTextBox.Text = "pass wörd";
                Press(form, "Regenerate salt");
                Press(form, label);
                // Original text then salt, with no separator between them.
                var bytes = Encoding.UTF8.GetBytes("pass wörd" + form.SaltTextBox.Text);
                Assert.Equal(Convert.ToBase64String(SHA512.Create().ComputeHash(bytes)), form.EncodedTextBox.Text);
            });
        }

        [Fact]
        public void HashWarnsWhenOriginalOrSaltIsMissing()
        {
            RunProgram(form =>
            {
                form.EncodedTextBox.Text = "hash";
                // With Original empty a box titled Hand Shake..! appears and Encoded is untouched;
                // with text but no salt a Warning box appears and Encoded is emptied.
                Assert.Equal("Hand Shake..!", PressAndAnswer(form, "+ SALT"));
                Assert.Equal("hash", form.EncodedTextBox.Text);
                form.OriginalTextBox.Text = "text";
                Assert.Equal("Warning", PressAndAnswer(form, "+ SALT"));
                Assert.Equal("", form.EncodedTextBox.Text);
            });
        }

        [Theory]
        [InlineData("Clear All", "", "", "")]
        [InlineData("Clear ori", "", "hash", "salt")]
        [InlineData("Clear salt", "text", "hash", "")]
        public void ClearButtonsEmptyTheirBoxes(string label, string original, string encoded, string salt)
        {
            RunProgram(form =>
            {
                form.OriginalTextBox.Text = "text";
                form.EncodedTextBox.Text = "hash";
                form.SaltTextBox.Text = "salt";
                Press(form, label);
                // Compared in the order original, encoded, salt, matching the InlineData columns.
                Assert.Equal(new[] { original, encoded, salt }, new[] { form.OriginalTextBox.Text, form.EncodedTextBox.Text, form.SaltTextBox.Text });
            });
        }

        [Fact]
        public void CloseProgramEndsTheProgram()
        {
            RunProgram(form =>
            {
                Press(form, "Close program");
                // Close program disposes the form, so RunProgram's finally skips its own Close.
                Assert.True(form.IsDisposed);
            });
        }
    }
}
