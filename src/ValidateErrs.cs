using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SchemaMaker
{
	/// <summary>
	/// Modal window that lists XML schema validation messages. The caller fills tbErrs itself,
	/// which is why the box is public.
	/// </summary>
	public class ValidateErrs : Form
	{
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.TextBox tbErrs;
		
		public ValidateErrs()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Only dispose managed components on an explicit Dispose, not when finalizing.
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			tbErrs = new System.Windows.Forms.TextBox();
			SuspendLayout();
			// 
			// tbErrs
			// 
			tbErrs.Dock = System.Windows.Forms.DockStyle.Fill;
			tbErrs.Location = new System.Drawing.Point(0, 0);
			tbErrs.Multiline = true;
			tbErrs.Name = "tbErrs";
			tbErrs.Size = new System.Drawing.Size(605, 414);
			tbErrs.TabIndex = 0;
			// 
			// ValidateErrs
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(605, 414);
			Controls.Add(tbErrs);
			Name = "ValidateErrs";
			Text = "Проверка XML";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
