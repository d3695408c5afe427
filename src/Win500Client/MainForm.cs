/*
 * Runs a remote control panel as a Windows form that talks to a server over TCP. Incoming bytes
 * are split into framed packets: a command byte, a 16-bit little-endian total length, a 32-bit
 * sender timestamp, a payload and a 16-bit checksum. Each packet is queued with its timestamp and
 * replayed at the sender's pace after 500 ms of buffering. Replayed packets update a 64-character
 * LCD image, icon flags, status bytes that colour an LED strip, and audio blocks passed to
 * waveInterface. A background thread (ThreadProc) does all socket, queue and audio work and asks
 * the UI thread to repaint through BeginInvoke. Button clicks become 'k' packets on sendQueue,
 * which that thread sends.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Win500Client
{
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// A fifth of the LCD bitmap height. Text rows are drawn at multiples 1 to 4 of it, and the
		/// top band holds the icons.
		/// </summary>
		int lineHeight;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem_Keys;
		private System.Windows.Forms.MenuItem menuItem_Menu;

		private System.Windows.Forms.PictureBox pictureBox_LCD;
		private System.Windows.Forms.Button button_F1;
		private System.Windows.Forms.Button button_F2;
		private System.Windows.Forms.Button button_F3;
		private System.Windows.Forms.MenuItem menuItem_Exit;
		private System.Windows.Forms.MenuItem menuItem_About;

		private System.Windows.Forms.MenuItem menuItem_Settings;
		private System.Windows.Forms.MenuItem menuItem_Connect;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem6;

		/// <summary>
		/// Off-screen images that OnPaint redraws and then copies onto the matching screen
		/// rectangles.
		/// </summary>
		private Bitmap myBitmap_LCD;
		private Bitmap myBitmap_LED;
		private System.Windows.Forms.PictureBox pictureBox_LED;
		/// <summary>
		/// rBmp_* are the bitmap sizes. rScn_* copy the bounds of the hidden picture boxes, which
		/// are used only for layout. rScnRemaining is the area below the LCD, where normal control
		/// painting happens.
		/// </summary>
		private Rectangle rBmp_LCD, rScn_LCD, rBmp_LED, rScn_LED, rScnRemaining;

		private string fontPath;
		private Font myFont;

		private string ServerAddr;
		private int ServerPort;
		private Socket clientSock;

		/// <summary>
		/// Tick count of the last paint that saw bit 0x10 in Status[1]. OnPaint uses it as a 500 ms
		/// window.
		/// </summary>
		private uint LastHD5Time;

		private Color BackgroundColor;
		private Color ButtonForeColor;
		private Color ButtonBackColor;
		private bool exiting;
		/// <summary>
		/// Mode in which the sound output was last opened. 'A' packets need compressed mode and 'a'
		/// packets uncompressed, so a mismatch reopens it.
		/// </summary>
		private bool SoundIsCompressed;

		private System.Windows.Forms.Button button_MAN;
		private System.Windows.Forms.Button button_SCN;
		private System.Windows.Forms.Button button_PSE;
		private System.Windows.Forms.Button button_LOUT;
		private System.Windows.Forms.Button button_FNC;
		private System.Windows.Forms.Button button_LIT;
		private System.Windows.Forms.Button button_ATT;
		private System.Windows.Forms.Button button_PRI;
		private System.Windows.Forms.Button button_UP;
		private System.Windows.Forms.Button button_DN;
		private System.Windows.Forms.Button button_LT;
		private System.Windows.Forms.Button button_RT;
		private System.Windows.Forms.Button button_SEL;
		private System.Windows.Forms.Button button_WX;
		private System.Windows.Forms.Button button_FAV;
		private System.Windows.Forms.Button button_SRCH;
		private System.Windows.Forms.Button button_TUNE;
		private System.Windows.Forms.Button button_PGM;

		private System.Windows.Forms.Button button_1;
		private System.Windows.Forms.Button button_2;
		private System.Windows.Forms.Button button_3;
		private System.Windows.Forms.Button button_4;
		private System.Windows.Forms.Button button_5;
		private System.Windows.Forms.Button button_6;
		private System.Windows.Forms.Button button_7;
		private System.Windows.Forms.Button button_CL;
		private System.Windows.Forms.Button button_8;
		private System.Windows.Forms.Button button_0;
		private System.Windows.Forms.Button button_9;
		private System.Windows.Forms.Button button_PERIOD;
		private System.Windows.Forms.Button button_ENT;

		private System.Windows.Forms.Button button_VolUp;
		private System.Windows.Forms.Button button_VolDn;
		private System.Windows.Forms.Button button_MUTE;
		private System.Windows.Forms.ProgressBar progressBar_VolVal;
		private System.Windows.Forms.ListBox listBox_Logs;

		private int Volume;

		private System.Threading.Thread myThread;

		/// <summary>
		/// One received packet with the 7-byte header and 2-byte checksum removed. dwTimeStamp
		/// drives the playback pacing. pData stays null when lLength is 0.
		/// </summary>
		public struct _sBufferBlock
		{
			public uint			dwTimeStamp;
			public uint			lLength;
			public byte			cCmd;
			public byte[]		pData;
		}

		/// <summary>
		/// Packets waiting to be replayed. Only the worker thread fills and drains it; the UI
		/// thread clears it after the worker has been joined.
		/// </summary>
		private Queue<_sBufferBlock> bbQueue;
		/// <summary>
		/// Buffering is true while packets pile up before replay. LastProcessTime (a local tick)
		/// and LastProcessTimeStamp (a sender timestamp) form the anchor that maps one clock onto
		/// the other. LastQueuePacketTime is the sender timestamp of the newest queued packet.
		/// </summary>
		private bool Buffering;
		private uint LastProcessTime;
		private uint LastProcessTimeStamp;
		private uint LastQueuePacketTime;

		/// <summary>
		/// Audio sample blocks waiting for waveInterface to accept them.
		/// </summary>
		private Queue<byte[]> soundQueue;
		private bool Playing, SoundOpen;

		/// <summary>
		/// Outgoing packets. Access is locked because the UI thread enqueues and the worker thread
		/// dequeues.
		/// </summary>
		private Queue<byte[]> sendQueue;

		/// <summary>
		/// ThreadProc loops only while both flags are true. Started is cleared to stop it on
		/// request, and Connected is cleared when the socket fails.
		/// </summary>
		private bool Started, Connected;

		/// <summary>
		/// Registers the bundled font file so that Font("LCDp") in this form and in the designer
		/// code can find it.
		/// </summary>
		[DllImport("Coredll.dll", SetLastError = true)]
		private static extern int AddFontResource(string fontpath);
		[DllImport("Coredll.dll", SetLastError = true)]
		private static extern int RemoveFontResource(string fontpath);

		/// <summary>
		/// 64 characters laid out as four rows of 16. Status has 18 bytes, of which 'S' packets
		/// fill the first 16.
		/// </summary>
		private char[] LCDText;
		private bool HaveLCD;
		private bool HaveStatus;
		private byte[] Status;
		private byte LCDIcons1;
		private byte LCDIcons2;

		private Graphics graphicsObj_LED;
		private Graphics graphicsObj_LCD;
		private SolidBrush blackBrush;
		private int charWidth;
		private int barWidth;

		/// <summary>
		/// Set by ProcessRxPacket and cleared by ThreadProc once the matching rectangle has been
		/// invalidated.
		/// </summary>
		private bool NeedLCDUpdate;
		private bool NeedLEDUpdate;
		/// <summary>
		/// Cycles through 0, 1 and 2, which show the arrow, digit or volume button group.
		/// </summary>
		private int ShowDigits;

		/// <summary>
		/// Recolours only top-level controls whose exact type is Button. The progress bar and list
		/// box keep their own colours.
		/// </summary>
		public void SetColors()
		{
			this.BackColor = BackgroundColor;
			foreach (Control control in this.Controls)
			{
				if (control.GetType() == typeof(Button))
				{
					control.ForeColor = ButtonForeColor;
					control.BackColor = ButtonBackColor;
				}
			}
		}

		/// <summary>
		/// OnPaint chooses among these backgrounds from LCDIcons2 bit 0x40 and Status[1].
		/// </summary>
		private Color lcdColor = Color.FromArgb(140, 166, 139);
		private Color lcdLitColor = Color.FromArgb(255, 153, 39);
		private Color lcdLitDimColor = Color.FromArgb(220, 133, 34);

		/// <summary>
		/// The font must be registered before InitializeComponent, because designer buttons create
		/// "LCDp" fonts. UpdateVol must run after it, because it uses the progress bar.
		/// </summary>
		public MainForm()
		{
			fontPath = Path.GetDirectoryName (new Uri (Assembly.GetExecutingAssembly ().GetName ().CodeBase).LocalPath);
			fontPath += "\\LCDp.ttf";
			AddFontResource (fontPath);
			myFont = new Font("LCDp", 15);

			InitializeComponent();

			BackgroundColor = Settings.BackgroundColor;
			ButtonBackColor = Settings.ButtonBackColor;
			ButtonForeColor = Settings.ButtonForeColor;
			exiting = false;
			Volume = Settings.Volume;

			UpdateVol ();
			SetColors ();

			LCDText = new char[64];
			Status = new byte[18];

			ServerAddr = Settings.ServerAddr;
			// int.Parse throws a FormatException if the stored port is not numeric.
			ServerPort = int.Parse(Settings.ServerPort);

			Started = false;
			Connected = false;
			SoundOpen = false;
			ShowDigits = 0;
			HaveLCD = HaveStatus = false;

			bbQueue = new Queue<_sBufferBlock>(10);
			soundQueue = new Queue<byte[]>(5);
			sendQueue = new Queue<byte[]>(5);

			// Sizes follow the screen width. For example, a width of 240 gives a 240x100 LCD
			// bitmap, lineHeight 20 and a 240x10 LED bitmap, matching the designer sizes of the
			// picture boxes.
			int w = Screen.PrimaryScreen.WorkingArea.Width;
			int h = w * 5 / 12;
			lineHeight = h / 5;

			rBmp_LCD = new Rectangle(0, 0, w, h);
			myBitmap_LCD = new Bitmap(rBmp_LCD.Width, rBmp_LCD.Height, PixelFormat.Format32bppRgb);
			rBmp_LED = new Rectangle(0, 0, w, w/24);
			myBitmap_LED = new Bitmap(rBmp_LED.Width, rBmp_LED.Height, PixelFormat.Format32bppRgb);

			graphicsObj_LCD = Graphics.FromImage(myBitmap_LCD);
			graphicsObj_LED = Graphics.FromImage(myBitmap_LED);

			// charWidth is the average width of one digit. barWidth is the width of glyph 3, the
			// first bar glyph that OnPaint steps through.
			SizeF sz = graphicsObj_LCD.MeasureString ("1234567890123456", myFont);
			charWidth = (int)sz.Width / 16;
			SizeF sz2 = graphicsObj_LCD.MeasureString ("\u0003", myFont);
			barWidth = (int)sz2.Width;
			blackBrush = new SolidBrush (Color.Black);

			rScn_LCD = new Rectangle (pictureBox_LCD.Location.X, pictureBox_LCD.Location.Y,
				pictureBox_LCD.Size.Width, pictureBox_LCD.Size.Height);
			rScn_LED = new Rectangle (pictureBox_LED.Location.X, pictureBox_LED.Location.Y,
				pictureBox_LED.Size.Width, pictureBox_LED.Size.Height);
			// Runs from just below the LCD to the bottom of the working area. OnPaint runs base
			// painting only when the clip rectangle touches this area.
			rScnRemaining = new Rectangle (0, rScn_LCD.Bottom+1, Screen.PrimaryScreen.WorkingArea.Width, 
				Screen.PrimaryScreen.WorkingArea.Height-rScn_LCD.Bottom);

			NeedLCDUpdate = NeedLEDUpdate = false;

			this.Invalidate ();
		}

		/// <summary>
		/// Started is cleared and the thread joined before the socket is closed, so ThreadProc
		/// never polls a closed socket. Calling it twice does nothing, because each part is guarded
		/// by its null check.
		/// </summary>
		private void Cleanup()
		{
			if (myThread != null) 
			{
				Started = false;
				myThread.Join ();
				myThread = null;
			}
			if (clientSock != null) 
			{
				Connected = false;
				clientSock.Close ();
				clientSock = null;
			}
		}

		/// <summary>
		/// Settings are saved first. Graphics objects, the font and the bitmaps are disposed before
		/// the font file is unregistered. exiting stops OnPaint from touching the disposed objects.
		/// </summary>
		private void menuItem_Exit_Click(object sender, System.EventArgs e)
		{
			exiting = true;
			Cleanup ();
		
			Settings.ServerAddr = ServerAddr;
			Settings.ServerPort = ServerPort.ToString();
			Settings.BackgroundColor = BackgroundColor;
			Settings.ButtonBackColor = ButtonBackColor;
			Settings.ButtonForeColor = ButtonForeColor;
			Settings.Volume = Volume;

			Settings.Update();
			graphicsObj_LED.Dispose ();
			graphicsObj_LCD.Dispose ();
			myFont.Dispose ();
			myBitmap_LCD.Dispose ();
			myBitmap_LED.Dispose ();
			RemoveFontResource (fontPath);
			Application.Exit();
		}

		/// <summary>
		/// R and G below 40 become 0, and values 40 to 255 map onto 128 to 255; for example R=40
		/// gives 128 and R=255 gives 215*128/216+128 = 255. B is shifted left by four inside a
		/// byte, so only its low four bits count: B=5 becomes 80 and then 16*128/192+128 = 138,
		/// while B=3 becomes 48, which is below 64, so it gives 0.
		/// </summary>
		private Color MakeVisibleColor(byte R, byte G, byte B)
		{
			if (R >= 40)
				R = (byte)(((R-40)*128/216)+128);
			else
				R = 0;
			if (G >= 40)
				G = (byte)(((G-40)*128/216)+128);
			else
				G = 0;
			B <<= 4;
			if (B >= 64)
				B = (byte)(((B-64)*128/192)+128);
			else
				B = 0;

			return Color.FromArgb(R, G, B);
		}

		/// <summary>
		/// ThreadProc calls this. BeginInvoke posts the invalidation to the UI thread without
		/// waiting for it.
		/// </summary>
		delegate void InvalidateMeDelegate (Rectangle r);
		private void InvalidateMe(Rectangle r)
		{
			if (this.InvokeRequired) 
			{
				InvalidateMeDelegate d = new InvalidateMeDelegate(InvalidateMe);
				this.BeginInvoke(d, new object[] { r});
			} 
			else
				this.Invalidate (r);
		}

		/// <summary>
		/// Left empty so the form is not erased before every paint. OnPaint paints the background
		/// itself, and only for rScnRemaining.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			int i;

			if (exiting)
				return;

			if (e.ClipRectangle.IntersectsWith (rScnRemaining)) 
			{
				base.OnPaintBackground (e);
				base.OnPaint (e);
			}
			if (e.ClipRectangle.IntersectsWith (rScn_LED)) 
			{
				// The whole strip takes one colour built from Status[8..10]. It stays black until
				// a status packet has arrived.
				graphicsObj_LED.Clear (HaveStatus ? MakeVisibleColor (Status [8], Status [9], Status [10]) : Color.Black);
				e.Graphics.DrawImage (myBitmap_LED, rScn_LED, rBmp_LED, GraphicsUnit.Pixel);
			}
			if (e.ClipRectangle.IntersectsWith (rScn_LCD)) 
			{
				if (HaveLCD) 
				{
					// Bit 0x40 of LCDIcons2 selects a lit background. The dimmer lit colour is
					// used when Status[1] has both 0x40 and 0x20 set.
					graphicsObj_LCD.Clear((LCDIcons2 & 0x40) != 0 ? ((HaveStatus && ((Status[1] & (0x40|0x20)) == (0x40|0x20)))?lcdLitDimColor:lcdLitColor) : lcdColor);
					// Each icon bit draws one font glyph in the top band. X positions are counted
					// in half-character steps from a 2-pixel margin.
					if ((LCDIcons2 & 0x02) != 0)
						graphicsObj_LCD.DrawString (new string ((char)12, 1), myFont, blackBrush, 2+(charWidth*6/2)-2, 1);
					if ((LCDIcons2 & 0x04) != 0)
						graphicsObj_LCD.DrawString (new string ((char)11, 1), myFont, blackBrush, 2+(charWidth*9/2)-3, 1);
					if ((LCDIcons1 & 0x08) != 0)
						graphicsObj_LCD.DrawString (new string ((char)0x101, 1), myFont, blackBrush, 2+(charWidth*12/2)+2, 1);
					if ((LCDIcons2 & 0x01) != 0)
						graphicsObj_LCD.DrawString (new string ((char)0x100, 1), myFont, blackBrush, 2, 1);
					if ((LCDIcons2 & 0x08) != 0)
						graphicsObj_LCD.DrawString (new string ((char)1, 1), myFont, blackBrush, 2+(charWidth*3/2)-1, 1);
					// The low three bits of LCDIcons1 give a count of 0 to 7 bar glyphs, using
					// characters 3, 4 and so on, barWidth apart. For example, 0x03 draws
					// characters 3 and 4.
					for (i = 0; i < (LCDIcons1 & 0x07); i++)
						graphicsObj_LCD.DrawString (new string ((char)(3 + i), 1), myFont, blackBrush, 2 + (charWidth * 12 / 2) + 2 + charWidth + (barWidth * i), 1);
					if ((LCDIcons1 & 0x30) != 0)
						graphicsObj_LCD.DrawString (new string ((char)2, 1), myFont, blackBrush, 2+(charWidth*21/2)+2, 1);
					if ((LCDIcons2 & 0x10) != 0)
						graphicsObj_LCD.DrawString (new string ((char)9, 1), myFont, blackBrush, 2+(charWidth*27/2)-2, 1);
					if ((LCDIcons2 & 0x20) != 0)
						graphicsObj_LCD.DrawString (new string ((char)8, 1), myFont, blackBrush, 2+(charWidth*30/2)-2, 1);
					// Status is zeroed on connect, so this has no effect until an 'S' packet sets
					// the bit.
					if ((Status[1] & 0x10) != 0)
						LastHD5Time = (uint)Environment.TickCount;
					// Casting the tick difference to uint keeps the 500 ms test right when the
					// tick counter wraps. The substitution is written into LCDText itself, so it
					// stays until a later 'd' or 'L' packet rewrites cell 58.
					if (HaveStatus && ((Status[1] & 2) != 0) && ((Status[1] & 8) == 0) && ((uint)(Environment.TickCount - (int)LastHD5Time) < 500)) 
					{
						string HDX = new string (LCDText, 48, 3);
						if (HDX == "P25" || HDX == "CT:" || HDX == "DC:")
							LCDText[58] = (char)14;
					}
					// Rows 0 to 3 of LCDText go to y = lineHeight*1 to lineHeight*4.
					graphicsObj_LCD.DrawString (new string (LCDText, 0, 16), myFont, blackBrush, 1, lineHeight);
					graphicsObj_LCD.DrawString (new string (LCDText, 16, 16), myFont, blackBrush, 1, lineHeight*2);
					graphicsObj_LCD.DrawString (new string (LCDText, 32, 16), myFont, blackBrush, 1, lineHeight*3);
					graphicsObj_LCD.DrawString (new string (LCDText, 48, 16), myFont, blackBrush, 1, lineHeight*4);
                } 
				else
					graphicsObj_LCD.Clear (lcdColor);
				e.Graphics.DrawImage (myBitmap_LCD, rScn_LCD, rBmp_LCD, GraphicsUnit.Pixel);
			}
		}

		/// <summary>
		/// Refresh repaints at once, so the bitmaps are redrawn when the form comes back into
		/// focus.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			this.Refresh ();
			base.OnGotFocus (e);
		}

		private void menuItem_About_Click(object sender, System.EventArgs e)
		{
			AboutBox dlg = new AboutBox();
			dlg.ShowDialog();
		}

		/// <summary>
		/// Values are copied back only when the dialog reports OK. The new address and port take
		/// effect at the next connect.
		/// </summary>
		private void menuItem_Settings_Click(object sender, System.EventArgs e)
		{
			SettingsDlg dlg = new SettingsDlg();
			dlg.ServerAddr = ServerAddr;
			dlg.ServerPort = ServerPort;
			dlg.BackgroundColor = BackgroundColor;
			dlg.ButtonBackColor = ButtonBackColor;
			dlg.ButtonForeColor = ButtonForeColor;
			dlg.ShowDialog();

			if (dlg.OKHit) 
			{
				ServerAddr = dlg.ServerAddr;
				ServerPort = dlg.ServerPort;
				BackgroundColor = dlg.BackgroundColor;
				ButtonForeColor = dlg.ButtonForeColor;
				ButtonBackColor = dlg.ButtonBackColor;
				SetColors();
			}
		}
			
		/// <summary>
		/// Only Exit is switched; it is disabled while a session is running.
		/// </summary>
		private void EnableControls(bool enable)
		{
			menuItem_Exit.Enabled = enable;
		}

		/// <summary>
		/// Tries each resolved address in order until one connects. A failed socket is closed, and
		/// then the next address is tried. If none works it throws, and menuItem_Connect_Click
		/// catches that. It never returns false.
		/// </summary>
		private bool Connect()
		{
			IPHostEntry ipHost = Dns.GetHostEntry(ServerAddr);
			Connected = false;
			for (int i = 0; i < ipHost.AddressList.Length && !Connected; i++) 
			{
				try 
				{
					IPEndPoint ipEndPoint = new IPEndPoint (ipHost.AddressList [i], ServerPort);
					clientSock = new Socket (
						AddressFamily.InterNetwork,
						SocketType.Stream,
						ProtocolType.IP);
					clientSock.Connect (ipEndPoint);
					Connected = true;
				}
				catch (Exception) 
				{
					if (clientSock != null)
						clientSock.Close ();
				}
			}
			if (!Connected)
				throw new Exception("Connect");
			return true;
		}

		/// <summary>
		/// Guarded by SoundOpen, so repeated calls are harmless.
		/// </summary>
		private void CloseSound ()
		{
			if (SoundOpen) 
			{
				waveInterface.Close ();
				SoundOpen = false;
			}
		}

		/// <summary>
		/// The first argument depends on the mode. Any nonzero result is thrown as a failure.
		/// </summary>
		private bool OpenSound(bool Compress)
		{
			if (waveInterface.Open (Compress ? 195 : 4000, Volume, Compress) != 0)
				throw new Exception ("waveInterface.Open");
			SoundOpen = true;
			return SoundOpen;
		}

		delegate void menuItem_Connect_Click_delegate (object sender, System.EventArgs e);
		/// <summary>
		/// ThreadProc also calls this, with null arguments, when the socket fails. The call is
		/// re-posted to the UI thread. Started is still true at that point, so it takes the
		/// disconnect branch.
		/// </summary>
		private void menuItem_Connect_Click(object sender, System.EventArgs e)
		{
			if (this.InvokeRequired) 
			{
				menuItem_Connect_Click_delegate d = new menuItem_Connect_Click_delegate(menuItem_Connect_Click);
				this.BeginInvoke(d, new object[] { sender, e});
				return;
			}

			// Order matters here: sound is opened and the socket connected before the display
			// state is reset. Started is set before the thread starts, so its loop condition holds
			// on the first check.
			if (!Started) 
			{
				try 
				{
					Cursor.Current = Cursors.WaitCursor;
					OpenSound (true);
					SoundIsCompressed = true;
					GPRSConnection.Setup ("http://" + ServerAddr + "/");
					Connect ();

					EnableControls (false);
					menuItem_Connect.Text = "Disconnect";

					int i;

					for (i = 0; i < LCDText.Length; i++)
						LCDText [i] = ' ';
					LCDIcons1 = 0;
					LCDIcons2 = 0;
					for (i = 0; i < Status.Length; i++)
						Status [i] = 0;
					HaveLCD = false;
					HaveStatus = false;

					Buffering = true;
					Playing = false;

					myThread = new System.Threading.Thread (new System.Threading.ThreadStart (ThreadProc));
					Started = true;
					myThread.Start ();
				}
				catch 
				{
					// Any failure in the steps above ends up here. The socket and thread are
					// released, and then the sound output is closed.
					Cleanup ();
					CloseSound ();
					string msg = String.Format("Unable to connect to server {0}:{1}", ServerAddr, ServerPort);
					MessageBox.Show(msg, "Connect", MessageBoxButtons.OK, MessageBoxIcon.Error, 
						MessageBoxDefaultButton.Button1);
				}
				finally
				{
					Cursor.Current = Cursors.Default;
				}
			} 
			else 
			{
				// Cleanup joins the worker before the queues are cleared, so the worker is no
				// longer using them.
				waveInterface.Close ();
				Cleanup ();
				bbQueue.Clear ();
				soundQueue.Clear ();
				lock (sendQueue) sendQueue.Clear ();
				GPRSConnection.ReleaseAll ();
				HaveLCD = HaveStatus = false;
				EnableControls (true);
				menuItem_Connect.Text = "Connect";
				this.Refresh ();
			}
		}

		/// <summary>
		/// Returns -1 when more bytes are needed, 0 when the first byte cannot start a valid packet
		/// (the caller then drops it and rescans), or otherwise the packet's total length. The
		/// checksum is the 16-bit sum of every byte before it. For example, a 'k' packet is 7
		/// header bytes, 1 key byte and 2 checksum bytes, 10 in all.
		/// </summary>
		private int ValidatePacket (byte[] data, int size)
		{
			if (size < 7)
				return -1;
			byte cmd = data [0];
			int length = data [1] | data [2] << 8;
			if (length < 2 || length > 9000)
				return 0;
			// 'd' and sound packets read fields at bytes 7 to 14 below, so at least 15 bytes must
			// have arrived.
			if (size < 15 && (cmd == (byte)'d' || cmd == (byte)'A' || cmd == (byte)'a'))
				return -1;
			ushort expectedLength = 0;
			switch (cmd) 
			{
			case (byte)'A':
			case (byte)'a':
				expectedLength = 0;
				break;
			case (byte)'c':
				expectedLength = 9;
				break;
			case (byte)'C':
				expectedLength = 14;
				break;
			case (byte)'k':
				expectedLength = 10;
				break;
			case (byte)'S':
				expectedLength = 25;
				break;
			case (byte)'L':
				expectedLength = 75;
				break;
            // 19 fixed bytes (7 header, 8 mask, 2 icon, 2 checksum) plus one character byte for
            // each set bit in the 64-bit mask at bytes 7 to 14. For example, 3 set bits give 22.
            case (byte)'d':
				expectedLength = 19;
				int i;
				for (i = 0; i < 64; i++)
					if ((data [(i / 8) + 7] & (1 << (i % 8))) != 0)
						expectedLength++;
				break;
			// Accepted at any length from 2 to 9000. They are queued, but ProcessRxPacket has no
			// branch for them.
			case (byte)'l':
			case (byte)'t':
				break;
			default:
				return 0;
			}
			if (expectedLength != 0 && length != expectedLength)
				return  0;
			if (cmd == (byte)'A' || cmd == (byte)'a') //Sound - make sure size is correct
			{
				// BlockSize is the 32-bit value at bytes 11 to 14, four bytes into the wave
				// header. The full packet must be the header, the wave header, BlockSize sample
				// bytes and the checksum.
				int BlockSize = data [11] + (data [12] << 8) + (data [13] << 16) + (data [14] << 24);
				int PacketSize = sizeof (byte) + sizeof (ushort) + sizeof (uint) + Marshal.SizeOf (typeof(waveInterface.WAVEHDR)) + BlockSize + sizeof (ushort);
				if (length != PacketSize)
					return  0;
			}
			// Reached only after the length has passed the range and type checks, so an invalid
			// length is rejected rather than waited on.
			if (size < length) // Not all here yet
				return -1;
			// The sum wraps at 16 bits, the same way SendKey computes it.
			ushort ourSum = 0;
			for (int i = 0; i < length - 2; i++)
				ourSum += data [i];
			ushort theirSum = (ushort)(data [length - 2] | data [length - 1] << 8);
			if (theirSum == ourSum)
				return length;
			else 
			{
				return 0;
			}
		}

		/// <summary>
		/// data points to the payload just after the 7-byte header, and length is the payload
		/// length. Returns true only for packets that change the display; sound packets return
		/// false because they need no repaint.
		/// </summary>
		unsafe private bool ProcessRxPacket (byte cmd, int length, byte* data)
		{
			bool Processed = false;
			int i;

			if (cmd == (byte)'S') 
			{
				// The 'S' payload is 25 - 9 = 16 bytes.
				for (i = 0; i < 16; i++)
					Status [i] = data [i];
				NeedLCDUpdate = NeedLEDUpdate = true;
				HaveStatus = true;
				Processed = true;
			}
			else if (cmd == (byte)'d') 
			{
				LCDIcons1 = data [8];
				LCDIcons2 = data [9];
				int j = 10;
				// Bit i of the mask marks that LCDText[i] changes, and cells with a clear bit keep
				// their old text. For example, a first mask byte of 0x05 updates cells 0 and 2
				// from data[10] and data[11].
				for (i = 0; i < 64; i++) 
				{
					if ((data [i / 8] & (1 << (i % 8))) != 0) 
					{
						LCDText [i] = (char)data [j];
						j++;
					}
				}
				NeedLCDUpdate = true;
				HaveLCD = true;
				Processed = true;
			}
			else if (cmd == (byte)'L')
			{
				// The 'L' payload is 75 - 9 = 66 bytes: all 64 characters followed by the two icon
				// bytes.
				for (i = 0; i < 64; i++)
					LCDText [i] = (char)data [i];
				LCDIcons1 = data [64];
				LCDIcons2 = data [65];
				HaveLCD = true;
				NeedLCDUpdate = true;
				Processed = true;
			}
			else if (cmd == (byte)'A' || cmd == (byte)'a') 
			{
				// The output is reopened when the packet's mode differs from the mode it was
				// opened in.
				if ((cmd == (byte)'A') != SoundIsCompressed) 
				{
					CloseSound ();
					SoundIsCompressed = (cmd == (byte)'A');
					OpenSound (SoundIsCompressed);
				}
				// The payload holds a wave header and then BlockSize samples. Only the samples are
				// queued, since length excludes the checksum.
				int wavhdrsize = Marshal.SizeOf (typeof(waveInterface.WAVEHDR));
				int soundLength = length - wavhdrsize;
				byte[] SoundData = new byte[soundLength];
				Marshal.Copy ((IntPtr)(data + wavhdrsize), SoundData, 0, soundLength);
				soundQueue.Enqueue (SoundData);
			}
			return Processed;
		}

		/// <summary>
		/// Each pass runs in order: periodic reset, audio feed, buffering decision, paced replay,
		/// parsing of received bytes, repaint requests, at most one send, and one receive. It
		/// sleeps 5 ms when nothing was done.
		/// </summary>
		unsafe public void ThreadProc()
		{
			Byte[] InBuffer = new Byte[10000];
			int inbuffercount = 0;
			bool UpdateScreen = false;
			bool didSomething;
			bool stop;
			uint keepAliveTimer, t;

			t = (uint)Environment.TickCount;
			keepAliveTimer = t;

			while (Started && Connected) 
			{
				didSomething = false;
				// waveInterface.Reset runs once more than 15000 ms separate t from the last reset.
				if (t - keepAliveTimer > 15000)
				{
					waveInterface.Reset ();
					keepAliveTimer = t;
				}
				// Before playback starts, two blocks must be queued and one is kept back. Once
				// playing, every block is offered. A positive AddSoundData result leaves the block
				// queued for the next pass.
				while ((Playing && soundQueue.Count > 0) || (!Playing && soundQueue.Count > 1)) 
				{
					byte[] qd = soundQueue.Peek ();
					fixed(byte* sd = qd)
						{
							if (waveInterface.AddSoundData (sd) <= 0)
							{
								soundQueue.Dequeue ();
								Playing = true;
								didSomething = true;
							}
							else
								break;
						}
				}
				// Replay starts once the newest queued timestamp is at least 500 ms past the
				// oldest. For example, with the oldest at 10000 and the newest at 10520, replay
				// starts with the anchor at 10000.
				if (Buffering && bbQueue.Count != 0 && (LastQueuePacketTime - bbQueue.Peek().dwTimeStamp >= 500)) 
				{
					Buffering = false;
					LastProcessTime = (uint)System.Environment.TickCount;
					LastProcessTimeStamp = bbQueue.Peek().dwTimeStamp;
				}
				if (!Buffering) 
				{
					if (bbQueue.Count == 0) 
					{
						// When the queue runs dry, buffering starts again, so replay waits for a
						// new 500 ms backlog.
						Buffering = true;
					}
					else
					{
						t = (uint)System.Environment.TickCount;
						while (bbQueue.Count != 0) 
						{
							uint TimeStamp = bbQueue.Peek().dwTimeStamp;
							if (TimeStamp < LastProcessTimeStamp) 
							{
								// Discard remaining repeat packets
								LastProcessTimeStamp = TimeStamp;
								bbQueue.Dequeue();
								continue;
							}
							// A packet more than 1000 ms behind the newest is dropped, and the
							// anchor moves to the current tick and the next packet's timestamp.
							if (LastQueuePacketTime - TimeStamp > 1000) 
							{
								bbQueue.Dequeue();
								LastProcessTime = (uint)System.Environment.TickCount;
								LastProcessTimeStamp = bbQueue.Peek().dwTimeStamp;
								continue;
							}
							// A packet is held until local elapsed time reaches its timestamp
							// distance from the anchor. For example, with the anchor at timestamp
							// 10000 and tick 50000, timestamp 10200 waits until tick 50200.
							if (t - LastProcessTime < (TimeStamp - LastProcessTimeStamp))
								break;

							_sBufferBlock bb = bbQueue.Dequeue ();
							// The anchor advances by the timestamp gap rather than to the current
							// tick, so processing delays do not build up as drift.
							LastProcessTime += bb.dwTimeStamp - LastProcessTimeStamp;
							LastProcessTimeStamp = bb.dwTimeStamp;

							fixed(byte* datap = bb.pData)
								{
									if (ProcessRxPacket (bb.cCmd, (int)bb.lLength, datap))
										UpdateScreen = true;
								}

						}
					}
				}
				stop = false;
				// -1 stops until more data arrives. 0 drops one byte and rescans to find the next
				// packet start. A length queues the packet and shifts the remaining bytes down.
				while (inbuffercount != 0 && !stop) 
				{
					int ps = ValidatePacket (InBuffer, inbuffercount);
					if (ps < 0)
						stop = true;
					else if (ps == 0 || ps > inbuffercount) 
					{
						Buffer.BlockCopy(InBuffer, 1, InBuffer, 0, inbuffercount-1);
						inbuffercount--;
					}
					else
					{
						QueueRxPacket (InBuffer, ps);
						if (inbuffercount > ps) 
						{
							Buffer.BlockCopy(InBuffer, ps, InBuffer, 0, inbuffercount-ps);
							inbuffercount -= ps;
						}
						else
							inbuffercount = 0;
					}
				}
				if (UpdateScreen) 
				{
					if (NeedLCDUpdate) 
					{
						this.InvalidateMe(rScn_LCD);
						NeedLCDUpdate = false;
					}
					if (NeedLEDUpdate) 
					{
						this.InvalidateMe(rScn_LED);
						NeedLEDUpdate = false;
					}
					UpdateScreen = false;
					didSomething = true;
				}
				// Poll timeouts are in microseconds. At most one packet is sent per pass, and only
				// when the socket is writable.
				if (sendQueue.Count > 0) 
				{
					try 
					{
						if (clientSock.Poll(10, SelectMode.SelectWrite)) 
						{
							byte[] b;
							lock (sendQueue) b = sendQueue.Dequeue();
							clientSock.Send(b);
							didSomething = true;
						}
					}
					catch (Exception) 
					{
						// Clearing Connected ends the loop after this pass, and the posted call
						// then disconnects on the UI thread.
						Connected = false;
						menuItem_Connect_Click (null, null);
					}
				}
				try 
				{
					if (clientSock.Poll (10, SelectMode.SelectError)) 
						throw new Exception ("SelectError");
					if (clientSock.Poll (10, SelectMode.SelectRead)) 
					{
						// The read is capped at the free space left in InBuffer.
						int n = clientSock.Available;
						if (inbuffercount + n > InBuffer.Length)
							n = InBuffer.Length - inbuffercount;
						didSomething = true;
						int r = clientSock.Receive(InBuffer, inbuffercount, n, SocketFlags.None);
						// A readable socket that returns 0 bytes means the peer closed the
						// connection.
						if (r == 0)
							throw new Exception ("Closed");
						inbuffercount += r;
					}
				} 
				catch (Exception) 
				{
					Connected = false;
					menuItem_Connect_Click (null, null);
				}

				if (!didSomething)
					Thread.Sleep (5);
			}
		}

		/// <summary>
		/// Removes the 7-byte header and the 2-byte checksum, so lLength is the total minus 9. For
		/// example, a 25-byte 'S' packet leaves 16. It also records this packet's timestamp as the
		/// newest queued.
		/// </summary>
		public void QueueRxPacket (byte[] data, int count)
		{
			_sBufferBlock bb = new _sBufferBlock ();
			bb.cCmd = data [0];
			bb.lLength = (uint)data [1] | ((uint)data [2]) << 8;
			bb.dwTimeStamp = (uint)data [3] | ((uint)data [4]) << 8 | ((uint)data [5]) << 16 | ((uint)data [6]) << 24;
			bb.lLength -=9;
			if (bb.lLength != 0) 
			{
				bb.pData = new byte[bb.lLength];
				Buffer.BlockCopy (data, 7, bb.pData, 0, (int)bb.lLength);
			}
			bbQueue.Enqueue (bb);
			LastQueuePacketTime = bb.dwTimeStamp;
		}
		/// <summary>
		/// The menu text names the group that the next click will show. For example, going from 0
		/// to 1 shows the digits and sets the text to "Volume".
		/// </summary>
		private void menuItem_Keys_Click(object sender, System.EventArgs e)
		{
			ShowDigits++;
			if (ShowDigits > 2)
				ShowDigits = 0;
			bool arrows = ShowDigits == 0;
			bool digits = ShowDigits == 1;
			bool volume = ShowDigits == 2;

			button_LT.Visible = arrows;
			button_RT.Visible = arrows;
			button_UP.Visible = arrows;
			button_DN.Visible = arrows;
			button_SEL.Visible = arrows;

			button_0.Visible = digits;
			button_1.Visible = digits;
			button_2.Visible = digits;
			button_3.Visible = digits;
			button_4.Visible = digits;
			button_5.Visible = digits;
			button_6.Visible = digits;
			button_7.Visible = digits;
			button_8.Visible = digits;
			button_9.Visible = digits;
			button_CL.Visible = digits;
			button_PERIOD.Visible = digits;
			button_ENT.Visible = digits;

			button_VolDn.Visible = volume;
			button_VolUp.Visible = volume;
			progressBar_VolVal.Visible = volume;
			button_MUTE.Visible = volume;

			menuItem_Keys.Text = arrows ? "Digits" : digits ? "Volume" : "Arrows";
		}

		/// <summary>
		/// Builds a 10-byte 'k' packet in the same framing that ValidatePacket checks: length 10,
		/// the local tick as timestamp, the key byte, and the little-endian 16-bit sum of bytes 0
		/// to 7. The worker thread sends it later. It is dropped when not connected.
		/// </summary>
		private void SendKey(byte keyval)
		{
			if (!Connected)
				return;
			uint timestamp = (uint)System.Environment.TickCount;
			byte[] b = new byte[10];
			b [0] = (byte)'k';
			b [1] = (byte)(10 & 0xff);
			b [2] = (byte)((10 >> 8) & 0xff);
			b [3] = (byte)(timestamp & 0xff);
			b [4] = (byte)((timestamp >> 8) & 0xff);
			b [5] = (byte)((timestamp >> 16) & 0xff);
			b [6] = (byte)((timestamp >> 24) & 0xff);
			b [7] = keyval;
			ushort sum = 0;
			for (int i = 0; i < 8; i++)
				sum += b [i];
			b [8] = (byte)(sum & 0xff);
			b [9] = (byte)((sum >> 8) & 0xff);
			lock (sendQueue) sendQueue.Enqueue(b);
		}

		/// <summary>
		/// Each key handler sends one fixed code through SendKey. The codes do not follow the order
		/// of the buttons.
		/// </summary>
		private void button_F1_Click(object sender, System.EventArgs e)
		{
			SendKey(31);
		}

		private void button_F2_Click(object sender, System.EventArgs e)
		{
			SendKey(25);
		}

		private void button_F3_Click(object sender, System.EventArgs e)
		{
			SendKey(19);
		}

		private void button_0_Click(object sender, System.EventArgs e)
		{
			SendKey(30);
		}

		private void button_1_Click(object sender, System.EventArgs e)
		{
			SendKey(33);
		}

		private void button_2_Click(object sender, System.EventArgs e)
		{
			SendKey(27);
		}

		private void button_3_Click(object sender, System.EventArgs e)
		{
			SendKey(21);
		}

		private void button_4_Click(object sender, System.EventArgs e)
		{
			SendKey(34);
		}

		private void button_5_Click(object sender, System.EventArgs e)
		{
			SendKey(28);
		}

		private void button_6_Click(object sender, System.EventArgs e)
		{
			SendKey(22);
		}

		private void button_7_Click(object sender, System.EventArgs e)
		{
			SendKey(35);
		}

		private void button_8_Click(object sender, System.EventArgs e)
		{
			SendKey(29);
		}

		private void button_9_Click(object sender, System.EventArgs e)
		{
			SendKey(23);
		}

		private void button_CL_Click(object sender, System.EventArgs e)
		{
			SendKey(36);
		}

		private void button_PERIOD_Click(object sender, System.EventArgs e)
		{
			SendKey(24);
		}

		private void button_MAN_Click(object sender, System.EventArgs e)
		{
			SendKey(3);
		}

		private void button_SCN_Click(object sender, System.EventArgs e)
		{
			SendKey(15);
		}

		private void button_PSE_Click(object sender, System.EventArgs e)
		{
			SendKey(6);
		}

		private void button_LOUT_Click(object sender, System.EventArgs e)
		{
			SendKey(5);
		}

		private void button_FNC_Click(object sender, System.EventArgs e)
		{
			SendKey(1);
		}

		private void button_LIT_Click(object sender, System.EventArgs e)
		{
			SendKey(32);
		}

		private void button_ATT_Click(object sender, System.EventArgs e)
		{
			SendKey(26);
		}

		private void button_PRI_Click(object sender, System.EventArgs e)
		{
			SendKey(11);
		}

		private void button_UP_Click(object sender, System.EventArgs e)
		{
			SendKey(7);
		}

		private void button_DN_Click(object sender, System.EventArgs e)
		{
			SendKey(9);
		}

		private void button_LT_Click(object sender, System.EventArgs e)
		{
			SendKey(14);
		}

		private void button_RT_Click(object sender, System.EventArgs e)
		{
			SendKey(2);
		}

		private void button_SEL_Click(object sender, System.EventArgs e)
		{
			SendKey(8);
		}

		private void button_WX_Click(object sender, System.EventArgs e)
		{
			SendKey(17);
		}

		private void button_FAV_Click(object sender, System.EventArgs e)
		{
			SendKey(4);
		}

		private void button_SRCH_Click(object sender, System.EventArgs e)
		{
			SendKey(10);
		}

		private void button_TUNE_Click(object sender, System.EventArgs e)
		{
			SendKey(16);
		}

		private void button_PGM_Click(object sender, System.EventArgs e)
		{
			SendKey(12);
		}

		private void button_ENT_Click(object sender, System.EventArgs e)
		{
			SendKey(18);
		}

		/// <summary>
		/// Volume stays between 0 and 31, matching the progress bar's Maximum. While stopped, the
		/// value reaches waveInterface only at the next OpenSound.
		/// </summary>
		private void button_VolUp_Click(object sender, System.EventArgs e)
		{
			if (Volume < 31)
				Volume++;
			if (Started)
				waveInterface.SetVolume (Volume);
			UpdateVol ();
		}

		private void button_VolDn_Click(object sender, System.EventArgs e)
		{
			if (Volume > 0)
				Volume--;
			if (Started)
				waveInterface.SetVolume (Volume);
			UpdateVol ();
		}

		private void button_MUTE_Click (object sender, EventArgs e)
		{
			// Only waveInterface's mute flag changes; Volume stays the same.
			waveInterface.Muted = !waveInterface.Muted;
			UpdateVol ();
		}

		/// <summary>
		/// Shows the level, and turns MUTE white on red while muted.
		/// </summary>
		private void UpdateVol()
		{
			progressBar_VolVal.Value = Volume;
			button_MUTE.ForeColor = waveInterface.Muted ? Color.White : ButtonForeColor;
			button_MUTE.BackColor = waveInterface.Muted ? Color.Red : ButtonBackColor;
		}

		private void menuItem_ShowLogs_Click(object sender, EventArgs e)
		{
			if (Connected) 
			{
				return;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Lays out a 240x268 client area. The LED and LCD picture boxes are hidden and serve only
		/// as bounds. The digit and volume groups start hidden, matching ShowDigits = 0 and the
		/// menu text "Digits".
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem_Keys = new System.Windows.Forms.MenuItem();
			this.menuItem_Menu = new System.Windows.Forms.MenuItem();
			this.menuItem_Settings = new System.Windows.Forms.MenuItem();
			this.menuItem_Connect = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem_About = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem_Exit = new System.Windows.Forms.MenuItem();
			this.pictureBox_LCD = new System.Windows.Forms.PictureBox();
			this.button_F1 = new System.Windows.Forms.Button();
			this.button_F2 = new System.Windows.Forms.Button();
			this.button_F3 = new System.Windows.Forms.Button();
			this.pictureBox_LED = new System.Windows.Forms.PictureBox();
			this.button_MAN = new System.Windows.Forms.Button();
			this.button_SCN = new System.Windows.Forms.Button();
			this.button_PSE = new System.Windows.Forms.Button();
			this.button_LOUT = new System.Windows.Forms.Button();
			this.button_FNC = new System.Windows.Forms.Button();
			this.button_LIT = new System.Windows.Forms.Button();
			this.button_ATT = new System.Windows.Forms.Button();
			this.button_PRI = new System.Windows.Forms.Button();
			this.button_UP = new System.Windows.Forms.Button();
			this.button_DN = new System.Windows.Forms.Button();
			this.button_LT = new System.Windows.Forms.Button();
			this.button_RT = new System.Windows.Forms.Button();
			this.button_SEL = new System.Windows.Forms.Button();
			this.button_WX = new System.Windows.Forms.Button();
			this.button_FAV = new System.Windows.Forms.Button();
			this.button_SRCH = new System.Windows.Forms.Button();
			this.button_TUNE = new System.Windows.Forms.Button();
			this.button_PGM = new System.Windows.Forms.Button();
			this.button_1 = new System.Windows.Forms.Button();
			this.button_2 = new System.Windows.Forms.Button();
			this.button_3 = new System.Windows.Forms.Button();
			this.button_4 = new System.Windows.Forms.Button();
			this.button_5 = new System.Windows.Forms.Button();
			this.button_6 = new System.Windows.Forms.Button();
			this.button_7 = new System.Windows.Forms.Button();
			this.button_CL = new System.Windows.Forms.Button();
			this.button_8 = new System.Windows.Forms.Button();
			this.button_0 = new System.Windows.Forms.Button();
			this.button_9 = new System.Windows.Forms.Button();
			this.button_PERIOD = new System.Windows.Forms.Button();
			this.button_ENT = new System.Windows.Forms.Button();
			this.button_VolUp = new System.Windows.Forms.Button();
			this.button_VolDn = new System.Windows.Forms.Button();
			this.button_MUTE = new System.Windows.Forms.Button();
			this.progressBar_VolVal = new System.Windows.Forms.ProgressBar();
			this.listBox_Logs = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem_Keys);
			this.mainMenu1.MenuItems.Add(this.menuItem_Menu);
			// 
			// menuItem_Keys
			// 
			this.menuItem_Keys.Text = "Digits";
			this.menuItem_Keys.Click += new System.EventHandler(this.menuItem_Keys_Click);
			// 
			// menuItem_Menu
			// 
			this.menuItem_Menu.MenuItems.Add(this.menuItem_Settings);
			this.menuItem_Menu.MenuItems.Add(this.menuItem_Connect);
			this.menuItem_Menu.MenuItems.Add(this.menuItem7);
			this.menuItem_Menu.MenuItems.Add(this.menuItem_About);
			this.menuItem_Menu.MenuItems.Add(this.menuItem6);
			this.menuItem_Menu.MenuItems.Add(this.menuItem_Exit);
			this.menuItem_Menu.Text = "Menu";
			// 
			// menuItem_Settings
			// 
			this.menuItem_Settings.Text = "Settings...";
			this.menuItem_Settings.Click += new System.EventHandler(this.menuItem_Settings_Click);
			// 
			// menuItem_Connect
			// 
			this.menuItem_Connect.Text = "Connect";
			this.menuItem_Connect.Click += new System.EventHandler(this.menuItem_Connect_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Text = "-";
			// 
			// menuItem_About
			// 
			this.menuItem_About.Text = "About...";
			this.menuItem_About.Click += new System.EventHandler(this.menuItem_About_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Text = "-";
			// 
			// menuItem_Exit
			// 
			this.menuItem_Exit.Text = "Exit";
			this.menuItem_Exit.Click += new System.EventHandler(this.menuItem_Exit_Click);
			// 
			// pictureBox_LCD
			// 
			this.pictureBox_LCD.Location = new System.Drawing.Point(0, 10);
			this.pictureBox_LCD.Name = "pictureBox_LCD";
			this.pictureBox_LCD.Size = new System.Drawing.Size(240, 100);
			this.pictureBox_LCD.Visible = false;
			// 
			// button_F1
			// 
			this.button_F1.Location = new System.Drawing.Point(3, 113);
			this.button_F1.Name = "button_F1";
			this.button_F1.Size = new System.Drawing.Size(40, 22);
			this.button_F1.TabIndex = 0;
			this.button_F1.TabStop = false;
			this.button_F1.Text = "F1";
			this.button_F1.Click += new System.EventHandler(this.button_F1_Click);
			// 
			// button_F2
			// 
			this.button_F2.Location = new System.Drawing.Point(100, 113);
			this.button_F2.Name = "button_F2";
			this.button_F2.Size = new System.Drawing.Size(40, 22);
			this.button_F2.TabIndex = 1;
			this.button_F2.TabStop = false;
			this.button_F2.Text = "F2";
			this.button_F2.Click += new System.EventHandler(this.button_F2_Click);
			// 
			// button_F3
			// 
			this.button_F3.Location = new System.Drawing.Point(197, 113);
			this.button_F3.Name = "button_F3";
			this.button_F3.Size = new System.Drawing.Size(40, 22);
			this.button_F3.TabIndex = 2;
			this.button_F3.TabStop = false;
			this.button_F3.Text = "F3";
			this.button_F3.Click += new System.EventHandler(this.button_F3_Click);
			// 
			// pictureBox_LED
			// 
			this.pictureBox_LED.Location = new System.Drawing.Point(0, 0);
			this.pictureBox_LED.Name = "pictureBox_LED";
			this.pictureBox_LED.Size = new System.Drawing.Size(240, 10);
			this.pictureBox_LED.Visible = false;
			// 
			// button_MAN
			// 
			this.button_MAN.Location = new System.Drawing.Point(51, 139);
			this.button_MAN.Name = "button_MAN";
			this.button_MAN.Size = new System.Drawing.Size(40, 22);
			this.button_MAN.TabIndex = 2;
			this.button_MAN.TabStop = false;
			this.button_MAN.Text = "MAN";
			this.button_MAN.Click += new System.EventHandler(this.button_MAN_Click);
			// 
			// button_SCN
			// 
			this.button_SCN.Location = new System.Drawing.Point(3, 139);
			this.button_SCN.Name = "button_SCN";
			this.button_SCN.Size = new System.Drawing.Size(40, 22);
			this.button_SCN.TabIndex = 2;
			this.button_SCN.TabStop = false;
			this.button_SCN.Text = "SCAN";
			this.button_SCN.Click += new System.EventHandler(this.button_SCN_Click);
			// 
			// button_PSE
			// 
			this.button_PSE.Location = new System.Drawing.Point(100, 139);
			this.button_PSE.Name = "button_PSE";
			this.button_PSE.Size = new System.Drawing.Size(40, 22);
			this.button_PSE.TabIndex = 2;
			this.button_PSE.TabStop = false;
			this.button_PSE.Text = "PSE";
			this.button_PSE.Click += new System.EventHandler(this.button_PSE_Click);
			// 
			// button_LOUT
			// 
			this.button_LOUT.Location = new System.Drawing.Point(197, 139);
			this.button_LOUT.Name = "button_LOUT";
			this.button_LOUT.Size = new System.Drawing.Size(40, 22);
			this.button_LOUT.TabIndex = 2;
			this.button_LOUT.TabStop = false;
			this.button_LOUT.Text = "L/O";
			this.button_LOUT.Click += new System.EventHandler(this.button_LOUT_Click);
			// 
			// button_FNC
			// 
			this.button_FNC.Location = new System.Drawing.Point(197, 243);
			this.button_FNC.Name = "button_FNC";
			this.button_FNC.Size = new System.Drawing.Size(40, 22);
			this.button_FNC.TabIndex = 2;
			this.button_FNC.TabStop = false;
			this.button_FNC.Text = "FUNC";
			this.button_FNC.Click += new System.EventHandler(this.button_FNC_Click);
			// 
			// button_LIT
			// 
			this.button_LIT.Font = new System.Drawing.Font("LCDp", 14F, System.Drawing.FontStyle.Regular);
			this.button_LIT.Location = new System.Drawing.Point(197, 191);
			this.button_LIT.Name = "button_LIT";
			this.button_LIT.Size = new System.Drawing.Size(40, 22);
			this.button_LIT.TabIndex = 2;
			this.button_LIT.TabStop = false;
			this.button_LIT.Text = "\u0106";
			this.button_LIT.Click += new System.EventHandler(this.button_LIT_Click);
			// 
			// button_ATT
			// 
			this.button_ATT.Location = new System.Drawing.Point(149, 139);
			this.button_ATT.Name = "button_ATT";
			this.button_ATT.Size = new System.Drawing.Size(40, 22);
			this.button_ATT.TabIndex = 2;
			this.button_ATT.TabStop = false;
			this.button_ATT.Text = "ATT";
			this.button_ATT.Click += new System.EventHandler(this.button_ATT_Click);
			// 
			// button_PRI
			// 
			this.button_PRI.Location = new System.Drawing.Point(197, 217);
			this.button_PRI.Name = "button_PRI";
			this.button_PRI.Size = new System.Drawing.Size(40, 22);
			this.button_PRI.TabIndex = 2;
			this.button_PRI.TabStop = false;
			this.button_PRI.Text = "PRI";
			this.button_PRI.Click += new System.EventHandler(this.button_PRI_Click);
			// 
			// button_UP
			// 
			this.button_UP.Font = new System.Drawing.Font("LCDp", 18F, System.Drawing.FontStyle.Regular);
			this.button_UP.Location = new System.Drawing.Point(56, 164);
			this.button_UP.Name = "button_UP";
			this.button_UP.Size = new System.Drawing.Size(30, 30);
			this.button_UP.TabIndex = 0;
			this.button_UP.TabStop = false;
			this.button_UP.Text = "\u0104";
			this.button_UP.Click += new System.EventHandler(this.button_UP_Click);
			// 
			// button_DN
			// 
			this.button_DN.Font = new System.Drawing.Font("LCDp", 18F, System.Drawing.FontStyle.Regular);
			this.button_DN.Location = new System.Drawing.Point(56, 234);
			this.button_DN.Name = "button_DN";
			this.button_DN.Size = new System.Drawing.Size(30, 30);
			this.button_DN.TabIndex = 0;
			this.button_DN.TabStop = false;
			this.button_DN.Text = "\u0105";
			this.button_DN.Click += new System.EventHandler(this.button_DN_Click);
			// 
			// button_LT
			// 
			this.button_LT.Font = new System.Drawing.Font("LCDp", 18F, System.Drawing.FontStyle.Regular);
			this.button_LT.Location = new System.Drawing.Point(16, 199);
			this.button_LT.Name = "button_LT";
			this.button_LT.Size = new System.Drawing.Size(30, 30);
			this.button_LT.TabIndex = 0;
			this.button_LT.TabStop = false;
			this.button_LT.Text = "\u0103";
			this.button_LT.Click += new System.EventHandler(this.button_LT_Click);
			// 
			// button_RT
			// 
			this.button_RT.Font = new System.Drawing.Font("LCDp", 18F, System.Drawing.FontStyle.Regular);
			this.button_RT.Location = new System.Drawing.Point(96, 199);
			this.button_RT.Name = "button_RT";
			this.button_RT.Size = new System.Drawing.Size(30, 30);
			this.button_RT.TabIndex = 0;
			this.button_RT.TabStop = false;
			this.button_RT.Text = "\u0102";
			this.button_RT.Click += new System.EventHandler(this.button_RT_Click);
			// 
			// button_SEL
			// 
			this.button_SEL.Location = new System.Drawing.Point(51, 199);
			this.button_SEL.Name = "button_SEL";
			this.button_SEL.Size = new System.Drawing.Size(40, 30);
			this.button_SEL.TabIndex = 0;
			this.button_SEL.TabStop = false;
			this.button_SEL.Text = "SEL";
			this.button_SEL.Click += new System.EventHandler(this.button_SEL_Click);
			// 
			// button_WX
			// 
			this.button_WX.Location = new System.Drawing.Point(149, 191);
			this.button_WX.Name = "button_WX";
			this.button_WX.Size = new System.Drawing.Size(40, 22);
			this.button_WX.TabIndex = 2;
			this.button_WX.TabStop = false;
			this.button_WX.Text = "WX";
			this.button_WX.Click += new System.EventHandler(this.button_WX_Click);
			// 
			// button_FAV
			// 
			this.button_FAV.Location = new System.Drawing.Point(149, 217);
			this.button_FAV.Name = "button_FAV";
			this.button_FAV.Size = new System.Drawing.Size(40, 22);
			this.button_FAV.TabIndex = 2;
			this.button_FAV.TabStop = false;
			this.button_FAV.Text = "FAV";
			this.button_FAV.Click += new System.EventHandler(this.button_FAV_Click);
			// 
			// button_SRCH
			// 
			this.button_SRCH.Location = new System.Drawing.Point(197, 165);
			this.button_SRCH.Name = "button_SRCH";
			this.button_SRCH.Size = new System.Drawing.Size(40, 22);
			this.button_SRCH.TabIndex = 2;
			this.button_SRCH.TabStop = false;
			this.button_SRCH.Text = "SRCH";
			this.button_SRCH.Click += new System.EventHandler(this.button_SRCH_Click);
			// 
			// button_TUNE
			// 
			this.button_TUNE.Location = new System.Drawing.Point(149, 165);
			this.button_TUNE.Name = "button_TUNE";
			this.button_TUNE.Size = new System.Drawing.Size(40, 22);
			this.button_TUNE.TabIndex = 2;
			this.button_TUNE.TabStop = false;
			this.button_TUNE.Text = "TUNE";
			this.button_TUNE.Click += new System.EventHandler(this.button_TUNE_Click);
			// 
			// button_PGM
			// 
			this.button_PGM.Location = new System.Drawing.Point(149, 243);
			this.button_PGM.Name = "button_PGM";
			this.button_PGM.Size = new System.Drawing.Size(40, 22);
			this.button_PGM.TabIndex = 2;
			this.button_PGM.TabStop = false;
			this.button_PGM.Text = "PGM";
			this.button_PGM.Click += new System.EventHandler(this.button_PGM_Click);
			// 
			// button_1
			// 
			this.button_1.Location = new System.Drawing.Point(3, 165);
			this.button_1.Name = "button_1";
			this.button_1.Size = new System.Drawing.Size(30, 20);
			this.button_1.TabIndex = 0;
			this.button_1.TabStop = false;
			this.button_1.Text = "1";
			this.button_1.Visible = false;
			this.button_1.Click += new System.EventHandler(this.button_1_Click);
			// 
			// button_2
			// 
			this.button_2.Location = new System.Drawing.Point(39, 165);
			this.button_2.Name = "button_2";
			this.button_2.Size = new System.Drawing.Size(30, 20);
			this.button_2.TabIndex = 0;
			this.button_2.TabStop = false;
			this.button_2.Text = "2";
			this.button_2.Visible = false;
			this.button_2.Click += new System.EventHandler(this.button_2_Click);
			// 
			// button_3
			// 
			this.button_3.Location = new System.Drawing.Point(75, 165);
			this.button_3.Name = "button_3";
			this.button_3.Size = new System.Drawing.Size(30, 20);
			this.button_3.TabIndex = 0;
			this.button_3.TabStop = false;
			this.button_3.Text = "3";
			this.button_3.Visible = false;
			this.button_3.Click += new System.EventHandler(this.button_3_Click);
			// 
			// button_4
			// 
			this.button_4.Location = new System.Drawing.Point(3, 191);
			this.button_4.Name = "button_4";
			this.button_4.Size = new System.Drawing.Size(30, 20);
			this.button_4.TabIndex = 0;
			this.button_4.TabStop = false;
			this.button_4.Text = "4";
			this.button_4.Visible = false;
			this.button_4.Click += new System.EventHandler(this.button_4_Click);
			// 
			// button_5
			// 
			this.button_5.Location = new System.Drawing.Point(39, 191);
			this.button_5.Name = "button_5";
			this.button_5.Size = new System.Drawing.Size(30, 20);
			this.button_5.TabIndex = 0;
			this.button_5.TabStop = false;
			this.button_5.Text = "5";
			this.button_5.Visible = false;
			this.button_5.Click += new System.EventHandler(this.button_5_Click);
			// 
			// button_6
			// 
			this.button_6.Location = new System.Drawing.Point(75, 191);
			this.button_6.Name = "button_6";
			this.button_6.Size = new System.Drawing.Size(30, 20);
			this.button_6.TabIndex = 0;
			this.button_6.TabStop = false;
			this.button_6.Text = "6";
			this.button_6.Visible = false;
			this.button_6.Click += new System.EventHandler(this.button_6_Click);
			// 
			// button_7
			// 
			this.button_7.Location = new System.Drawing.Point(3, 217);
			this.button_7.Name = "button_7";
			this.button_7.Size = new System.Drawing.Size(30, 20);
			this.button_7.TabIndex = 0;
			this.button_7.TabStop = false;
			this.button_7.Text = "7";
			this.button_7.Visible = false;
			this.button_7.Click += new System.EventHandler(this.button_7_Click);
			// 
			// button_CL
			// 
			this.button_CL.Location = new System.Drawing.Point(3, 243);
			this.button_CL.Name = "button_CL";
			this.button_CL.Size = new System.Drawing.Size(30, 20);
			this.button_CL.TabIndex = 0;
			this.button_CL.TabStop = false;
			this.button_CL.Text = "CL";
			this.button_CL.Visible = false;
			this.button_CL.Click += new System.EventHandler(this.button_CL_Click);
			// 
			// button_8
			// 
			this.button_8.Location = new System.Drawing.Point(39, 217);
			this.button_8.Name = "button_8";
			this.button_8.Size = new System.Drawing.Size(30, 20);
			this.button_8.TabIndex = 0;
			this.button_8.TabStop = false;
			this.button_8.Text = "8";
			this.button_8.Visible = false;
			this.button_8.Click += new System.EventHandler(this.button_8_Click);
			// 
			// button_0
			// 
			this.button_0.Location = new System.Drawing.Point(39, 243);
			this.button_0.Name = "button_0";
			this.button_0.Size = new System.Drawing.Size(30, 20);
			this.button_0.TabIndex = 0;
			this.button_0.TabStop = false;
			this.button_0.Text = "0";
			this.button_0.Visible = false;
			this.button_0.Click += new System.EventHandler(this.button_0_Click);
			// 
			// button_9
			// 
			this.button_9.Location = new System.Drawing.Point(75, 217);
			this.button_9.Name = "button_9";
			this.button_9.Size = new System.Drawing.Size(30, 20);
			this.button_9.TabIndex = 0;
			this.button_9.TabStop = false;
			this.button_9.Text = "9";
			this.button_9.Visible = false;
			this.button_9.Click += new System.EventHandler(this.button_9_Click);
			// 
			// button_PERIOD
			// 
			this.button_PERIOD.Location = new System.Drawing.Point(75, 243);
			this.button_PERIOD.Name = "button_PERIOD";
			this.button_PERIOD.Size = new System.Drawing.Size(30, 20);
			this.button_PERIOD.TabIndex = 0;
			this.button_PERIOD.TabStop = false;
			this.button_PERIOD.Text = ".";
			this.button_PERIOD.Visible = false;
			this.button_PERIOD.Click += new System.EventHandler(this.button_PERIOD_Click);
			// 
			// button_ENT
			// 
			this.button_ENT.Location = new System.Drawing.Point(110, 243);
			this.button_ENT.Name = "button_ENT";
			this.button_ENT.Size = new System.Drawing.Size(30, 20);
			this.button_ENT.TabIndex = 0;
			this.button_ENT.TabStop = false;
			this.button_ENT.Text = "ENT";
			this.button_ENT.Visible = false;
			this.button_ENT.Click += new System.EventHandler(this.button_ENT_Click);
			// 
			// button_VolUp
			// 
			this.button_VolUp.Font = new System.Drawing.Font("LCDp", 24F, System.Drawing.FontStyle.Regular);
			this.button_VolUp.Location = new System.Drawing.Point(15, 163);
			this.button_VolUp.Name = "button_VolUp";
			this.button_VolUp.Size = new System.Drawing.Size(50, 40);
			this.button_VolUp.TabIndex = 0;
			this.button_VolUp.TabStop = false;
			this.button_VolUp.Text = "\u0108";
			this.button_VolUp.Visible = false;
			this.button_VolUp.Click += new System.EventHandler(this.button_VolUp_Click);
			// 
			// button_VolDn
			// 
			this.button_VolDn.Font = new System.Drawing.Font("LCDp", 24F, System.Drawing.FontStyle.Regular);
			this.button_VolDn.Location = new System.Drawing.Point(15, 225);
			this.button_VolDn.Name = "button_VolDn";
			this.button_VolDn.Size = new System.Drawing.Size(50, 40);
			this.button_VolDn.TabIndex = 0;
			this.button_VolDn.TabStop = false;
			this.button_VolDn.Text = "\u0107";
			this.button_VolDn.Visible = false;
			this.button_VolDn.Click += new System.EventHandler(this.button_VolDn_Click);
			// 
			// button_MUTE
			// 
			this.button_MUTE.Location = new System.Drawing.Point(83, 184);
			this.button_MUTE.Name = "button_MUTE";
			this.button_MUTE.Size = new System.Drawing.Size(60, 60);
			this.button_MUTE.TabIndex = 0;
			this.button_MUTE.TabStop = false;
			this.button_MUTE.Text = "MUTE";
			this.button_MUTE.Visible = false;
			this.button_MUTE.Click += new System.EventHandler(this.button_MUTE_Click);
			// 
			// progressBar_VolVal
			// 
			this.progressBar_VolVal.Location = new System.Drawing.Point(6, 204);
			this.progressBar_VolVal.Maximum = 31;
			this.progressBar_VolVal.Name = "progressBar_VolVal";
			this.progressBar_VolVal.Size = new System.Drawing.Size(68, 20);
			this.progressBar_VolVal.Visible = false;
			// 
			// listBox_Logs
			// 
			this.listBox_Logs.Font = new System.Drawing.Font("Courier New", 8F, System.Drawing.FontStyle.Regular);
			this.listBox_Logs.Location = new System.Drawing.Point(0, 111);
			this.listBox_Logs.Name = "listBox_Logs";
			this.listBox_Logs.Size = new System.Drawing.Size(237, 158);
			this.listBox_Logs.TabIndex = 4;
			this.listBox_Logs.Visible = false;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.listBox_Logs);
			this.Controls.Add(this.progressBar_VolVal);
			this.Controls.Add(this.pictureBox_LED);
			this.Controls.Add(this.button_LOUT);
			this.Controls.Add(this.button_PRI);
			this.Controls.Add(this.button_ATT);
			this.Controls.Add(this.button_PSE);
			this.Controls.Add(this.button_SCN);
			this.Controls.Add(this.button_TUNE);
			this.Controls.Add(this.button_SRCH);
			this.Controls.Add(this.button_FAV);
			this.Controls.Add(this.button_WX);
			this.Controls.Add(this.button_LIT);
			this.Controls.Add(this.button_PGM);
			this.Controls.Add(this.button_FNC);
			this.Controls.Add(this.button_MAN);
			this.Controls.Add(this.button_F3);
			this.Controls.Add(this.button_F2);
			this.Controls.Add(this.button_RT);
			this.Controls.Add(this.button_VolDn);
			this.Controls.Add(this.button_MUTE);
			this.Controls.Add(this.button_VolUp);
			this.Controls.Add(this.button_LT);
			this.Controls.Add(this.button_DN);
			this.Controls.Add(this.button_ENT);
			this.Controls.Add(this.button_PERIOD);
			this.Controls.Add(this.button_6);
			this.Controls.Add(this.button_9);
			this.Controls.Add(this.button_3);
			this.Controls.Add(this.button_0);
			this.Controls.Add(this.button_5);
			this.Controls.Add(this.button_8);
			this.Controls.Add(this.button_2);
			this.Controls.Add(this.button_CL);
			this.Controls.Add(this.button_4);
			this.Controls.Add(this.button_7);
			this.Controls.Add(this.button_1);
			this.Controls.Add(this.button_UP);
			this.Controls.Add(this.button_SEL);
			this.Controls.Add(this.button_F1);
			this.Controls.Add(this.pictureBox_LCD);
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.Text = "Win500Client";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
