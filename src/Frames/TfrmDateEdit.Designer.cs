using System.ComponentModel;
using System.Windows.Forms;

namespace SoldeVio.Pda.Frames
{
  partial class TfrmDateEdit
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private DateTimePicker edDate;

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
      this.edDate = new System.Windows.Forms.DateTimePicker();
      this.SuspendLayout();

      // 
      // edDate
      // 
      this.edDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.edDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.edDate.Location = new System.Drawing.Point(0, 17);
      this.edDate.Name = "edDate";
      this.edDate.Size = new System.Drawing.Size(210, 24);
      this.edDate.TabIndex = 3;

      // 
      // TfrmDateEdit
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Controls.Add(this.edDate);
      this.Name = "TfrmDateEdit";
      this.Size = new System.Drawing.Size(210, 40);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
