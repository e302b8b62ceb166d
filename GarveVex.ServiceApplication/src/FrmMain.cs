/*
 * Runs as a hidden form that listens for one device key and, when that key is pressed alone,
 * either starts the program whose path is stored in the registry or brings an already running copy
 * to the front. The constructor starts the key listener on SelbeRia62H.FKEY and sets up the
 * Register. Each key event passes through KeyListener_OnKeyEvent to FKey_OnKeyEvent, which reads
 * the stored path and acts on it. Closing the form disposes the device and WinIo.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using GarveVex.Device;
using GarveVex.Registry;
using GarveVex.WinAPI;
using GarveVex.WinIO;

namespace GarveVex.ServiceApplication
{
	public class FrmMain : Form
	{
		private readonly string FKEY_REGEDITKEY_NAME = "StartProcessPath";
		private readonly string FKEY_REGEDITKEY_SUBKEY = "SOFTWARE\\XDevice\\FKey";
		private readonly GarveVex.Registry.RegDomain FKEY_REGEDITKEY_DOMAIN = GarveVex.Registry.RegDomain.LocalMachine;

		private SelbeRia62H XDevice;
		private GarveVex.Registry.Register register;
		private System.ComponentModel.IContainer components;

		public FrmMain()
		{
			this.InitializeComponent();
            this.ShowInTaskbar = false;
            this.WindowState = FormWindowState.Minimized;
			this.FormBorderStyle = FormBorderStyle.None;

            XDevice = new SelbeRia62H();
            XDevice.KeyListener.OnKeyEvent += KeyListener_OnKeyEvent;
            XDevice.KeyListener.Start(SelbeRia62H.FKEY);

            // Domain, SubKey and RegeditKey are set here because the WriteRegeditKey call in
            // FKey_OnKeyEvent passes only a name and a value.
            register = new Register();
            register.Domain = FKEY_REGEDITKEY_DOMAIN;
            register.SubKey = FKEY_REGEDITKEY_SUBKEY;
            register.RegeditKey = FKEY_REGEDITKEY_NAME;

            
		}

        private void KeyListener_OnKeyEvent(object sender, Key[] onPressedKeys)
        {
            if (onPressedKeys == null || onPressedKeys.Length == 0)
                return;
            // A key combination is ignored: FKey_OnKeyEvent runs only when FKEY is the single key
            // in the event.
            if (onPressedKeys.Length == 1 && onPressedKeys[0] != null)
            {
                uint keyCode = onPressedKeys[0].KeyCode;
                if (keyCode == SelbeRia62H.FKEY)
                {
                    FKey_OnKeyEvent();
                }
            }
        }

		protected override void SetVisibleCore(bool value)
		{
			// Always passes false, so the form stays hidden even when Application.Run tries to
			// show it.
			base.SetVisibleCore(false);
		}

		private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
		{
            XDevice.Dispose();
			WinIo.Dispose();
		}

		private void FKey_OnKeyEvent()
		{
			if (register.IsRegeditKeyExist(FKEY_REGEDITKEY_NAME, FKEY_REGEDITKEY_SUBKEY, FKEY_REGEDITKEY_DOMAIN))
			{
				object regeditKey = register.ReadRegeditKey(FKEY_REGEDITKEY_NAME, FKEY_REGEDITKEY_SUBKEY, FKEY_REGEDITKEY_DOMAIN);
                string startProcessPath = ((regeditKey != null) ? regeditKey.ToString() : null);
                string filename = ((startProcessPath != null) ? Path.GetFileNameWithoutExtension(startProcessPath) : null);
				if (startProcessPath != null && File.Exists(startProcessPath))
				{
					Process process = null;
					// Processes are matched by file name without extension, so a process with that
					// name started from another folder also counts, and the first one found is
					// used.
					Process[] processesByName = Process.GetProcessesByName(filename);
					foreach (Process runningProcess in processesByName)
					{
						if (runningProcess != null)
						{
							process = runningProcess;
							break;
						}
					}
					if (process == null)
					{
						FileInfo fileInfo = new FileInfo(startProcessPath);
                        DirectoryInfo directory = ((fileInfo != null) ? fileInfo.Directory : null);
                        string fullName = ((directory != null) ? directory.FullName : null);
						// The new process runs with the executable's own folder as its working
						// directory.
						Process.Start(new ProcessStartInfo(startProcessPath) { WorkingDirectory = fullName });
						return;
					}
					User32.SwitchToThisWindow(process.MainWindowHandle, true);
					User32.SetWindowPos(process.MainWindowHandle, -1, 0, 0, 0, 0, 3);
				}
				return;
			}
			// When the value is missing it is created empty, under the domain and subkey set in
			// the constructor.
			register.WriteRegeditKey(FKEY_REGEDITKEY_NAME, "");
		}

        protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 262);
			this.Name = "FrmMain";
            this.FormClosing += FrmMain_FormClosing;
			this.ResumeLayout(false);
		}
	}
}
