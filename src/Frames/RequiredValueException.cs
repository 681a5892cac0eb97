using System;

namespace SoldeVio.Pda.Frames
{
  /// <summary>
  /// A required field left empty; the message names the field by its caption.
  /// </summary>
  public class RequiredValueException : CheckValueException
  {
    public RequiredValueException(CustomFrameUserControl frame)
      : base(String.Format("Не заполнено поле {0}", frame.Caption), frame)
    {
    }
  }
}
