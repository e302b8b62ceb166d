/*
 * Drives FrmMain through the F key's physical register. Press sets the pressed value, waits for an
 * effect, then restores the released value. The test checks three things: a press with no
 * StartProcessPath writes an empty one, a press naming a script runs it in the script's folder,
 * and a press naming a running program starts no second copy.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GarveVex.Device;
using GarveVex.ServiceApplication;
using Microsoft.Win32;
using Xunit;

namespace GarveVex.Tests
{
	public class FrmMainTests
	{
		private const string FKeyPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\XDevice\FKey";
		private readonly DumpPhys fKey = new DumpPhys { PhysAddress = "FED8C860" };

		[Fact]
		public void FKeyPressWritesTheValueThenStartsOrFindsTheProgram()
		{
			using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\XDevice\FKey"))
			{
				// Removing the value first makes the first press find it missing.
				key.DeleteValue("StartProcessPath", false);
			}
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			string script = Path.Combine(folder, "start.sh");
			string started = Path.Combine(folder, "started");
			// The script appends its working directory to a file, so the test sees where it ran.
			File.WriteAllText(script, "#!/bin/sh\npwd >> started\n");
			Process.Start("chmod", "+x " + script).WaitForExit();
			Process xeyes = null;

			FrmMain form = new FrmMain();
			IntPtr handle = form.Handle;
			try
			{
				Press(() => Microsoft.Win32.Registry.GetValue(FKeyPath, "StartProcessPath", null) != null);
				Assert.Equal("", Microsoft.Win32.Registry.GetValue(FKeyPath, "StartProcessPath", null));

				Microsoft.Win32.Registry.SetValue(FKeyPath, "StartProcessPath", script);
				Press(() => File.Exists(started));
				Assert.Equal(folder, File.ReadLines(started).First());

				xeyes = Process.Start("/usr/bin/xeyes");
				Thread.Sleep(500);
				// Counts every xeyes process, including any not started here, so the later check
				// compares totals.
				int[] copies = Process.GetProcessesByName("xeyes").Select(p => p.Id).ToArray();
				Assert.Contains(xeyes.Id, copies);
				Microsoft.Win32.Registry.SetValue(FKeyPath, "StartProcessPath", "/usr/bin/xeyes");
				// The condition never holds, so the key stays down for the full 3 s.
				Press(() => false);
				Assert.Equal(copies.Length, Process.GetProcessesByName("xeyes").Length);
			}
			finally
			{
				// Leaves the key released even when an assertion fails mid-press.
				fKey.PhysValue = SelbeRia62H.nFKEY;
				form.Close();
				if (xeyes != null) xeyes.Kill();
				Directory.Delete(folder, true);
			}
		}

		/// <summary>
		/// Holds the F key down until the condition holds, for 3 s at most, then releases it.
		/// </summary>
		private void Press(Func<bool> done)
		{
			fKey.PhysValue = SelbeRia62H.FKEY;
			for (int i = 0; i < 30 && !done(); i++)
			{
				Thread.Sleep(100);
			}
			fKey.PhysValue = SelbeRia62H.nFKEY;
			Thread.Sleep(300);
		}
	}
}
