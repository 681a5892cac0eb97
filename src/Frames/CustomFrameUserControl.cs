/*
 * Base for labelled input frames. A top-docked label holds the caption, and subclasses put an
 * editor under it and override Value, LoadFromXml and CheckValue. A frame is filled from an XML
 * element and writes its Value back as one attribute named after the frame.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Xml;

namespace SoldeVio.Pda.Frames
{
  public partial class CustomFrameUserControl : UserControl
  {
    private bool _required;
    private bool _visibleCaption = true;

    public CustomFrameUserControl()
    {
      InitializeComponent();
      this.TabStop = true;
    }

    public virtual string Caption
    {
      get
      {
        return llInfo.Text;
      }
      set
      {
        // A colon is added only to a non-empty caption, so the getter returns the caption with
        // that colon.
        if (!Helper.IsEmpty(value)) value += ":";
        llInfo.Text = value;
      }
    }

    public bool VisibleCaption
    {
      get
      {
        return _visibleCaption;
      }
      set
      {
        _visibleCaption = value;
        llInfo.Visible = value;
      }
    }

    public virtual bool Required
    {
      get
      {
        return _required;
      }
      set
      {
        _required = value;
        // Required is shown by rebuilding the label font in bold.
        llInfo.Font = new Font(llInfo.Font.Name, llInfo.Font.Size, value ? FontStyle.Bold : FontStyle.Regular);
      }
    }

    public virtual string Value
    {
      get
      {
        return String.Empty;
      }
      set
      {
      }
    }

    public virtual void LoadFromXml(XmlElement element)
    {
      this.Name = element.GetAttribute("name");
      this.Required = element.GetAttribute("required") == "1";
      this.Caption = element.GetAttribute("Caption");
      this.Value = element.GetAttribute("value");
    }

    public virtual void SaveToXml(XmlElement root)
    {
      // Frames with the same Name write the same attribute, so the last one written wins.
      root.SetAttribute(this.Name, this.Value);
    }

    public virtual void CheckValue()
    {}

    public virtual void FitFrameHeight()
    {
      var maxBottom = -1;
      foreach (Control control in this.Controls)
        if (control.Bottom > maxBottom) maxBottom = control.Bottom;
      this.Height = maxBottom + 1;
    }
  }
}
