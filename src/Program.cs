using System;
using System.Windows.Forms;

namespace Citect_Project_Cleaner
{
	static class Program
	{
		// The main entry point for the application.
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new frmMain());
		}
	}
}
