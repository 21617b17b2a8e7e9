/*
 * A Windows Forms window that turns typed text into a salted SHA-512 hash shown as base64. Button7
 * fills the read-only Salt box with a 257-character random salt. Button6 and Button1 share one
 * handler, which hashes the Original text followed by that salt and writes the result to the
 * Encoded box. Each control property hooks its event handlers when it is assigned, so
 * InitializeComponent is what wires every handler. The other buttons clear boxes or close windows,
 * and closing this form minimizes Program.MainForm.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace Changer {
    [DesignerGenerated]
    public class SecureHash : Form
    {
        /// <summary>
        /// Never assigned in the shown code, so it stays null and Dispose skips it.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Each control sits in a private field and is reached through a same-named property; the
        /// attribute ties the field to that property, whose setter moves event handlers from the
        /// old control to the new one.
        /// </summary>
        [AccessedThroughProperty("Button1")]
        private Button _Button1;

        [AccessedThroughProperty("OriginalTextBox")]
        private TextBox _OriginalTextBox;

        [AccessedThroughProperty("SaltTextBox")]
        private TextBox _SaltTextBox;

        [AccessedThroughProperty("EncodedTextBox")]
        private TextBox _EncodedTextBox;

        [AccessedThroughProperty("Label1")]
        private Label _Label1;

        [AccessedThroughProperty("Label2")]
        private Label _Label2;

        [AccessedThroughProperty("Label3")]
        private Label _Label3;

        [AccessedThroughProperty("Button2")]
        private Button _Button2;

        [AccessedThroughProperty("Button3")]
        private Button _Button3;

        [AccessedThroughProperty("Button4")]
        private Button _Button4;

        [AccessedThroughProperty("Button5")]
        private Button _Button5;

        [AccessedThroughProperty("GroupBox1")]
        private GroupBox _GroupBox1;

        [AccessedThroughProperty("GroupBox2")]
        private GroupBox _GroupBox2;

        [AccessedThroughProperty("Button6")]
        private Button _Button6;

        [AccessedThroughProperty("Button7")]
        private Button _Button7;

        [AccessedThroughProperty("Label4")]
        private Label _Label4;

        [AccessedThroughProperty("TextBox1")]
        private TextBox _TextBox1;

        /// <summary>
        /// FormClosing is hooked here directly, while Click and TextChanged handlers attach only
        /// when InitializeComponent assigns the control properties, so that call must stay in the
        /// constructor.
        /// </summary>
        public SecureHash()
        {
            FormClosing += new FormClosingEventHandler(SecureHash_FormClosing);
            InitializeComponent();
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            // The finally block makes base.Dispose run even if disposing the container throws.
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Builds every control, lays it out with fixed pixel positions and adds it to its parent.
        /// The Name values do not always match the property names: OriginalTextBox is named
        /// "TextURL", SaltTextBox "TextURL_X" and EncodedTextBox "Url_X". Layout is suspended until
        /// all settings are in place, and the background image and icon come from the form's
        /// resources.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            var componentResourceManager = new ComponentResourceManager(typeof(SecureHash));
            Button1 = new Button();
            OriginalTextBox = new TextBox();
            SaltTextBox = new TextBox();
            EncodedTextBox = new TextBox();
            Label1 = new Label();
            Label2 = new Label();
            Label3 = new Label();
            Button2 = new Button();
            Button3 = new Button();
            Button4 = new Button();
            Button5 = new Button();
            GroupBox1 = new GroupBox();
            GroupBox2 = new GroupBox();
            Button7 = new Button();
            Button6 = new Button();
            Label4 = new Label();
            TextBox1 = new TextBox();
            GroupBox1.SuspendLayout();
            GroupBox2.SuspendLayout();
            SuspendLayout();
            Button1.Location = new Point(897, 487);
            Button1.Name = "Button1";
            Button1.Size = new Size(224, 56);
            Button1.TabIndex = 3;
            Button1.Text = "CREATE !";
            Button1.UseVisualStyleBackColor = true;
            OriginalTextBox.Location = new Point(40, 54);
            OriginalTextBox.Multiline = true;
            OriginalTextBox.Name = "TextURL";
            OriginalTextBox.ScrollBars = ScrollBars.Both;
            OriginalTextBox.Size = new Size(793, 137);
            OriginalTextBox.TabIndex = 4;
            SaltTextBox.Location = new Point(40, 419);
            SaltTextBox.Multiline = true;
            SaltTextBox.Name = "TextURL_X";
            SaltTextBox.ReadOnly = true;
            SaltTextBox.ScrollBars = ScrollBars.Both;
            SaltTextBox.Size = new Size(793, 87);
            SaltTextBox.TabIndex = 5;
            EncodedTextBox.Location = new Point(40, 308);
            EncodedTextBox.Multiline = true;
            EncodedTextBox.Name = "Url_X";
            EncodedTextBox.ReadOnly = true;
            EncodedTextBox.ScrollBars = ScrollBars.Vertical;
            EncodedTextBox.Size = new Size(793, 87);
            EncodedTextBox.TabIndex = 6;
            Label1.AutoSize = true;
            Label1.BackColor = Color.Transparent;
            Label1.Font = new Font("FreeSet", 24f, FontStyle.Regular, GraphicsUnit.Point, 0);
            Label1.ForeColor = SystemColors.ButtonFace;
            Label1.Location = new Point(31, 27);
            Label1.Name = "Label1";
            Label1.Size = new Size(118, 32);
            Label1.TabIndex = 7;
            Label1.Text = "Original";
            Label2.AutoSize = true;
            Label2.BackColor = Color.Transparent;
            Label2.Font = new Font("FreeSet", 24f, FontStyle.Regular, GraphicsUnit.Point, 0);
            Label2.ForeColor = SystemColors.ButtonFace;
            Label2.Location = new Point(31, 281);
            Label2.Name = "Label2";
            Label2.Size = new Size(127, 32);
            Label2.TabIndex = 8;
            Label2.Text = "Encoded";
            Label3.AutoSize = true;
            Label3.BackColor = Color.Transparent;
            Label3.Font = new Font("FreeSet", 24f, FontStyle.Regular, GraphicsUnit.Point, 0);
            Label3.ForeColor = SystemColors.ButtonFace;
            Label3.Location = new Point(31, 392);
            Label3.Name = "Label3";
            Label3.Size = new Size(71, 32);
            Label3.TabIndex = 9;
            Label3.Text = "Salt";
            Button2.Location = new Point(7, 7);
            Button2.Name = "Button2";
            Button2.Size = new Size(130, 34);
            Button2.TabIndex = 10;
            Button2.Text = "Clear All";
            Button2.UseVisualStyleBackColor = true;
            Button3.Location = new Point(7, 62);
            Button3.Name = "Button3";
            Button3.Size = new Size(130, 40);
            Button3.TabIndex = 11;
            Button3.Text = "Clear ori";
            Button3.UseVisualStyleBackColor = true;
            Button4.Location = new Point(7, 144);
            Button4.Name = "Button4";
            Button4.Size = new Size(130, 40);
            Button4.TabIndex = 12;
            Button4.Text = "Clear salt";
            Button4.UseVisualStyleBackColor = true;
            Button5.Location = new Point(7, 257);
            Button5.Name = "Button5";
            Button5.Size = new Size(139, 40);
            Button5.TabIndex = 13;
            Button5.Text = "Close program";
            Button5.UseVisualStyleBackColor = true;
            GroupBox1.BackColor = Color.Transparent;
            GroupBox1.Controls.Add(Button2);
            GroupBox1.Location = new Point(897, 186);
            GroupBox1.Name = "GroupBox1";
            GroupBox1.Size = new Size(145, 56);
            GroupBox1.TabIndex = 14;
            GroupBox1.TabStop = false;
            GroupBox2.BackColor = Color.Transparent;
            GroupBox2.Controls.Add(Button7);
            GroupBox2.Controls.Add(Button5);
            GroupBox2.Controls.Add(Button6);
            GroupBox2.Controls.Add(Button4);
            GroupBox2.Controls.Add(Button3);
            GroupBox2.Location = new Point(897, 276);
            GroupBox2.Name = "GroupBox2";
            GroupBox2.Size = new Size(156, 310);
            GroupBox2.TabIndex = 15;
            GroupBox2.TabStop = false;
            Button7.Location = new Point(7, 191);
            Button7.Name = "Button7";
            Button7.Size = new Size(139, 42);
            Button7.TabIndex = 14;
            Button7.Text = "Regenerate salt";
            Button7.UseVisualStyleBackColor = true;
            Button6.Location = new Point(7, 31);
            Button6.Name = "Button6";
            Button6.Size = new Size(118, 30);
            Button6.TabIndex = 13;
            Button6.Text = "+ SALT";
            Button6.UseVisualStyleBackColor = true;
            Label4.AutoSize = true;
            Label4.BackColor = Color.Transparent;
            Label4.Font = new Font("FreeSet", 24f, FontStyle.Regular, GraphicsUnit.Point, 0);
            Label4.ForeColor = SystemColors.ButtonFace;
            Label4.Location = new Point(31, 513);
            Label4.Name = "Label4";
            Label4.Size = new Size(170, 32);
            Label4.TabIndex = 16;
            Label4.Text = "Random PW";
            TextBox1.Location = new Point(40, 538);
            TextBox1.Multiline = true;
            TextBox1.Name = "TextBox1";
            TextBox1.Size = new Size(793, 87);
            TextBox1.TabIndex = 17;
            AutoScaleDimensions = new SizeF(8f, 16f);
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = (Image)componentResourceManager.GetObject("$this.BackgroundImage");
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = new Size(1066, 637);
            Controls.Add(TextBox1);
            Controls.Add(Label4);
            Controls.Add(Label3);
            Controls.Add(Label2);
            Controls.Add(Label1);
            Controls.Add(EncodedTextBox);
            Controls.Add(SaltTextBox);
            Controls.Add(OriginalTextBox);
            Controls.Add(Button1);
            Controls.Add(GroupBox1);
            Controls.Add(GroupBox2);
            ForeColor = SystemColors.ControlText;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
            Name = "SecureHash";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "SecureHash";
            GroupBox1.ResumeLayout(false);
            GroupBox2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The setter unhooks the handler from the previous button, stores the new one, then hooks
        /// it, so reassigning never leaves two buttons firing or one button firing twice. Button1
        /// is bound to Button6_Click, so "CREATE !" and "+ SALT" do the same thing.
        /// </summary>
        internal virtual Button Button1
        {
            get
            {
                return _Button1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = Button6_Click;
                var button = _Button1;
                if (button != null)
                {
                    button.Click -= handler;
                }

                _Button1 = value;
                button = _Button1;
                if (button != null)
                {
                    button.Click += handler;
                }
            }
        }

        /// <summary>
        /// TextChanged is wired to an empty handler, so typing has no effect until a hash button is
        /// clicked.
        /// </summary>
        internal virtual TextBox OriginalTextBox
        {
            get
            {
                return _OriginalTextBox;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = OriginalTextBox_TextChanged;
                var textBox = _OriginalTextBox;
                if (textBox != null)
                {
                    textBox.TextChanged -= handler;
                }

                _OriginalTextBox = value;
                textBox = _OriginalTextBox;
                if (textBox != null)
                {
                    textBox.TextChanged += handler;
                }
            }
        }

        /// <summary>
        /// SaltTextBox is read-only in the designer, so its text changes only through GenerateSalt
        /// via Button7 or through the clear buttons.
        /// </summary>
        internal virtual TextBox SaltTextBox
        {
            get
            {
                return _SaltTextBox;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = SaltTextBox_TextChanged;
                var textBox = _SaltTextBox;
                if (textBox != null)
                {
                    textBox.TextChanged -= handler;
                }

                _SaltTextBox = value;
                textBox = _SaltTextBox;
                if (textBox != null)
                {
                    textBox.TextChanged += handler;
                }
            }
        }

        internal virtual TextBox EncodedTextBox
        {
            get
            {
                return _EncodedTextBox;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = EncodedTextBox_TextChanged;
                var textBox = _EncodedTextBox;
                if (textBox != null)
                {
                    textBox.TextChanged -= handler;
                }

                _EncodedTextBox = value;
                textBox = _EncodedTextBox;
                if (textBox != null)
                {
                    textBox.TextChanged += handler;
                }
            }
        }

        internal virtual Label Label1
        {
            get
            {
                return _Label1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label1 = value;
            }
        }

        internal virtual Label Label2
        {
            get
            {
                return _Label2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label2 = value;
            }
        }

        internal virtual Label Label3
        {
            get
            {
                return _Label3;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label3 = value;
            }
        }

        /// <summary>
        /// Button2 ("Clear All") sits alone in GroupBox1. The rest of the side buttons sit in
        /// GroupBox2.
        /// </summary>
        internal virtual Button Button2
        {
            get
            {
                return _Button2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = Button2_Click;
                var button = _Button2;
                if (button != null)
                {
                    button.Click -= handler;
                }

                _Button2 = value;
                button = _Button2;
                if (button != null)
                {
                    button.Click += handler;
                }
            }
        }

        internal virtual Button Button3
        {
            get
            {
                return _Button3;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = Button3_Click;
                var button = _Button3;
                if (button != null)
                {
                    button.Click -= handler;
                }

                _Button3 = value;
                button = _Button3;
                if (button != null)
                {
                    button.Click += handler;
                }
            }
        }

        internal virtual Button Button4
        {
            get
            {
                return _Button4;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = Button4_Click;
                var button = _Button4;
                if (button != null)
                {
                    button.Click -= handler;
                }

                _Button4 = value;
                button = _Button4;
                if (button != null)
                {
                    button.Click += handler;
                }
            }
        }

        internal virtual Button Button5
        {
            get
            {
                return _Button5;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = Button5_Click;
                var button = _Button5;
                if (button != null)
                {
                    button.Click -= handler;
                }

                _Button5 = value;
                button = _Button5;
                if (button != null)
                {
                    button.Click += handler;
                }
            }
        }

        internal virtual GroupBox GroupBox1
        {
            get
            {
                return _GroupBox1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _GroupBox1 = value;
            }
        }

        internal virtual GroupBox GroupBox2
        {
            get
            {
                return _GroupBox2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _GroupBox2 = value;
            }
        }

        internal virtual Button Button6
        {
            get
            {
                return _Button6;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = Button6_Click;
                var button = _Button6;
                if (button != null)
                {
                    button.Click -= handler;
                }

                _Button6 = value;
                button = _Button6;
                if (button != null)
                {
                    button.Click += handler;
                }
            }
        }

        internal virtual Button Button7
        {
            get
            {
                return _Button7;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = Button7_Click;
                var button = _Button7;
                if (button != null)
                {
                    button.Click -= handler;
                }

                _Button7 = value;
                button = _Button7;
                if (button != null)
                {
                    button.Click += handler;
                }
            }
        }

        internal virtual Label Label4
        {
            get
            {
                return _Label4;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label4 = value;
            }
        }

        /// <summary>
        /// TextBox1 sits under the "Random PW" label; its TextChanged handler is empty and no other
        /// shown code reads or writes it.
        /// </summary>
        internal virtual TextBox TextBox1
        {
            get
            {
                return _TextBox1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = TextBox1_TextChanged;
                var textBox = _TextBox1;
                if (textBox != null)
                {
                    textBox.TextChanged -= handler;
                }

                _TextBox1 = value;
                textBox = _TextBox1;
                if (textBox != null)
                {
                    textBox.TextChanged += handler;
                }
            }
        }

        private void OriginalTextBox_TextChanged(object sender,
            EventArgs e)
        {
        }

        /// <summary>
        /// Application.OpenForms is walked, and each pass sets Program.MainForm to Minimized. The
        /// result is the same whether one form or several are open.
        /// </summary>
        private void SecureHash_FormClosing(object sender,
            FormClosingEventArgs e)
        {
            foreach (Form form in Application.OpenForms)
            {
                Program.MainForm.WindowState = FormWindowState.Minimized;
            }
        }

        /// <summary>
        /// Builds the salt one character at a time, drawing each index from a cryptographic random
        /// source. Rejection sampling keeps the modulo step from favouring low indexes.
        /// </summary>
        public string GenerateSalt()
        {
            // The alphabet is 55 characters long. Several symbols appear twice, so those symbols
            // are picked more often than letters or digits.
            var chars = "123456789!@#$%^&*ABCDEFGHIJKLMNOPQRSTUVWXYZ&!@#$%^&*()_";
            var salt = "";
            var random = new RNGCryptoServiceProvider();
            var buffer = new byte[4];
            var count = 0;
            do
            {
                // Rejects draws at or above the largest multiple of 55 that fits in a uint.
                // uint.MaxValue is 4294967295, and 4294967295 % 55 is 25, so the limit is
                // 4294967270. Only the 4294967270 values 0..4294967269 are kept, which is exactly
                // 78090314 full cycles of 55, so every index is equally likely.
                do
                {
                    random.GetBytes(buffer);
                } while (BitConverter.ToUInt32(buffer, 0) >= uint.MaxValue - uint.MaxValue % (uint) chars.Length);
                // The kept value modulo 55 always gives an index in 0..54, so Substring(index, 1)
                // stays in range.
                var index = (int) (BitConverter.ToUInt32(buffer, 0) % (uint) chars.Length);
                if (string.IsNullOrEmpty(chars))
                {
                    chars = SaltTextBox.Text;
                }

                salt += chars.Substring(index, 1);
                count++;
            } while (count <= 256);

            // Disposed by hand rather than with using, so an exception inside the loop would skip
            // this call.
            random.Dispose();
            return salt;
        }

        /// <summary>
        /// Returns the base64 SHA-512 of password + current salt text. It returns an empty string
        /// after a warning when no salt has been generated, so callers can overwrite the Encoded
        /// box with an empty result.
        /// </summary>
        public string HashWithSalt(string password)
        {
            var result = "";
            if (SaltTextBox.Text != "")
            {
                // The salt is appended after the text and both are encoded as UTF-8. The same text
                // with the same salt always gives the same hash, and any change to the salt
                // changes the hash.
                var bytes = Encoding.UTF8.GetBytes(password + SaltTextBox.Text);
                using (var sha512 = new SHA512Cng())
                {
                    // SHA-512 yields 64 bytes, which base64 encodes to 88 characters ending in
                    // "==".
                    result = Convert.ToBase64String(sha512.ComputeHash(bytes));
                }
            }
            else
            {
                // Shown whenever the Salt box is empty, for example right after start-up or after
                // Clear All or Clear salt, before Button7 is pressed.
                MessageBox.Show("Salt Is Not Generated", "Warning", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }

            return result;
        }

        private void SaltTextBox_TextChanged(object sender,
            EventArgs e)
        {
        }

        private void EncodedTextBox_TextChanged(object sender,
            EventArgs e)
        {
        }

        /// <summary>
        /// An empty Original box is checked here; an empty salt is checked inside HashWithSalt.
        /// Only when both are present does the Encoded box get a real hash.
        /// </summary>
        private void Button6_Click(object sender,
            EventArgs e)
        {
            if (OriginalTextBox.Text != "")
            {
                EncodedTextBox.Text = HashWithSalt(OriginalTextBox.Text);
            }
            else
            {
                MessageBox.Show("Please Initiate Your Inputs for the Url.", "Hand Shake..!",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Clears all three hash-related boxes. TextBox1 is left as it is.
        /// </summary>
        private void Button2_Click(object sender,
            EventArgs e)
        {
            OriginalTextBox.Clear();
            EncodedTextBox.Clear();
            SaltTextBox.Clear();
        }

        private void Button4_Click_1(object sender,
            EventArgs e)
        {
            SaltTextBox.Clear();
        }

        /// <summary>
        /// This is the handler the Button4 property attaches; it empties the salt, so the next hash
        /// attempt warns until Button7 makes a new one.
        /// </summary>
        private void Button4_Click(object sender,
            EventArgs e)
        {
            SaltTextBox.Clear();
        }

        private void Button3_Click(object sender,
            EventArgs e)
        {
            OriginalTextBox.Clear();
        }

        /// <summary>
        /// Close raises FormClosing first, which minimizes Program.MainForm. The next line then
        /// closes Program.MainForm as well.
        /// </summary>
        private void Button5_Click(object sender,
            EventArgs e)
        {
            Close();
            Program.MainForm.Close();
        }

        private void TextBox1_TextChanged(object sender,
            EventArgs e)
        {
        }

        /// <summary>
        /// Each click replaces the salt with a fresh 257-character value. A hash made earlier will
        /// not match one made after this.
        /// </summary>
        private void Button7_Click(object sender,
            EventArgs e)
        {
            SaltTextBox.Text = GenerateSalt();
        }
    }
}
