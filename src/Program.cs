/*
 * Creates the SecureHash window, keeps it in MainForm, and runs its message loop.
 */
using System;
using System.Windows.Forms;

namespace Changer {
    internal static class Program
    {
        internal static Form MainForm;

        [STAThread]
        internal static void Main()
        {
            MainForm = new SecureHash();
            Application.Run(MainForm);
        }
    }
}
