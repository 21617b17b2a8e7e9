using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Changer.Tests {
    public class SecureHashTests
    {
        // Starts the program as Main does and hands its shown window to the test, then closes it.
        private static void RunProgram(Action<SecureHash> test)
        {
            ExceptionDispatchInfo failure = null;
            var ran = false;
            var thread = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (sender, e) =>
                {
                    timer.Stop();
                    var form = (SecureHash) Program.MainForm;
                    try
                    {
                        test(form);
                        ran = true;
                    }
                    finally
                    {
                        if (!form.IsDisposed)
                        {
                            form.Close();
                        }
                    }
                };
                try
                {
                    timer.Start();
                    Program.Main();
                }
                catch (Exception ex)
                {
                    failure = ExceptionDispatchInfo.Capture(ex);
                }
                timer.Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(30000), "the program's message loop did not end");
            failure?.Throw();
            Assert.True(ran);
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
                Assert.Equal(((Icon) resources.GetObject("$this.Icon")).Size, form.Icon.Size);
            });
        }
    }
}
