/*
 * Drives frmMain end to end under xUnit. Each test writes a project list to GraphicsBuilder.txt
 * and settings to Citect.ini in a fresh temporary directory, then opens the form. It sets
 * checkboxes and clicks the Clean button through private fields read by reflection. It then checks
 * the files left on disk, the rewritten INI lines, and the commands GraphicsBuilderClass printed,
 * which Commands captures by redirecting Console.Out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Citect_Project_Cleaner;
using GraphicsBuilder;
using Ini;
using Xunit;

// The tests share the working directory and the console, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CitectProjectCleaner.Tests
{
	// Each test runs frmMain in a temporary working directory holding GraphicsBuilder.txt, which the
	// Graphics Builder stand-in reads, and Citect.ini.
	public class frmMainTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets its own random directory,
		/// created by the constructor and removed by Dispose.
		/// </summary>
		private string sDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		/// <summary>
		/// Captured during field initialisation, before the constructor changes the directory, so
		/// Dispose can return to it.
		/// </summary>
		private string sOldDir = Environment.CurrentDirectory;
		private List<Form> Forms = new List<Form>();

		public frmMainTests()
		{
			Directory.CreateDirectory(sDir);
			// From here on the relative names GraphicsBuilder.txt, Citect.ini and Test.ini all
			// resolve inside sDir.
			Environment.CurrentDirectory = sDir;
		}

		public void Dispose()
		{
			foreach (Form f in Forms)
			{
				f.Dispose();
			}
			// The process must leave the directory before Directory.Delete removes it, so this
			// restore comes first.
			Environment.CurrentDirectory = sOldDir;
			Directory.Delete(sDir, true);
		}

		private frmMain Start(string sProjects, string sIni = "")
		{
			// Both files must exist before the form is built, because GraphicsBuilderClass reads
			// its project list in its constructor.
			File.WriteAllText("GraphicsBuilder.txt", sProjects);
			File.WriteAllText("Citect.ini", sIni);
			frmMain f = new frmMain();
			Forms.Add(f);
			// Show raises the form's Load event, so startup work such as rewriting Citect.ini has
			// run by the time Start returns.
			f.Show();
			return f;
		}

		private static T Get<T>(frmMain f, string sName)
		{
			// A misspelt field name makes GetField return null and this line throws, so typos fail
			// loudly rather than silently.
			return (T)typeof(frmMain).GetField(sName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
		}

		private static void Tick(frmMain f, string sName, bool bChecked)
		{
			// Setting Checked raises CheckedChanged only when the value actually changes, just as
			// a user click would.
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
				// Restored in finally so a failing action cannot leave later tests writing into a
				// dead StringWriter.
				Console.SetOut(oldOut);
			}
			// Splitting on both characters with RemoveEmptyEntries turns "A\r\nB\r\n" into
			// {"A","B"}, with no empty entries.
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

			// Example and System are dropped and the editor's order is kept; M_Plant, not A_M_1,
			// becomes the selection.
			Assert.Equal(new object[] {"A_M_1", "M_Plant", "Other"}, cmbProjects.Items.Cast<object>().ToArray());
			Assert.Equal("M_Plant", cmbProjects.Text);
		}

		[Fact]
		public void Start_RestoresEditorProjectAndWithoutMainProjectSelectsFirst()
		{
			frmMain f = Start("Alpha\nBeta\nGamma\n");

			Assert.Equal("Alpha", Get<GraphicsBuilderClass>(f, "gp").ProjectSelected());
			Assert.Equal("Alpha", Get<ComboBox>(f, "cmbProjects").Text);
		}

		[Fact]
		public void Start_ReadsFolderAndWritesSettingsToCitectIni()
		{
			frmMain f = Start("M_Plant\n", "; Citect\n[CtEdit]\nRun=D:\\Citect\\User\nBackup=1\n\n[Lan]\nNode=1\n");

			Assert.Equal("D:\\Citect\\User", Get<TextBox>(f, "txtFolder").Text);
			// DbFiles=200 lands at index 4, after Backup=1. FindKey moves iEnd past each CtEdit
			// entry and past the blank line it skips. The missing [OID] section is appended at the
			// end.
			Assert.Equal(new string[] {"; Citect", "[CtEdit]", "Run=D:\\Citect\\User", "Backup=1", "DbFiles=200", "", "[Lan]", "Node=1", "[OID]", "Reset=1"}, File.ReadAllLines("Citect.ini"));
		}

		[Fact]
		public void IniFile_MatchesAnyCaseAndGivesEmptyForWhatIsMissing()
		{
			IniFile ini = new IniFile("Test.ini");
			Assert.Equal("", ini.IniReadValue("CtEdit", "Run"));

			ini.IniWriteValue("CtEdit", "Run", "D:\\Old");
			File.AppendAllText("Test.ini", "[Lan]\nNode=1\n");
			ini.IniWriteValue("ctedit", "RUN", "D:\\New");

			// The key line takes the caller's spelling "RUN", while the matched header keeps
			// "[CtEdit]".
			Assert.Equal(new string[] {"[CtEdit]", "RUN=D:\\New", "[Lan]", "Node=1"}, File.ReadAllLines("Test.ini"));
			Assert.Equal("D:\\New", ini.IniReadValue("CTEDIT", "run"));
			Assert.Equal("", ini.IniReadValue("Lan", "Run"));
			Assert.Equal("", ini.IniReadValue("Missing", "Node"));
		}

		private string MakeProjectFolder()
		{
			string sProject = Path.Combine(sDir, "Project");
			// keep.dbf is the one file no pattern matches, and the Sub paths check the recursive
			// search.
			foreach (string sName in new string[] {"a.ndx", "b.rdb", "c.bpl", "d.gwl", "keep.dbf", "Sub/e.ndx", "Sub/Deep/f.gwl"})
			{
				string sFile = Path.Combine(sProject, sName);
				Directory.CreateDirectory(Path.GetDirectoryName(sFile));
				File.WriteAllText(sFile, "");
			}
			return sProject;
		}

		private static string[] FilesIn(string sProject)
		{
			// Ordinal order puts uppercase before lowercase ('S' is 83, 'a' is 97), so "Sub/..."
			// sorts ahead of "a.ndx" in the expected arrays.
			return Directory.GetFiles(sProject, "*", SearchOption.AllDirectories).Select(s => s.Substring(sProject.Length + 1).Replace('\\', '/')).OrderBy(s => s, StringComparer.Ordinal).ToArray();
		}

		[Fact]
		public void Clean_DeletesTickedPatternsInFolderAndSubFolders()
		{
			string sProject = MakeProjectFolder();
			frmMain f = Start("M_Plant\n", "[CtEdit]\nRun=" + sProject + "\n");
			Tick(f, "chkPackAll", false);
			Tick(f, "chkRDB", false);

			Clean(f);

			// With chkRDB unticked, b.rdb survives alongside keep.dbf.
			Assert.Equal(new string[] {"b.rdb", "keep.dbf"}, FilesIn(sProject));
			Assert.Equal("Cleaning finished", f.lblStatus.Text);
		}

		[Fact]
		public void Clean_LeavesSubFoldersWhenUntickedAndFilesWithoutFolder()
		{
			string sProject = MakeProjectFolder();
			frmMain f = Start("M_Plant\n", "[CtEdit]\nRun=" + sProject + "\n");
			Tick(f, "chkPackAll", false);
			Tick(f, "chkSubFolders", false);

			Clean(f);
			Assert.Equal(new string[] {"Sub/Deep/f.gwl", "Sub/e.ndx", "keep.dbf"}, FilesIn(sProject));

			File.WriteAllText(Path.Combine(sProject, "a.ndx"), "");
			Get<TextBox>(f, "txtFolder").Text = "";
			// With an empty folder, no file is touched; only the compile command is sent.
			Assert.Equal(new string[] {"ProjectCompile M_Plant"}, Clean(f));
			Assert.Equal(new string[] {"Sub/Deep/f.gwl", "Sub/e.ndx", "a.ndx", "keep.dbf"}, FilesIn(sProject));

			Get<TextBox>(f, "txtFolder").Text = Path.Combine(sDir, "Missing");
			Assert.Equal(new string[] {"ProjectCompile M_Plant"}, Clean(f));
		}

		[Fact]
		public void Clean_ProcessesIncludesOfIncludesBeforeMainProjectThenCompiles()
		{
			// M_Plant includes Area1 and Shared, and Area1 in turn includes Area1_Sub. The
			// expected order is direct includes, then their includes, then the main project, then
			// the compile.
			frmMain f = Start("M_Plant=Area1,Shared\nArea1=Area1_Sub\nArea1_Sub\nShared\n");
			Tick(f, "chkPackAll", false);
			Tick(f, "chkPackLib", true);

			Assert.Equal(new string[] {
				"ProjectPackLibraries Area1", "ProjectPackDatabase Area1",
				"ProjectPackLibraries Shared", "ProjectPackDatabase Shared",
				"ProjectPackLibraries Area1_Sub", "ProjectPackDatabase Area1_Sub",
				"ProjectPackLibraries M_Plant", "ProjectPackDatabase M_Plant",
				"ProjectCompile M_Plant"}, Clean(f));
		}

		[Fact]
		public void Clean_WithoutIncludesSendsTickedCommandsForMainProjectAndKeepsVisible()
		{
			frmMain f = Start("M_Plant=Area1\nArea1\n");
			GraphicsBuilderClass gp = Get<GraphicsBuilderClass>(f, "gp");
			// Visible starts true here, and the test expects the clean to leave it true.
			gp.Visible = true;
			Tick(f, "chkIncludeIncludedProjects", false);
			Tick(f, "chkUpdatePages", true);
			Tick(f, "chkFastUpdate", true);
			Tick(f, "chkCompile", false);

			Assert.Equal(new string[] {"ProjectUpdatePages M_Plant True", "ProjectPackDatabase M_Plant"}, Clean(f));
			Assert.True(gp.Visible);
		}

		[Fact]
		public void Close_QuitsEditorOnlyWhenHidden()
		{
			frmMain f = Start("M_Plant\n");
			// Visible defaults to false, so closing sends Quit; the second form, made visible,
			// sends nothing.
			Assert.Equal(new string[] {"Quit M_Plant"}, Commands(() => f.Close()));

			f = Start("M_Plant\n");
			Get<GraphicsBuilderClass>(f, "gp").Visible = true;
			Assert.Empty(Commands(() => f.Close()));
		}

		[Fact]
		public void GradientBase_PaintsColor1ToColor2AlongColorAngle()
		{
			frmGradientBase f = new frmGradientBase();
			Forms.Add(f);
			f.Color1 = Color.Red;
			f.Color2 = Color.Blue;
			f.ColorAngle = 90F;
			Bitmap bmp = new Bitmap(f.Width, f.Height);

			f.DrawToBitmap(bmp, new Rectangle(0, 0, f.Width, f.Height));

			// The thresholds allow for blending. Red in both top corners shows that at 90 degrees
			// the colour changes only from top to bottom.
			Color topLeft = bmp.GetPixel(1, 1);
			Color topRight = bmp.GetPixel(f.ClientSize.Width - 2, 1);
			Color bottom = bmp.GetPixel(1, f.ClientSize.Height - 2);
			Assert.True(topLeft.R > 240 && topLeft.B < 15, topLeft.ToString());
			Assert.True(topRight.R > 240 && topRight.B < 15, topRight.ToString());
			Assert.True(bottom.B > 200 && bottom.R < 55, bottom.ToString());
		}
	}
}
