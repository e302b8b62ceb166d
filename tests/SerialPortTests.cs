/*
 * Tests the serial modules of a SelbeRia82 against a pseudo-terminal pair that socat links into a
 * fresh temp folder. xUnit builds a new instance for each test, so each test gets its own folder,
 * socat process and device. Dispose switches the barcode module off, disposes the device, kills
 * socat and deletes the folder. The tests check three things: the barcode module opens only while
 * enabled, the location module opens while switched off, and disposing the device closes ports
 * left open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Text;
using System.Threading;
using GarveVex.Device;
using Xunit;

namespace GarveVex.Tests
{
	/// <summary>
	/// The module's port is one end of a socat pseudo-terminal pair; the test writes the other
	/// end as the scanner would.
	/// </summary>
	public class SerialPortTests : IDisposable
	{
		private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		private readonly Process socat;
		private readonly SelbeRia82 device = new SelbeRia82();

		public SerialPortTests()
		{
			Directory.CreateDirectory(folder);
			socat = Process.Start("socat", string.Format("pty,raw,echo=0,link={0}/module pty,raw,echo=0,link={0}/scanner", folder));
			// Waits up to 5 s (50 tries of 100 ms) for socat to create both links before a test
			// opens them.
			for (int i = 0; i < 50 && !(File.Exists(folder + "/module") && File.Exists(folder + "/scanner")); i++)
			{
				Thread.Sleep(100);
			}
		}

		public void Dispose()
		{
			device.BarcodeModule.Disable();
			device.Dispose();
			socat.Kill();
			Directory.Delete(folder, true);
		}

		[Fact]
		public void BarcodeModuleOpensOnlyWhileEnabledAndHandsOnWhatArrives()
		{
			BarcodeModule barcode = device.BarcodeModule;
			barcode.PortName = folder + "/module";
			barcode.Disable();
			// Open on a disabled module leaves the port closed instead of throwing.
			barcode.Open();
			Assert.False(barcode.IsOpen);

			barcode.Enable();
			barcode.Open();
			Assert.True(barcode.IsOpen);
			List<byte[]> received = new List<byte[]>();
			barcode.OnDataReceived += data => received.Add(data);
			using (System.IO.Ports.SerialPort scanner = new System.IO.Ports.SerialPort(folder + "/scanner"))
			{
				scanner.Open();
				scanner.Write("6901234567892\r\n");
				// The count is 15: the 13 digits plus CR and LF.
				RaiseDataReceived(barcode, 15);
				barcode.Close();
			}
			// Assert.Single checks that the handler ran exactly once, with all 15 bytes in one
			// array.
			Assert.Equal("6901234567892\r\n", Encoding.ASCII.GetString(Assert.Single(received)));
			Assert.False(barcode.IsOpen);
		}

		[Fact]
		public void LocationModuleOpensWhileSwitchedOff()
		{
			LocationModule location = device.LocationModule;
			location.PortName = folder + "/module";
			location.Disable();
			location.Open();
			Assert.True(location.IsOpen);
			location.Close();
			Assert.False(location.IsOpen);
		}

		[Fact]
		public void DisposeClosesEveryOpenPortEvenAfterTheModulesAreSwitchedOff()
		{
			device.BarcodeModule.PortName = folder + "/module";
			// Putting the fingerprint module on the scanner end lets both modules hold a port open
			// at once.
			device.FingerprintModule.PortName = folder + "/scanner";
			device.BarcodeModule.Enable();
			device.FingerprintModule.Enable();
			device.BarcodeModule.Open();
			device.FingerprintModule.Open();
			Assert.True(device.BarcodeModule.IsOpen && device.FingerprintModule.IsOpen);

			device.BarcodeModule.Disable();
			device.FingerprintModule.Disable();
			device.Dispose();
			Assert.False(device.BarcodeModule.IsOpen);
			Assert.False(device.FingerprintModule.IsOpen);
		}

		/// <summary>
		/// Plays .NET Framework's event thread, which Mono lacks: once the bytes have arrived, it
		/// raises the port's DataReceived through the base class's internal OnDataReceived.
		/// </summary>
		private static void RaiseDataReceived(BarcodeModule module, int count)
		{
			System.IO.Ports.SerialPort port = (System.IO.Ports.SerialPort)typeof(BarcodeModule)
				.GetField("serialPort", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(module);
			// Polls for up to 5 s until count bytes are buffered, so the handler sees the whole
			// message in one read.
			for (int i = 0; i < 50 && port.BytesToRead < count; i++)
			{
				Thread.Sleep(100);
			}
			// SerialDataReceivedEventArgs has a non-public constructor, so reflection builds it
			// with SerialData.Chars.
			object args = Activator.CreateInstance(typeof(SerialDataReceivedEventArgs),
				BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { SerialData.Chars }, null);
			typeof(System.IO.Ports.SerialPort).GetMethod("OnDataReceived", BindingFlags.NonPublic | BindingFlags.Instance,
				null, new[] { typeof(SerialDataReceivedEventArgs) }, null)
				.Invoke(port, new object[] { args });
		}
	}
}
