/*
 * Free-text frame whose Value is the text box contents, with a password mask and a length limit
 * taken from XML.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace SoldeVio.Pda.Frames
{
  public partial class TfrmEditText : CustomFrameUserControl
  {
    public TfrmEditText()
    {
      InitializeComponent();
    }

    public override string Value
    {
      get
      {
        return edValue.Text;
      }
      set
      {
        this.edValue.Text = value;
      }
    }

    public override void LoadFromXml(XmlElement element)
    {
      base.LoadFromXml(element);

      string passwordChar = element.GetAttribute("passwordChar");
      // Only the first character of passwordChar is used; an empty attribute gives '\0', which
      // turns masking off.
      this.edValue.PasswordChar = passwordChar.Length == 0 ? '\0' : passwordChar[0];
      this.edValue.MaxLength = Helper.ToInt(element.GetAttribute("maxLength"), 32767);
    }

    public override void CheckValue()
    {
      if (this.Required && Helper.IsEmpty(this.edValue.Text))
        throw new RequiredValueException(this);
    }

    private void edValue_GotFocus(object sender, EventArgs e)
    {
      // Selecting all on focus lets a new entry replace the old text.
      this.edValue.SelectAll();
    }
  }
}
