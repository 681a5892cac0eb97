using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace SoldeVio.Pda.Frames
{
  /// <summary>
  /// A screen from the server: the title line and one frame for each field element, one below the
  /// other.
  /// </summary>
  public class FormUserControl : CustomFrameUserControl
  {
    private string _storedProcName;
    private List<CustomFrameUserControl> _frames = new List<CustomFrameUserControl>();

    public FormUserControl()
    {
      this.AutoScroll = true;
    }

    /// <summary>
    /// The procedure that receives this screen's values.
    /// </summary>
    public string StoredProcName
    {
      get { return _storedProcName; }
    }

    public override void LoadFromXml(XmlElement element)
    {
      base.LoadFromXml(element);
      _storedProcName = element.GetAttribute("StoredProc");

      int top = llInfo.Bottom;
      foreach (XmlElement child in element.SelectNodes("*"))
      {
        CustomFrameUserControl frame = CreateFrame(child.Name);
        if (frame == null)
          continue;
        // Fitted before the load, so a frame that sets its own height there (TfrmList) keeps it.
        frame.FitFrameHeight();
        frame.LoadFromXml(child);
        frame.SetBounds(0, top, this.ClientSize.Width, frame.Height);
        frame.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        frame.TabIndex = _frames.Count;
        this.Controls.Add(frame);
        _frames.Add(frame);
        top = frame.Bottom;
      }
    }

    /// <summary>
    /// The frame for a field element, by its name in any case; null for other elements.
    /// </summary>
    private static CustomFrameUserControl CreateFrame(string elementName)
    {
      switch (elementName.ToLower())
      {
        case "tfrmedittext":
          return new TfrmEditText();
        case "tfrmdateedit":
          return new TfrmDateEdit();
        case "tfrmlist":
          return new TfrmList();
      }
      return null;
    }

    public override void SaveToXml(XmlElement root)
    {
      foreach (CustomFrameUserControl frame in _frames)
        frame.SaveToXml(root);
    }

    public override void CheckValue()
    {
      foreach (CustomFrameUserControl frame in _frames)
        frame.CheckValue();
    }
  }
}
