using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsCE.Forms;

namespace SoldeVio.Pda
{
  partial class MainForm
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private Panel panelButton;
    private Button btCancel;
    private Button btOk;
    private Panel panelFrame;
    private Button btRestart;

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

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.panelButton = new System.Windows.Forms.Panel();
      this.btRestart = new System.Windows.Forms.Button();
      this.btCancel = new System.Windows.Forms.Button();
      this.btOk = new System.Windows.Forms.Button();
      this.panelFrame = new System.Windows.Forms.Panel();
      this.panelButton.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelButton
      // 
      this.panelButton.Controls.Add(this.btRestart);
      this.panelButton.Controls.Add(this.btCancel);
      this.panelButton.Controls.Add(this.btOk);
      this.panelButton.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panelButton.Location = new System.Drawing.Point(0, 419);
      this.panelButton.Name = "panelButton";
      this.panelButton.Size = new System.Drawing.Size(638, 36);
      // 
      // btRestart
      // 
      this.btRestart.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
      this.btRestart.Location = new System.Drawing.Point(8, 9);
      this.btRestart.Name = "btRestart";
      this.btRestart.Size = new System.Drawing.Size(77, 24);
      this.btRestart.TabIndex = 2;
      this.btRestart.Text = "Завершить";
      this.btRestart.Click += new System.EventHandler(this.btRestart_Click);
      // 
      // btCancel
      // 
      this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
      this.btCancel.Location = new System.Drawing.Point(505, 9);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(61, 24);
      this.btCancel.TabIndex = 0;
      this.btCancel.Text = "< Назад";
      this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
      // 
      // btOk
      // 
      this.btOk.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
      this.btOk.Location = new System.Drawing.Point(572, 9);
      this.btOk.Name = "btOk";
      this.btOk.Size = new System.Drawing.Size(63, 24);
      this.btOk.TabIndex = 1;
      this.btOk.Text = "Далее >";
      this.btOk.Click += new System.EventHandler(this.btOk_Click);
      // 
      // panelFrame
      // 
      this.panelFrame.AutoScroll = true;
      this.panelFrame.AutoScrollMargin = new System.Drawing.Size(5, 5);
      this.panelFrame.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelFrame.Location = new System.Drawing.Point(0, 0);
      this.panelFrame.Name = "panelFrame";
      this.panelFrame.Size = new System.Drawing.Size(638, 419);
      // 
      // MainForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoScroll = true;
      this.ClientSize = new System.Drawing.Size(638, 455);
      this.Controls.Add(this.panelFrame);
      this.Controls.Add(this.panelButton);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.KeyPreview = true;
      this.MinimizeBox = false;
      this.Name = "MainForm";
      this.Text = "Мобильный оператор";
      this.TopMost = true;
      this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
      this.Closed += new System.EventHandler(this.MainForm_Closed);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
      this.panelButton.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion
  }
}
