/*
 * An exception that carries a message text along with the CustomFrameUserControl frame it was
 * given.
 */
using System;
using System.Windows.Forms;

namespace SoldeVio.Pda.Frames
{
    public class CheckValueException : Exception
    {
        public CustomFrameUserControl Frame;
        public CheckValueException(string text, CustomFrameUserControl frame)
            : base(text)
        {
            Frame = frame;
        }
    }
}
