using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SoldeVio.Pda.Frames
{
  partial class TfrmEditText
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private TextBox edValue;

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
      this.edValue = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // edValue
      // 
      this.edValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.edValue.Location = new System.Drawing.Point(0, 17);
      this.edValue.Name = "edValue";
      this.edValue.Size = new System.Drawing.Size(213, 23);
      this.edValue.TabIndex = 2;
      this.edValue.Text = "textBox1";
      this.edValue.GotFocus += new System.EventHandler(this.edValue_GotFocus);
      // 
      // TfrmEditText
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Controls.Add(this.edValue);
      this.Name = "TfrmEditText";
      this.Size = new System.Drawing.Size(213, 40);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
