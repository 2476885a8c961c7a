/*
 * Lists projects from the GraphicsBuilder automation object, deletes .ndx, .rdb, .bpl and .gwl
 * files from a chosen folder, then packs, updates and optionally compiles the selected project and
 * its includes. On load it steps through the projects until a call throws, drops the names in
 * ProjectNotList, and reads the default folder from Citect.ini. The Clean button opens frmBusy and
 * runs the folder pass and then PackAll on the UI thread. UpdateStatusText repaints both windows
 * between steps. While PackAll runs, bCleaning stops the form from closing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Ini;
using System.Diagnostics;
namespace Citect_Project_Cleaner

{
	public class frmMain : frmGradientBase
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button cmdClean;
		private System.Windows.Forms.FolderBrowserDialog folderDialog;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox chkCompile;
		private System.Windows.Forms.CheckBox chkFastUpdate;
		private System.Windows.Forms.CheckBox chkUpdatePages;
		private System.Windows.Forms.CheckBox chkPackLib;
		private System.Windows.Forms.CheckBox chkPackAll;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox chkGWL;
		private System.Windows.Forms.CheckBox chkBPL;
		private System.Windows.Forms.CheckBox chkRDB;
		private System.Windows.Forms.CheckBox chkNDX;
		private System.Windows.Forms.CheckBox chkSubFolders;
		private System.Windows.Forms.TextBox txtFolder;
		private System.Windows.Forms.Button cmdChooseFolder;
		private System.Windows.Forms.ComboBox cmbProjects;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox chkIncludeIncludedProjects;
		public System.Windows.Forms.Label lblStatus;

		/// <summary>
		/// Project names gathered on load, in enumeration order and without excluded names; they
		/// fill cmbProjects.
		/// </summary>
		private ArrayList ProjectsInCitect;
		GraphicsBuilder.GraphicsBuilderClass gp;
		/// <summary>
		/// Names kept out of the dropdown; AddProjectToList compares them exactly, so case matters.
		/// </summary>
		string[] ProjectNotList;
		/// <summary>
		/// Set only while PackAll runs; frmMain_FormClosing refuses to close while it is true.
		/// </summary>
		bool bCleaning;
		/// <summary>
		/// A new instance is made on each Clean click; UpdateStatusText writes to it, so it must
		/// exist before any status update.
		/// </summary>
		frmBusy frmRBusy;

		// Clean up any resources being used.
		protected override void Dispose(bool disposing) 
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}


		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmMain));
			this.lblStatus = new System.Windows.Forms.Label();
			this.cmdClean = new System.Windows.Forms.Button();
			this.folderDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cmbProjects = new System.Windows.Forms.ComboBox();
			this.chkCompile = new System.Windows.Forms.CheckBox();
			this.chkFastUpdate = new System.Windows.Forms.CheckBox();
			this.chkIncludeIncludedProjects = new System.Windows.Forms.CheckBox();
			this.chkUpdatePages = new System.Windows.Forms.CheckBox();
			this.chkPackLib = new System.Windows.Forms.CheckBox();
			this.chkPackAll = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.chkGWL = new System.Windows.Forms.CheckBox();
			this.chkBPL = new System.Windows.Forms.CheckBox();
			this.chkRDB = new System.Windows.Forms.CheckBox();
			this.chkNDX = new System.Windows.Forms.CheckBox();
			this.chkSubFolders = new System.Windows.Forms.CheckBox();
			this.txtFolder = new System.Windows.Forms.TextBox();
			this.cmdChooseFolder = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblStatus
			// 
			this.lblStatus.AutoSize = true;
			this.lblStatus.BackColor = System.Drawing.Color.Transparent;
			this.lblStatus.Location = new System.Drawing.Point(23, 223);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(84, 13);
			this.lblStatus.TabIndex = 4;
			this.lblStatus.Text = "Waiting for input";
			// 
			// cmdClean
			// 
			this.cmdClean.Location = new System.Drawing.Point(496, 197);
			this.cmdClean.Name = "cmdClean";
			this.cmdClean.Size = new System.Drawing.Size(116, 43);
			this.cmdClean.TabIndex = 5;
			this.cmdClean.Text = "&Clean";
			this.cmdClean.UseVisualStyleBackColor = true;
			this.cmdClean.Click += new System.EventHandler(this.cmdClean_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.Color.Transparent;
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.cmbProjects);
			this.groupBox1.Controls.Add(this.chkCompile);
			this.groupBox1.Controls.Add(this.chkFastUpdate);
			this.groupBox1.Controls.Add(this.chkIncludeIncludedProjects);
			this.groupBox1.Controls.Add(this.chkUpdatePages);
			this.groupBox1.Controls.Add(this.chkPackLib);
			this.groupBox1.Controls.Add(this.chkPackAll);
			this.groupBox1.Location = new System.Drawing.Point(12, 80);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(605, 111);
			this.groupBox1.TabIndex = 6;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Citect Project";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(29, 22);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(97, 13);
			this.label1.TabIndex = 9;
			this.label1.Text = "Select main project";
			// 
			// cmbProjects
			// 
			this.cmbProjects.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbProjects.FormattingEnabled = true;
			this.cmbProjects.Location = new System.Drawing.Point(132, 19);
			this.cmbProjects.Name = "cmbProjects";
			this.cmbProjects.Size = new System.Drawing.Size(181, 21);
			this.cmbProjects.TabIndex = 8;
			// 
			// chkCompile
			// 
			this.chkCompile.AutoSize = true;
			this.chkCompile.Checked = true;
			this.chkCompile.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkCompile.Location = new System.Drawing.Point(404, 65);
			this.chkCompile.Name = "chkCompile";
			this.chkCompile.Size = new System.Drawing.Size(197, 17);
			this.chkCompile.TabIndex = 7;
			this.chkCompile.Text = "Compile selected project when done";
			this.chkCompile.UseVisualStyleBackColor = true;
			// 
			// chkFastUpdate
			// 
			this.chkFastUpdate.AutoSize = true;
			this.chkFastUpdate.Location = new System.Drawing.Point(244, 88);
			this.chkFastUpdate.Name = "chkFastUpdate";
			this.chkFastUpdate.Size = new System.Drawing.Size(84, 17);
			this.chkFastUpdate.TabIndex = 8;
			this.chkFastUpdate.Text = "Fast Update";
			this.chkFastUpdate.UseVisualStyleBackColor = true;
			// 
			// chkIncludeIncludedProjects
			// 
			this.chkIncludeIncludedProjects.AutoSize = true;
			this.chkIncludeIncludedProjects.Checked = true;
			this.chkIncludeIncludedProjects.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkIncludeIncludedProjects.Location = new System.Drawing.Point(319, 22);
			this.chkIncludeIncludedProjects.Name = "chkIncludeIncludedProjects";
			this.chkIncludeIncludedProjects.Size = new System.Drawing.Size(144, 17);
			this.chkIncludeIncludedProjects.TabIndex = 6;
			this.chkIncludeIncludedProjects.Text = "Include included projects";
			this.chkIncludeIncludedProjects.UseVisualStyleBackColor = true;
			// 
			// chkUpdatePages
			// 
			this.chkUpdatePages.AutoSize = true;
			this.chkUpdatePages.Location = new System.Drawing.Point(244, 65);
			this.chkUpdatePages.Name = "chkUpdatePages";
			this.chkUpdatePages.Size = new System.Drawing.Size(94, 17);
			this.chkUpdatePages.TabIndex = 6;
			this.chkUpdatePages.Text = "Update Pages";
			this.chkUpdatePages.UseVisualStyleBackColor = true;
			// 
			// chkPackLib
			// 
			this.chkPackLib.AutoSize = true;
			this.chkPackLib.Location = new System.Drawing.Point(145, 65);
			this.chkPackLib.Name = "chkPackLib";
			this.chkPackLib.Size = new System.Drawing.Size(93, 17);
			this.chkPackLib.TabIndex = 4;
			this.chkPackLib.Text = "Pack Libraries";
			this.chkPackLib.UseVisualStyleBackColor = true;
			// 
			// chkPackAll
			// 
			this.chkPackAll.AutoSize = true;
			this.chkPackAll.Checked = true;
			this.chkPackAll.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkPackAll.Location = new System.Drawing.Point(34, 65);
			this.chkPackAll.Name = "chkPackAll";
			this.chkPackAll.Size = new System.Drawing.Size(105, 17);
			this.chkPackAll.TabIndex = 5;
			this.chkPackAll.Text = "Pack Databases";
			this.chkPackAll.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			this.groupBox2.BackColor = System.Drawing.Color.Transparent;
			this.groupBox2.Controls.Add(this.chkGWL);
			this.groupBox2.Controls.Add(this.chkBPL);
			this.groupBox2.Controls.Add(this.chkRDB);
			this.groupBox2.Controls.Add(this.chkNDX);
			this.groupBox2.Controls.Add(this.chkSubFolders);
			this.groupBox2.Controls.Add(this.txtFolder);
			this.groupBox2.Controls.Add(this.cmdChooseFolder);
			this.groupBox2.Location = new System.Drawing.Point(12, 6);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(605, 68);
			this.groupBox2.TabIndex = 7;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Project Folder";
			// 
			// chkGWL
			// 
			this.chkGWL.AutoSize = true;
			this.chkGWL.Checked = true;
			this.chkGWL.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkGWL.Location = new System.Drawing.Point(305, 45);
			this.chkGWL.Name = "chkGWL";
			this.chkGWL.Size = new System.Drawing.Size(88, 17);
			this.chkGWL.TabIndex = 7;
			this.chkGWL.Text = "Clean *.GWL";
			this.chkGWL.UseVisualStyleBackColor = true;
			// 
			// chkBPL
			// 
			this.chkBPL.AutoSize = true;
			this.chkBPL.Checked = true;
			this.chkBPL.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkBPL.Location = new System.Drawing.Point(216, 45);
			this.chkBPL.Name = "chkBPL";
			this.chkBPL.Size = new System.Drawing.Size(83, 17);
			this.chkBPL.TabIndex = 8;
			this.chkBPL.Text = "Clean *.BPL";
			this.chkBPL.UseVisualStyleBackColor = true;
			// 
			// chkRDB
			// 
			this.chkRDB.AutoSize = true;
			this.chkRDB.Checked = true;
			this.chkRDB.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkRDB.Location = new System.Drawing.Point(124, 45);
			this.chkRDB.Name = "chkRDB";
			this.chkRDB.Size = new System.Drawing.Size(86, 17);
			this.chkRDB.TabIndex = 9;
			this.chkRDB.Text = "Clean *.RDB";
			this.chkRDB.UseVisualStyleBackColor = true;
			// 
			// chkNDX
			// 
			this.chkNDX.AutoSize = true;
			this.chkNDX.Checked = true;
			this.chkNDX.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkNDX.Location = new System.Drawing.Point(32, 45);
			this.chkNDX.Name = "chkNDX";
			this.chkNDX.Size = new System.Drawing.Size(86, 17);
			this.chkNDX.TabIndex = 10;
			this.chkNDX.Text = "Clean *.NDX";
			this.chkNDX.UseVisualStyleBackColor = true;
			// 
			// chkSubFolders
			// 
			this.chkSubFolders.AutoSize = true;
			this.chkSubFolders.Checked = true;
			this.chkSubFolders.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkSubFolders.Location = new System.Drawing.Point(414, 45);
			this.chkSubFolders.Name = "chkSubFolders";
			this.chkSubFolders.Size = new System.Drawing.Size(107, 17);
			this.chkSubFolders.TabIndex = 6;
			this.chkSubFolders.Text = "Clean sub-folders";
			this.chkSubFolders.UseVisualStyleBackColor = true;
			// 
			// txtFolder
			// 
			this.txtFolder.Location = new System.Drawing.Point(32, 19);
			this.txtFolder.Name = "txtFolder";
			this.txtFolder.ReadOnly = true;
			this.txtFolder.Size = new System.Drawing.Size(376, 20);
			this.txtFolder.TabIndex = 5;
			// 
			// cmdChooseFolder
			// 
			this.cmdChooseFolder.Location = new System.Drawing.Point(414, 19);
			this.cmdChooseFolder.Name = "cmdChooseFolder";
			this.cmdChooseFolder.Size = new System.Drawing.Size(103, 20);
			this.cmdChooseFolder.TabIndex = 4;
			this.cmdChooseFolder.Text = "Choose &Folder";
			this.cmdChooseFolder.UseVisualStyleBackColor = true;
			this.cmdChooseFolder.Click += new System.EventHandler(this.cmdChooseFolder_Click);
			// 
			// frmMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(630, 245);
			this.Color1 = System.Drawing.Color.LightBlue;
			this.ColorAngle = 90F;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.cmdClean);
			this.Controls.Add(this.lblStatus);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "frmMain";
			this.Text = "Citect Project Cleaner V.2.1";
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}




		public frmMain()
		{
			InitializeComponent();
			ProjectNotList = new string[5];
			ProjectNotList[0] = "Example";
			ProjectNotList[1] = "CSV_Include";
			ProjectNotList[2] = "CSV_InstantTrend";
			ProjectNotList[3] = "Include";
			ProjectNotList[4] = "System";
		}

		private void frmMain_Load(object sender, System.EventArgs e)
		{
			// Load all the project in citect, and fill the dropdown.

			bool bContinue = true;
			gp = new GraphicsBuilder.GraphicsBuilderClass();
			ProjectsInCitect = new ArrayList();

			string sBackup;
			try
			{
				// The current selection is saved so it can be restored after enumeration; a
				// failure here means the interface is unusable, so the application exits.
				sBackup = gp.ProjectSelected();
				gp.ProjectSelect(gp.ProjectFirst());
			}
			catch
			{
				MessageBox.Show("Error while interfacing with Citect,\n please make sure Citect is ready to receive commands","Error in interface",MessageBoxButtons.OK,MessageBoxIcon.Hand);
				Application.Exit();
				return;
			}

			AddProjectToList(gp.ProjectSelected());

			// ProjectNext throws after the last project, which is the only way this loop ends; any
			// other failure also ends it early.
			while(bContinue)
			{
				try
				{
					gp.ProjectSelect(gp.ProjectNext());
					AddProjectToList(gp.ProjectSelected());
				}
				catch
				{
					bContinue = false;
				}
			}
			int iMain = -1;
			int j = 0;
			foreach (string item in ProjectsInCitect)
			{
				cmbProjects.Items.Add(item);
				// Keeps the last name containing "M_"; for [A, M_1, B, M_2] iMain ends at 3. With
				// no match, index 0 is used, or -1 for an empty list.
				iMain = item.Contains("M_")?j:iMain;
				j++;
			}

			cmbProjects.SelectedIndex = iMain!=-1?iMain:(cmbProjects.Items.Count>0?0:-1);
			gp.ProjectSelect(sBackup);


			IniFile ini;
			try
			{
				// Reads [CtEdit] Run as the default folder, then writes [CtEdit] DbFiles=200 and
				// [OID] Reset=1; any exception is swallowed so loading still completes.
				ini = new IniFile(@"Citect.ini");
				string s = ini.IniReadValue("CtEdit","Run");

				txtFolder.Text = s;
				ini.IniWriteValue("CtEdit","DbFiles","200");
				ini.IniWriteValue("OID","Reset","1");
			}
			catch{}

		}

		private void cmdChooseFolder_Click(object sender, System.EventArgs e)
		{
			DialogResult iReturn = DialogResult.None;
			iReturn = folderDialog.ShowDialog();
			// Any result other than Cancel counts as a choice.
			if (iReturn != DialogResult.Cancel)
			{
				txtFolder.Text = folderDialog.SelectedPath;
				lblStatus.Text = "Ready";
			}
		}

		/// <summary>
		/// Cleans sPath, then recurses into each subfolder when chkSubFolders is checked; every
		/// call posts its own Starting and Done text, and the outermost call writes the last one.
		/// </summary>
		private void Process_Folder(string sPath)
		{
			UpdateStatusText("Starting");
			try
			{
				System.IO.DirectoryInfo sFolder = new System.IO.DirectoryInfo(sPath);
				Clean_Folder(sPath);
				if (chkSubFolders.Checked)
				{
					foreach(DirectoryInfo d in sFolder.GetDirectories())
					{
						Process_Folder(sPath + "\\" + d.Name);
					}
				}
			}
			catch
			{
				// A folder that is missing or cannot be listed is skipped, like a file that cannot
				// be deleted.
			}
			UpdateStatusText("Done cleaning folders");
		}

		/// <summary>
		/// Only this folder is cleaned. Each delete has its own try, so one file that cannot be
		/// deleted does not stop the rest; a GetFiles failure reaches the catch in Process_Folder.
		/// </summary>
		private void Clean_Folder(string sPath)
		{
			System.IO.DirectoryInfo sFolder = new System.IO.DirectoryInfo(sPath);
			UpdateStatusText("Cleaning folder : " + sPath);
			// Checking on NDX
			if (chkNDX.Checked)
			{
				FileInfo[] files = sFolder.GetFiles("*.ndx");
				foreach(FileInfo f in files)
				{
					try
					{
						f.Delete();
					}
					catch{}
				}
			}

			if (chkRDB.Checked)
			{
				FileInfo[] files = sFolder.GetFiles("*.rdb");
				foreach(FileInfo f in files)
				{
					try
					{
						f.Delete();
					}
					catch{}
				}
			}

			if (chkBPL.Checked)
			{
				FileInfo[] files = sFolder.GetFiles("*.bpl");
				foreach(FileInfo f in files)
				{
					try
					{
						f.Delete();
					}
					catch{}
				}
			}

			if (chkGWL.Checked)
			{
				FileInfo[] files = sFolder.GetFiles("*.gwl");
				foreach(FileInfo f in files)
				{
					try
					{
						f.Delete();
					}
					catch{}
				}
			}

			
		}

		private void cmdClean_Click(object sender, System.EventArgs e)
		{

			// Created before any status update, because UpdateStatusText writes to it.
			frmRBusy = new frmBusy(this);
			frmRBusy.Show();
			frmRBusy.Refresh();

			// Process the project folder
			if (txtFolder.Text != "")
			{
				Process_Folder(txtFolder.Text);
			}
			// Process the project
			PackAll();

			UpdateStatusText("Cleaning finished");

			frmRBusy.Close();
			frmRBusy.Dispose();

		}

		/// <summary>
		/// Depth-first walk of includes. The selected project's includes go into sTmp, each with a
		/// leading newline, and are appended to sNames; each include is then selected and walked in
		/// turn. A project reached by several paths is appended once per path. The selection is
		/// left on the last project visited, so callers must reselect.
		/// </summary>
		private void ReadSubProjects(ref GraphicsBuilder.GraphicsBuilderClass gpRef, ref string sNames)
		{
			bool bContinue = true;
			string sTmp = "";
			try
			{
				sTmp += "\n" + gpRef.ProjectFirstInclude();
			}
			catch
			{
				bContinue = false;
			}
			while(bContinue)
			{
				try
				{
					sTmp += "\n" + gpRef.ProjectNextInclude();
				}
				catch
				{
					bContinue = false;
				}

			}
			sNames = sNames + sTmp;
			if (sTmp != "")
			{

				// The leading newline gives an empty first item, which is skipped; "\nA\nB" splits
				// into "", "A" and "B".
				foreach (string item in sTmp.Split("\n".ToCharArray()))
				{
					if (item != "")
					{
						gpRef.ProjectSelect(item);
						ReadSubProjects(ref gpRef,ref sNames);
					}
				}
			}
			sTmp = "";
		}

		private void PackAll()
		{
			try
			{
				bCleaning = true;
				// The builder is hidden during the work and its earlier visibility is restored at
				// the end; the catch does not restore it.
				bool bVisible = gp.Visible;
				gp.Visible = false;
				// When nothing is selected, the builder's current project becomes the main one.
				if (cmbProjects.Text != "")
				{
					gp.ProjectSelect(cmbProjects.Text);
				}
				string sMain = gp.ProjectSelected();
				string sProjects = "";

				ReadSubProjects(ref gp,ref sProjects);

				gp.ProjectSelect(sMain);

				// Included projects are processed before the main one, and a name listed twice is
				// processed twice.
				if (chkIncludeIncludedProjects.Checked)
				{
					// Loop through all projects and do the costum.
					foreach (string item in sProjects.Split("\n".ToCharArray()))
					{
						if (item != "")
						{
							UpdateStatusText("Processing project: " + item);
							ProcessProject(item);
						}
					}
				}
				// Process the selected project finally
				gp.ProjectSelect(sMain);
				ProcessProject(sMain);

				if (chkCompile.Checked)
				{
					UpdateStatusText("Starting compiler");
					gp.ProjectCompile();
				}

				gp.Visible = bVisible;
				bCleaning = false;
			}
			catch
			{
				// Any automation failure in the whole sequence shows this message and exits.
				bCleaning = false;
				MessageBox.Show("Error while interfacing with Citect,\n please make sure Citect is ready to receive commands","Error in interface",MessageBoxButtons.OK,MessageBoxIcon.Hand);
				Application.Exit();
			}

		}

		/// <summary>
		/// Runs the checked steps in a fixed order: pack libraries followed by a database pack,
		/// then update pages, then pack the database.
		/// </summary>
		private void ProcessProject(string sProjectName)
		{

			UpdateStatusText("Selecting project: " + sProjectName);
			gp.ProjectSelect(sProjectName);

			if (chkPackLib.Checked)
			{
				UpdateStatusText("Packing libraries: " + sProjectName);
				gp.ProjectPackLibraries();
				UpdateStatusText("PostLibraryPack AutoPack project: " + sProjectName);
				gp.ProjectPackDatabase();
			}

			if (chkUpdatePages.Checked)
			{
				// One-second pauses around a repaint of both windows; they block the UI thread.
				System.Threading.Thread.Sleep(1000);
				this.Refresh();
				frmRBusy.Refresh();
				System.Threading.Thread.Sleep(1000);
				UpdateStatusText("Updating pages: " + sProjectName);
				gp.ProjectUpdatePages(chkFastUpdate.Checked);
			}

			if (chkPackAll.Checked)
			{
				System.Threading.Thread.Sleep(1000);
				this.Refresh();
				frmRBusy.Refresh();
				System.Threading.Thread.Sleep(1000);
				UpdateStatusText("Packing project: " + sProjectName);
				gp.ProjectPackDatabase();
			}

		}

		private void UpdateStatusText(string sText)
		{
			// This is ugly, but works.
			// Updates both the main screen and the busy window
			lblStatus.Text = sText;
			// Refresh repaints at once, which matters because all work runs on the UI thread and
			// no messages are handled between steps.
			this.Refresh();
			frmRBusy.lblStatus.Text = sText;
			frmRBusy.Refresh();
		}

		private void AddProjectToList(string sProjectName)
		{
			// check to see if not on the prohibited list.
			bool bAdd = true;
			foreach (string s in ProjectNotList)
			{
				// The scan goes on after a match; bAdd can only change from true to false.
				bAdd = s==sProjectName?false:bAdd;
			}
			if (bAdd)
			{
				this.ProjectsInCitect.Add(sProjectName);
			}
		}

		private void frmMain_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (bCleaning)
			{
				MessageBox.Show("Citect commands are running, cannot close","Cannot close",MessageBoxButtons.OK, MessageBoxIcon.Hand);
				e.Cancel = true;
			}
			try
			{
				// The builder is quit only if it is hidden; a visible one is left running, and
				// errors are ignored.
				if (!gp.Visible)
				{
					gp.Quit();
				}
			}
			catch
			{}


		}
	}
}
