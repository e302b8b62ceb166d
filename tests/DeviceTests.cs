using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using GarveVex.Device;
using Xunit;

// Every test shares the one stand-in memory, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarveVex.Tests
{
	public class DeviceTests
	{
		[Fact]
		public void EnableAndDisableSwitchTheModuleRegister()
		{
			CherryTrailDevice device = new CherryTrailDevice();
			device.FingerprintModule.Enable();
			Assert.Equal(1u, device.FingerprintModule.Status);
			device.FingerprintModule.Disable();
			Assert.Equal(0u, device.FingerprintModule.Status);

			device.RFIDModule.Enable();
			Assert.Equal(1u, device.IdCardModule.Status);
			device.IdCardModule.Disable();
			Assert.Equal(0u, device.RFIDModule.Status);
			device.Dispose();
		}

		[Fact]
		public void GuidWrittenOnOneBoardReadsBackWholeOnAnother()
		{
			string guid = "0f8fad5b-d9cb-469f-a165-70867728950e";
			EXDevice writer = new EXDevice();
			BayTrailDevice reader = new BayTrailDevice();
			writer.Guid = guid;
			Assert.Equal(guid, reader.Guid);

			// 35 bytes: only the last of the nine slices is short, and nothing is written.
			Assert.ThrowsAny<ArgumentException>(() => writer.Guid = "ffffffff-ffff-ffff-ffff-fffffffffff");
			Assert.Equal(guid, reader.Guid);
			writer.Dispose();
			reader.Dispose();
		}

		[Fact]
		public void ListenerReportsTheKeyWhileItsRegisterHoldsTheStartValueUntilStopped()
		{
			EXDevice device = new EXDevice();
			BlockingCollection<Key> pressed = new BlockingCollection<Key>();
			device.KeyListener.OnKeyEvent += (sender, keys) => pressed.Add(keys[0]);
			device.FKey.DumpPhys.PhysValue = EXDevice.nFKEY;
			device.KeyListener.Start(EXDevice.nFKEY);

			Key key;
			Assert.True(pressed.TryTake(out key, 2000));
			Assert.Same(device.FKey, key);
			Assert.Equal(EXDevice.nFKEY, key.KeyCode);

			// Started again at once for the other value: the first thread must not go on beside
			// the new one, which runs in the background.
			device.KeyListener.Stop();
			device.KeyListener.Start(EXDevice.FKEY);
			Thread thread = (Thread)typeof(KeyListener).GetField("keyListenerThread", BindingFlags.NonPublic | BindingFlags.Instance)
				.GetValue(device.KeyListener);
			Assert.True(thread.IsBackground);
			Thread.Sleep(300);
			while (pressed.TryTake(out key)) { }
			Assert.False(pressed.TryTake(out key, 500));

			// Emptied keys end the thread; a later Start listens again.
			device.KeyListener.Keys = null;
			Thread.Sleep(300);
			device.KeyListener.Keys = new Key[] { device.FKey };
			device.KeyListener.Start(EXDevice.nFKEY);
			Assert.True(pressed.TryTake(out key, 2000));

			device.Dispose();
			System.Threading.Thread.Sleep(300);
			while (pressed.TryTake(out key)) { }
			Assert.False(pressed.TryTake(out key, 500));
		}

		[Fact]
		public void CollectedDevicesDoNotCutOffTheWinIoOfLiveOnes()
		{
			SelbeRia12 device = new SelbeRia12();
			device.FingerprintModule.Enable();
			AbandonDevices();
			GC.Collect();
			GC.WaitForPendingFinalizers();

			Assert.Equal(1u, device.FingerprintModule.Status);
			device.FingerprintModule.Disable();
			device.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void AbandonDevices()
		{
			for (int i = 0; i < 10; i++)
			{
				new SelbeRia86();
			}
		}
	}
}
