/*
 * Date frame: a short-format picker that starts at today, whose Value is the picker's text.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace SoldeVio.Pda.Frames
{
  public partial class TfrmDateEdit : CustomFrameUserControl
  {
    public TfrmDateEdit()
    {
      this.InitializeComponent();
      this.edDate.Value = DateTime.Today;
    }

    public override string Value
    {
      get
      {
        return this.edDate.Text;
      }
      set
      {
        // An empty value leaves the picker at its current date and only sets the flag, which
        // LoadFromXml clears before each load.
        if (String.IsNullOrEmpty(value))
        {
          m_bEmptyValueFlag = true;
          return;
        }
        this.edDate.Text = value;
      }
    }

    private bool m_bEmptyValueFlag;


    public override void LoadFromXml(XmlElement element)
    {
      m_bEmptyValueFlag = false;
      base.LoadFromXml(element);
    }

    public override void CheckValue()
    {
      if (this.Required && Helper.IsEmpty(this.edDate.Text)) throw new RequiredValueException(this);
    }
  }
}
