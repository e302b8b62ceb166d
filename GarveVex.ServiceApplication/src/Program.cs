/*
 * Starts the hidden FrmMain only for the first instance, using a mutex named after the product
 * name; any later instance exits.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace GarveVex.ServiceApplication
{
	internal static class Program
	{
		[STAThread]
		public static void Main()
		{
			bool createdNew;
			Mutex mutex = new Mutex(true, Application.ProductName, out createdNew);
			if (createdNew)
			{
				Application.EnableVisualStyles();
				Application.DoEvents();
				Application.Run(new FrmMain());
                // Released once the message loop ends.
                mutex.ReleaseMutex();
			}
            else { 
                Application.Exit();
            }
		}
	}
}
