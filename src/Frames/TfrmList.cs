/*
 * List frame. Each child item element adds a title to the list box and a value to _values at the
 * same index, so Value maps the selection back to its value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace SoldeVio.Pda.Frames
{
  public partial class TfrmList : CustomFrameUserControl
  {
    public TfrmList()
    {
      InitializeComponent();
    }

    public override string Value
    {
      get
      {
        return lbValue.SelectedIndex < 0 ? String.Empty : _values[lbValue.SelectedIndex];
      }
      set
      {
        // IndexOf gives -1 for an unknown value, which clears the selection.
        this.lbValue.SelectedIndex = _values.IndexOf(value);
      }
    }

    private List<string> _values = new List<string>();

    public override void LoadFromXml(XmlElement element)
    {
      List<string> titles = new List<string>();

      this._values.Clear();
      foreach (XmlElement item in element.SelectNodes("./item"))
      {
        this._values.Add(item.GetAttribute("value"));
        titles.Add(item.GetAttribute("title"));
      }
      this.lbValue.DataSource = titles;

      // Base loading runs after the items are bound, so its value attribute can select an existing
      // item.
      base.LoadFromXml(element);

      int height = Helper.ToInt(element.GetAttribute("Height"), -1);
      if (height > 0)
        this.lbValue.Height = height;
      this.Height = this.lbValue.Bottom;

      // When nothing matched, the first item is selected if there is one.
      if (this.lbValue.SelectedIndex < 0 && this.lbValue.Items.Count > 0)
        this.lbValue.SelectedIndex = 0;
    }

    public override void CheckValue()
    {
      if (this.Required && this.lbValue.SelectedIndex < 0)
        throw new RequiredValueException(this);
    }

  }
}
