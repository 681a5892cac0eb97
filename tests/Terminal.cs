using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using FirebirdSql.Data.FirebirdClient;
using SoldeVio.Pda;
using SoldeVio.Pda.Frames;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torveria.Tests
{
  /// <summary>
  /// MainForm as Program starts it, beside the program's torveria.cfg (changed for the test where
  /// it asks, restored after). The test pumps the message loop; each message box that comes up is
  /// recorded as "caption|text" and closed.
  /// </summary>
  sealed class Terminal : IDisposable
  {
    public static readonly string Dir = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
    public static readonly string ConfigPath = Path.Combine(Dir, "torveria.cfg");
    public static readonly string LogPath = Path.Combine(Dir, "torveria.log");

    public readonly MainForm Form;
    public readonly List<string> Boxes = new List<string>();
    private readonly string _shippedConfig = File.ReadAllText(ConfigPath);
    private readonly System.Windows.Forms.Timer _closer = new System.Windows.Forms.Timer { Interval = 50 };

    public Terminal(Action<XmlDocument> changeConfig = null)
    {
      if (changeConfig != null)
        ChangeConfig(changeConfig);
      File.Delete(LogPath);
      _closer.Tick += delegate { CloseBoxes(); };
      _closer.Start();
      Form = new MainForm();
      Form.Show();
    }

    public static void ChangeConfig(Action<XmlDocument> change)
    {
      XmlDocument config = new XmlDocument();
      config.Load(ConfigPath);
      change(config);
      // A config emptied by the test is no config at all.
      if (config.DocumentElement == null)
        File.Delete(ConfigPath);
      else
        config.Save(ConfigPath);
    }

    private void CloseBoxes()
    {
      foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
      {
        FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
        Boxes.Add(box.Text + "|" + text.GetValue(box));
        box.Close();
      }
    }

    public FormUserControl Screen
    {
      get { return Form.Controls.Find("panelFrame", false)[0].Controls.OfType<FormUserControl>().FirstOrDefault(); }
    }

    public T Field<T>(string name) where T : Control
    {
      return (T)Screen.Controls.Find(name, true).Single();
    }

    /// <summary>
    /// Pumps the message loop until the condition holds; fails after 20 s.
    /// </summary>
    public void WaitFor(Func<bool> condition)
    {
      DateTime end = DateTime.Now.AddSeconds(20);
      while (!condition())
      {
        Assert.True(DateTime.Now < end, "timed out; boxes: " + String.Join(" ", Boxes));
        Application.DoEvents();
        Thread.Sleep(10);
      }
    }

    public void WaitForScreen(string name)
    {
      WaitFor(() => Screen != null && Screen.Name == name);
    }

    /// <summary>
    /// Does what the user does, then waits for the new screen that the server answers with.
    /// </summary>
    public void Expect(string name, Action action)
    {
      FormUserControl old = Screen;
      action();
      WaitFor(() => Screen != old && Screen != null && Screen.Name == name);
    }

    public void Click(string button)
    {
      ((Button)Form.Controls.Find(button, true).Single()).PerformClick();
    }

    /// <summary>
    /// A key pressed in the focused control, the way the message loop hands it on.
    /// </summary>
    public void Press(Keys key)
    {
      Control focused = Form.GetActiveControl(Form.Controls);
      Message keyDown = Message.Create(focused.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
      if (!focused.PreProcessMessage(ref keyDown))
        focused.WindowTarget.OnMessage(ref keyDown);
    }

    public void Fill(string field, string value)
    {
      Field<CustomFrameUserControl>(field).Value = value;
    }

    /// <summary>
    /// Fills the sign-in screen for the second account.
    /// </summary>
    public void FillSignIn(string password)
    {
      WaitForScreen("auth");
      Fill("username", "OPERATOR");
      Fill("password", password);
    }

    public void SignIn()
    {
      FillSignIn("operator");
      Expect("menu", () => Click("btOk"));
    }

    /// <summary>
    /// Pumps the message loop for a while, for what should not happen.
    /// </summary>
    public void Idle()
    {
      DateTime end = DateTime.Now.AddSeconds(1);
      WaitFor(() => DateTime.Now >= end);
    }

    /// <summary>
    /// Runs statements as SYSDBA on the database that torveria.cfg names; the last one's first
    /// value is returned.
    /// </summary>
    public static object Sysdba(params string[] statements)
    {
      XmlDocument config = new XmlDocument();
      config.Load(ConfigPath);
      string password = File.ReadAllLines("/etc/firebird/3.0/SYSDBA.password")
        .Single(l => l.StartsWith("ISC_PASSWORD=")).Substring(13).Trim('"');
      FbConnectionStringBuilder connection = new FbConnectionStringBuilder();
      connection.DataSource = config.SelectSingleNode("/torveria/db-config/server").InnerText;
      connection.Database = config.SelectSingleNode("/torveria/db-config/database").InnerText;
      connection.UserID = "SYSDBA";
      connection.Password = password;
      connection.Pooling = false;
      using (FbConnection db = new FbConnection(connection.ToString()))
      {
        db.Open();
        object result = null;
        foreach (string statement in statements)
          using (FbCommand command = new FbCommand(statement, db))
            result = command.ExecuteScalar();
        return result;
      }
    }

    public void Dispose()
    {
      _closer.Dispose();
      Form.Close();
      Form.Dispose();
      File.WriteAllText(ConfigPath, _shippedConfig);
    }
  }
}
