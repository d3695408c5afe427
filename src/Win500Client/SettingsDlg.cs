/*
 * Provides a modal settings form that edits the server address, port and three colours as plain
 * text boxes. The caller fills it through the public properties, shows it, then reads OKHit and
 * the same properties back. The OK menu item closes the form with OKHit set only when the port
 * text parses to 1..65535. Cancel closes it with OKHit left false. Colours are shown as six hex
 * digits RRGGBB and parsed back through Settings.MakeColor.
 */
namespace Win500Client {

using System;
using System.Windows.Forms;
using System.Drawing;

    public class SettingsDlg : Form {
        private System.ComponentModel.IContainer components;

        protected override void Dispose( bool disposing ) {
            if( disposing && components != null) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._ServerAddr = new System.Windows.Forms.TextBox();
            this._ServerPort = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this._BackgroundColor = new System.Windows.Forms.TextBox();
            this._ButtonBackColor = new System.Windows.Forms.TextBox();
            this._ButtonForeColor = new System.Windows.Forms.TextBox();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem_OK = new System.Windows.Forms.MenuItem();
            this.menuItem_Cancel = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 20);
            this.label1.Text = "Address";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 29);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 20);
            this.label2.Text = "Port";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _ServerAddr
            // 
            this._ServerAddr.Location = new System.Drawing.Point(92, 4);
            this._ServerAddr.Name = "_ServerAddr";
            this._ServerAddr.Size = new System.Drawing.Size(145, 21);
            this._ServerAddr.TabIndex = 0;
            // 
            // _ServerPort
            // 
            this._ServerPort.Location = new System.Drawing.Point(92, 28);
            this._ServerPort.Name = "_ServerPort";
            this._ServerPort.Size = new System.Drawing.Size(57, 21);
            this._ServerPort.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 55);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(83, 20);
            this.label3.Text = "Background";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(3, 78);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(83, 20);
            this.label4.Text = "ButtonBack";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(3, 101);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(83, 20);
            this.label5.Text = "ButtonFore";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _BackgroundColor
            // 
            this._BackgroundColor.Location = new System.Drawing.Point(92, 54);
            this._BackgroundColor.MaxLength = 6;
            this._BackgroundColor.Name = "_BackgroundColor";
            this._BackgroundColor.Size = new System.Drawing.Size(57, 21);
            this._BackgroundColor.TabIndex = 2;
            // 
            // _ButtonBackColor
            // 
            this._ButtonBackColor.Location = new System.Drawing.Point(92, 77);
            this._ButtonBackColor.MaxLength = 6;
            this._ButtonBackColor.Name = "_ButtonBackColor";
            this._ButtonBackColor.Size = new System.Drawing.Size(57, 21);
            this._ButtonBackColor.TabIndex = 3;
            // 
            // _ButtonForeColor
            // 
            this._ButtonForeColor.Location = new System.Drawing.Point(92, 100);
            this._ButtonForeColor.MaxLength = 6;
            this._ButtonForeColor.Name = "_ButtonForeColor";
            this._ButtonForeColor.Size = new System.Drawing.Size(57, 21);
            this._ButtonForeColor.TabIndex = 4;
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem_OK);
            this.mainMenu1.MenuItems.Add(this.menuItem_Cancel);
            // 
            // menuItem_OK
            // 
            this.menuItem_OK.Text = "OK";
            this.menuItem_OK.Click += new System.EventHandler(this.menuItem_OK_Click);
            // 
            // menuItem_Cancel
            // 
            this.menuItem_Cancel.Text = "Cancel";
            this.menuItem_Cancel.Click += new System.EventHandler(this.menuItem_Cancel_Click);
            // 
            // SettingsDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this._ButtonForeColor);
            this.Controls.Add(this._ButtonBackColor);
            this.Controls.Add(this._BackgroundColor);
            this.Controls.Add(this._ServerPort);
            this.Controls.Add(this._ServerAddr);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "SettingsDlg";
            this.Text = "Settings";
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox _ServerAddr;
        private System.Windows.Forms.TextBox _ServerPort;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox _BackgroundColor;
        private System.Windows.Forms.TextBox _ButtonBackColor;
        private System.Windows.Forms.TextBox _ButtonForeColor;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem_OK;
        private System.Windows.Forms.MenuItem menuItem_Cancel;
        /// <summary>
        /// Set to true only on a successful OK, so a caller reading OKHit after the form closes can
        /// tell OK from Cancel.
        /// </summary>
        private bool _OKHit = false;

        public SettingsDlg () {
            InitializeComponent();
            _OKHit = false;
            }

        public bool OKHit { get { return _OKHit; }}

        private void CloseMe (object sender, EventArgs e) {
            this.Close();
            }

        private bool Validate_Port () {
            // ServerPort yields 0 for unparseable text, so blank or non-numeric input fails this
            // range check the same way as out-of-range numbers (0xFFFF is 65535).
            int p = ServerPort;
            return (p >= 1  &&  p <= 0xFFFF);
            }

        private void button_OK_Click (object sender, EventArgs e) {
            // Does the same check as menuItem_OK_Click, but reaches the port box through the
            // sender's parent, so the sender must be a Button placed directly on this form or the
            // casts throw.
            SettingsDlg self = (SettingsDlg) ((Button) sender).Parent;
            if (! Validate_Port ()) {
                MessageBox.Show ("'Port' must be an integer between 1 and 65535.", "Settings", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                self._ServerPort.SelectAll();
                self._ServerPort.Focus();
                return;
                }

            _OKHit = true;
            CloseMe (sender, e);
            }

        public string ServerAddr {
            get { return _ServerAddr.Text; }
            set { _ServerAddr.Text = value; }
            }

        public int ServerPort {
            get {
	            // Convert.ToInt32 throws on empty, non-numeric or overflowing text; the catch
	            // turns all of these into 0.
	            try { return Convert.ToInt32(_ServerPort.Text); }
	            catch { return 0; }
                }
            set { _ServerPort.Text = string.Format ("{0}", value); }
            }

        public System.Drawing.Color BackgroundColor {
            // The text is handed as typed to Settings.MakeColor; MaxLength 6 on the box only
            // limits its length.
            get { return Win500Client.Settings.MakeColor(_BackgroundColor.Text); }
            // Packs the channels into one integer and prints six upper-case hex digits, e.g.
            // R=0x12, G=0x34, B=0xAB gives "1234AB"; alpha is dropped.
            set { _BackgroundColor.Text = string.Format("{0:X6}", ((value.R << 16) | (value.G << 8) | value.B)); }
            }

        public System.Drawing.Color ButtonForeColor {
            get { return Win500Client.Settings.MakeColor(_ButtonForeColor.Text); }
            set { _ButtonForeColor.Text = string.Format("{0:X6}", ((value.R << 16) | (value.G << 8) | value.B)); }
            }

        public System.Drawing.Color ButtonBackColor {
            get { return Win500Client.Settings.MakeColor(_ButtonBackColor.Text); }
            set { _ButtonBackColor.Text = string.Format("{0:X6}", ((value.R << 16) | (value.G << 8) | value.B)); }
            }

        private void menuItem_OK_Click(object sender, System.EventArgs e) {
            if (! Validate_Port ()) {
                MessageBox.Show ("'Port' must be an integer between 1 and 65535.", "Settings", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                // Selecting the text and focusing the box lets the user retype at once; the return
                // keeps the form open.
                _ServerPort.SelectAll();
                _ServerPort.Focus();
                return;
                }

            _OKHit = true;
            CloseMe (sender, e);
            }

        private void menuItem_Cancel_Click(object sender, System.EventArgs e) {
			CloseMe (sender, e);
		}

    } // SettingsDlg
} // namespace Win500Client
