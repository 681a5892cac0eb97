// Stand-in for MessageWindow of Microsoft.WindowsCE.Forms, the Compact Framework's device library,
// which the desktop lacks: a hidden control whose handle receives posted messages. A timer hands
// them to WndProc from the message loop in the order posted, so that an exception there goes on
// as unhandled.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
  public class MessageWindow
  {
    private Receiver _receiver;

    public MessageWindow()
    {
      _receiver = new Receiver(this);
    }

    public IntPtr Hwnd
    {
      get { return _receiver.Handle; }
    }

    protected virtual void WndProc(ref Message m)
    {
    }

    public static void PostMessage(ref Message m)
    {
      Receiver receiver = (Receiver)Control.FromHandle(m.HWnd);
      receiver.Posted.Enqueue(m);
      receiver.Timer.Start();
    }

    private class Receiver : Control
    {
      public readonly Queue<Message> Posted = new Queue<Message>();
      public readonly Timer Timer = new Timer();

      public Receiver(MessageWindow window)
      {
        Visible = false;
        CreateHandle();
        Timer.Interval = 1;
        Timer.Tick += delegate
        {
          Message m = Posted.Dequeue();
          if (Posted.Count == 0)
            Timer.Stop();
          window.WndProc(ref m);
        };
      }
    }
  }
}
