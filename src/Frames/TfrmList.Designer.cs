using System.ComponentModel;
using System.Windows.Forms;

namespace SoldeVio.Pda.Frames
{
  partial class TfrmList
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private ListBox lbValue;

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
      this.lbValue = new System.Windows.Forms.ListBox();
      this.SuspendLayout();
      // 
      // lbValue
      // 
      this.lbValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.lbValue.Location = new System.Drawing.Point(0, 17);
      this.lbValue.Name = "lbValue";
      this.lbValue.Size = new System.Drawing.Size(210, 130);
      this.lbValue.TabIndex = 2;
      // 
      // TfrmList
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Controls.Add(this.lbValue);
      this.Controls.Add(this.llInfo);
      this.Name = "TfrmList";
      this.Size = new System.Drawing.Size(210, 150);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
