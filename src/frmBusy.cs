using System.Windows.Forms;

namespace Citect_Project_Cleaner
{
	/// <summary>
	/// Busy window shown over the main form while a clean runs; the main form writes each status
	/// into lblStatus.
	/// </summary>
	public class frmBusy : frmGradientBase
	{
		private System.ComponentModel.IContainer components = null;
		public System.Windows.Forms.Label lblStatus;

		public frmBusy(Form frmOwner)
		{
			InitializeComponent();
			this.Owner = frmOwner;
		}

		// The main form refreshes this window between the editor's commands while its thread stays
		// busy; the pending messages are handled here so that the window maps and paints each status.
		public override void Refresh()
		{
			base.Refresh();
			Application.DoEvents();
		}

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
			this.lblStatus = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblStatus
			// 
			this.lblStatus.BackColor = System.Drawing.Color.Transparent;
			this.lblStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.TabIndex = 0;
			this.lblStatus.Text = "Busy";
			this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// frmBusy
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(400, 60);
			this.Color1 = System.Drawing.Color.LightBlue;
			this.ColorAngle = 90F;
			this.ControlBox = false;
			this.Controls.Add(this.lblStatus);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "frmBusy";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Cleaning, please wait";
			this.ResumeLayout(false);

		}
	}
}
