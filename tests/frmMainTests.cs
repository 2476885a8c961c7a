using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Citect_Project_Cleaner;
using Xunit;

// The tests share the working directory and the console, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CitectProjectCleaner.Tests
{
	// Each test runs frmMain in a temporary working directory holding GraphicsBuilder.txt, which the
	// Graphics Builder stand-in reads, and Citect.ini.
	public class frmMainTests : IDisposable
	{
		private string sDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		private string sOldDir = Environment.CurrentDirectory;
		private List<Form> Forms = new List<Form>();

		public frmMainTests()
		{
			Directory.CreateDirectory(sDir);
			Environment.CurrentDirectory = sDir;
		}

		public void Dispose()
		{
			foreach (Form f in Forms)
			{
				f.Dispose();
			}
			Environment.CurrentDirectory = sOldDir;
			Directory.Delete(sDir, true);
		}

		private frmMain Start(string sProjects, string sIni = "")
		{
			File.WriteAllText("GraphicsBuilder.txt", sProjects);
			File.WriteAllText("Citect.ini", sIni);
			frmMain f = new frmMain();
			Forms.Add(f);
			f.Show();
			return f;
		}

		private static T Get<T>(frmMain f, string sName)
		{
			return (T)typeof(frmMain).GetField(sName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
		}

		private static void Tick(frmMain f, string sName, bool bChecked)
		{
			Get<CheckBox>(f, sName).Checked = bChecked;
		}

		// Runs the action and returns the editor's commands that the stand-in printed meanwhile.
		private static string[] Commands(Action action)
		{
			TextWriter oldOut = Console.Out;
			StringWriter sOut = new StringWriter();
			Console.SetOut(sOut);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(oldOut);
			}
			return sOut.ToString().Split(new char[] {'\n', '\r'}, StringSplitOptions.RemoveEmptyEntries);
		}

		private static string[] Clean(frmMain f)
		{
			return Commands(() => Get<Button>(f, "cmdClean").PerformClick());
		}

		[Fact]
		public void Start_ListsProjectsButExcludedAndSelectsLastMainProject()
		{
			frmMain f = Start("Example\nA_M_1\nSystem\nM_Plant\nOther\n");
			ComboBox cmbProjects = Get<ComboBox>(f, "cmbProjects");

			Assert.Equal(new object[] {"A_M_1", "M_Plant", "Other"}, cmbProjects.Items.Cast<object>().ToArray());
			Assert.Equal("M_Plant", cmbProjects.Text);
		}
	}
}
