/*
 * Paints a form's whole background as a linear gradient from Color1 to Color2 at ColorAngle
 * degrees, for other forms to inherit. Each property setter stores its value and calls Invalidate,
 * so the next paint uses the new value. OnPaintBackground makes a new brush on each paint and
 * disposes it afterwards.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Text;


namespace Citect_Project_Cleaner
{
	public class frmGradientBase : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		public Color Color1
		{
			get {return _Color1;}
			set {_Color1 = value;this.Invalidate();}
		}
		
		private Color _Color1 = Color.Gainsboro;
		
		public Color Color2
		{
			get {return _Color2;}
			set {_Color2 = value;this.Invalidate();}
		}
		
		private Color _Color2 = Color.GhostWhite;
		
		public float ColorAngle
		{
			get {return _ColorAngle;}
			set {_ColorAngle = value;this.Invalidate();}
		}
		
		private float _ColorAngle = 30F;
		
		public frmGradientBase()
		{
			InitializeComponent();
		}
		
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			Graphics g = pevent.Graphics;
			// Width and Height are the outer size of the form, which is larger than the client
			// area, so part of this rectangle is clipped away.
			Rectangle rect = new Rectangle(0,0,this.Width,this.Height);
			LinearGradientBrush br = new LinearGradientBrush(rect,_Color1,_Color2,_ColorAngle);
			g.FillRectangle(br,rect);
			br.Dispose();
		}
		
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// GradientForm
			// 
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Name = "GradientForm";
			this.ResumeLayout(false);

		}
		
		protected override void Dispose(bool disposing) {
         if (disposing)
            if (components != null)
               components.Dispose();
         base.Dispose(disposing);
      }

		
	}
}
