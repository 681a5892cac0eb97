using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace SoldeVio.Pda.Frames
{
  partial class CustomFrameUserControl
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    protected Label llInfo;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.llInfo = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // llInfo
      // 
      this.llInfo.Dock = System.Windows.Forms.DockStyle.Top;
      this.llInfo.Location = new System.Drawing.Point(0, 0);
      this.llInfo.Name = "llInfo";
      this.llInfo.Size = new System.Drawing.Size(210, 16);
      this.llInfo.Text = "Метка";
      // 
      // CustomFrameUserControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Controls.Add(this.llInfo);
      this.Name = "CustomFrameUserControl";
      this.Size = new System.Drawing.Size(210, 100);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
