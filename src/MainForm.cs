/*
 * Drives a server-scripted screen flow over Firebird. On start it reads torveria.cfg and calls a
 * start stored procedure; each XML reply either replaces the shown FormUserControl or switches the
 * database login. Button and key presses send the frame's values back as a values document through
 * the same procedure call. A non-empty reply is stored in _serverResponse and handed on by posting
 * a window message, so it is acted on after the calling handler returns. Database errors whose
 * codes are listed in the configuration are retried with a fresh connection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Reflection;
using Microsoft.WindowsCE.Forms;
using FirebirdSql.Data.FirebirdClient;
using SoldeVio.Pda.Frames;
using System.Data;

namespace SoldeVio.Pda
{
  public partial class MainForm : Form
  {
    public MainForm()
    {
      InitializeComponent();
      AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);

      // The handler window must exist before PostMessage, which addresses messages to its handle;
      // startup itself runs when the posted WM_APPLICATION_START is processed.
      _msgHandler = new MessageHandler(this);
      PostMessage(WM_APPLICATION_START);
    }

    /// <summary>
    /// Depth-first search for the focused control. Children are checked before their container, the
    /// first hit stops the loop, and the result is null when nothing has focus.
    /// </summary>
    public Control GetActiveControl(System.Collections.IEnumerable controls)
    {
      Control activeControl = null;

      foreach (Control item in controls)
      {
        activeControl = GetActiveControl(item.Controls);
        if (activeControl == null)
          if (item.Focused)
            activeControl = item;
        if (activeControl != null)
          break;
      }

      return activeControl;
    }


    private FormUserControl _mainFrame;
    private string _modulePath;
    private string _userName;
    private string _userPassword;
    private string _databaseName;
    private string _datasourceName;
    private string _startProcName;
    private IList<int> _retry_codes;
    private FbConnection _connection;
    private string _lastValues;
    private string _serverResponse;
    private MessageHandler _msgHandler;
    private Message _lastMessage;

    /// <summary>
    /// Returns false and asks the application to exit when reading the configuration throws. User,
    /// password and start procedure are passed fallback values through Helper.Default.
    /// </summary>
    private bool LoadConfiguration()
    {
      bool success = true;
      _modulePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

      try
      {
        TorveRiaConfig pdaconfig = new TorveRiaConfig(_modulePath + "\\torveria.cfg");

        _datasourceName = pdaconfig.DatabaseServer;
        _databaseName = pdaconfig.DatabaseName;
        _userName = Helper.Default(pdaconfig.UserName, "R_GUEST");
        _userPassword = Helper.Default(pdaconfig.UserPassword, "R_GUEST");

        _startProcName = Helper.Default(pdaconfig.StartStoredProc, "M_DT_LOGIN");
        _retry_codes = pdaconfig.RetryErrors;
      }
      catch
      {
        success = false;
        MessageBox.Show("Не найден файл конфигурации torveria.cfg. Создайте файл конфигурации и установите требуемые параметры подключения.");
        Application.Exit();
      }

      return success;
    }

    public FbConnection Connection
    {
      get
      {
        // A connection that is missing or not open is rebuilt on access.
        if (_connection == null || _connection.State != System.Data.ConnectionState.Open)
          InitializeDBConnection();

        return _connection;
      }
    }

    private string GetConnectionString()
    {
      // Built from the configured server and database and the current credentials, so changing
      // _userName and _userPassword and then reconnecting logs in as another user.
      return String.Format("DataSource={0};port=3050;DataBase={1};user={2};password={3};role=M_DATATERM;dialect=3;Charset=WIN1251;pooling=false",
        _datasourceName, _databaseName, _userName, _userPassword);
    }

    private void InitializeDBConnection()
    {
      string connectionString = GetConnectionString();
      if (!Helper.IsEmpty(connectionString))
      {
        // Any previous connection is closed first, so only one is held.
        CloseConnection();

        _connection = new FbConnection(connectionString);
        _connection.Open();
      }
    }

    private void ReloginDb(XmlElement element)
    {
      string spname = element.GetAttribute("StoredProc");
      string un = element.GetAttribute("username");
      string psw = element.GetAttribute("password");
      ReloginDb(spname, un, psw);
    }

    /// <summary>
    /// Switches to the new credentials and calls the named procedure with the last sent values. If
    /// a Firebird error escapes, the old credentials are restored and the start procedure is rerun;
    /// if that fails too, the application exits.
    /// </summary>
    private void ReloginDb(string spname, string un, string psw)
    {
      string old_un = _userName;
      string old_psw = _userPassword;

      try
      {
        _userName = un;
        _userPassword = psw;
        InitializeDBConnection();

        this.SafeCallServer(spname, "login", FrameResult.Apply, _lastValues);
      }
      catch (FbException ex1)
      {
        ShowFbException(ex1);

        _userName = old_un;
        _userPassword = old_psw;
        try
        {
          InitializeDBConnection();
          this.SafeCallServer(this._startProcName, null, FrameResult.Apply, null);
        }
        catch (Exception ex)
        {
          SaveExceptionLog(ex);
          MessageBox.Show("Невозможно восстановить подключение к серверу под старой учетной записью.");
          Application.Exit();
        }
      }
    }

    private void CloseConnection()
    {
      if (_connection != null)
      {
        _connection.Close();
        _connection = null;
      }
    }

    private void CallServer(string procName, string actionName, FrameResult result, string values)
    {
      // _lastValues is kept before the call so a later relogin can resend the same values.
      _lastValues = values;

      string execResult = ExecuteStoredProc(procName, actionName, result, values);
      // An empty reply leaves the screen as it is; otherwise the reply is processed later through
      // WM_SERVER_RESPONSE.
      if (!Helper.IsEmpty(execResult))
      {
        _serverResponse = execResult;
        PostMessage(MainForm.WM_SERVER_RESPONSE);
      }
    }

    /// <summary>
    /// Makes up to three attempts. After a failure whose error code is in the retry list, the
    /// connection is dropped so the next attempt reopens it. Example: two retryable failures
    /// followed by a success show nothing, while three retryable failures, or any non-retryable
    /// one, show the first error. Non-Firebird exceptions are not caught here.
    /// </summary>
    private void SafeCallServer(string procName, string actionName, FrameResult result, string values)
    {
      int executions = 0;
      bool retry;
      FbException firstEx = null;

      do
      {
        try
        {
          this.CallServer(procName, actionName, result, values);
          retry = false;
        }
        catch (FbException ex)
        {
          if (firstEx == null) firstEx = ex;
          executions++;
          retry = executions < 3
            && IsRetryException(ex);
          if (retry) CloseConnection(); else this.ShowFbException(firstEx);
        }
      } while (retry);
    }

    public string ExecuteStoredProc(string procName, string actionName, FrameResult frameResult, string values)
    {
      using (FbCommand cmd = new FbCommand(procName, Connection))
      {
        cmd.CommandType = CommandType.StoredProcedure;

        FbParameter pActionName = new FbParameter("@aActionName", FbDbType.VarChar, 31);
        pActionName.Value = actionName;
        FbParameter pRuntimeResult = new FbParameter("@aResult", FbDbType.Char, 1);
        pRuntimeResult.Value = frameResult == FrameResult.Apply ? "1" : "0";
        FbParameter pRuntimeValues = new FbParameter("@aValues", FbDbType.Text);
        pRuntimeValues.Value = (values ?? String.Empty).Replace("\r\n", "");

        FbParameter pActionType = new FbParameter("@aActionType", FbDbType.VarChar, 31);
        pActionType.Direction = ParameterDirection.Output;
        FbParameter pParams = new FbParameter("@aParams", FbDbType.Text);
        pParams.Direction = ParameterDirection.Output;

        cmd.Parameters.Add(pActionName);
        cmd.Parameters.Add(pRuntimeResult);
        cmd.Parameters.Add(pRuntimeValues);
        cmd.Parameters.Add(pActionType);
        cmd.Parameters.Add(pParams);
        cmd.ExecuteNonQuery();

        return pParams.Value.ToString();
      }
    }

    protected void PostMessage(int messageId)
    {
      // Messages go to the hidden MessageHandler window, whose WndProc dispatches them.
      _lastMessage = Message.Create(_msgHandler.Hwnd, messageId, IntPtr.Zero, IntPtr.Zero);
      MessageWindow.PostMessage(ref _lastMessage);
    }

    private void SendFrameData(FrameResult frameResult)
    {
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        try
        {
          // Only Apply validates the frame; Cancel sends the current values unchecked.
          if (frameResult == FrameResult.Apply)
            _mainFrame.CheckValue();

          XmlDocument frameData = CreateFrameDocument();
          this.SafeCallServer(_mainFrame.StoredProcName, _mainFrame.Name, frameResult, frameData.OuterXml);
        }
        finally
        {
          Cursor.Current = Cursors.Default;
        }
      }
      catch (CheckValueException ex)
      {
        // A CheckValueException from validation stops the send; its message is shown and focus
        // moves to ex.Frame.
        MessageBox.Show(ex.Message, "Данные", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        ex.Frame.Focus();
      }
    }

    private bool ProcessStoredProcResult()
    {
      bool result = true;
      Cursor.Current = Cursors.WaitCursor;
      try
      {
        try
        {
          XmlDocument document = new XmlDocument();
          document.LoadXml(this._serverResponse);

          XmlElement element = document.DocumentElement;
          // The root element name, compared in lower case, picks the action: form replaces the
          // frame and login reconnects, while any other root is ignored.
          switch (element.Name.ToLower())
          {
            case "form":
              // The old frame is removed and disposed before the new one is built and docked into
              // the panel.
              panelFrame.Controls.Remove(_mainFrame);
              if (_mainFrame != null) _mainFrame.Dispose();
              _mainFrame = LoadFrame(document.DocumentElement);
              panelFrame.Controls.Add(_mainFrame);
              _mainFrame.Focus();
              break;
            case "login":
              ReloginDb(element);
              break;
          }
        }
        catch (XmlException ex)
        {
          // Malformed XML is logged and reported, and the current frame stays.
          SaveExceptionLog(ex);
          MessageBox.Show(String.Format("Ошибка в формате XML-документа ({0})", ex.Message),
            "Неверный ответ", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }
      return result;
    }

    private FormUserControl LoadFrame(XmlElement element)
    {
      FormUserControl frame = new FormUserControl();
      frame.LoadFromXml(element);
      frame.Dock = DockStyle.Fill;
      return frame;
    }

    private XmlDocument CreateFrameDocument()
    {
      XmlDocument document = new XmlDocument();
      document.AppendChild(document.CreateElement("values"));

      _mainFrame.SaveToXml(document.DocumentElement);
      return document;
    }

    private bool IsRetryException(FbException ex)
    {
      bool retry = false;
      // Retries if any error in the exception has a number in the configured list.
      foreach (FbError e in ex.Errors)
        retry |= _retry_codes.Contains(e.Number);
      return retry;
    }

    private void ShowFbException(FbException ex)
    {
      SaveExceptionLog(ex);
      MessageBox.Show(String.Format("Ошибка базы данных:\n{0}", Helper.GetFbErrorDescription(ex)),
        "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
    }

    public void OnUnhandledException(object sender, UnhandledExceptionEventArgs ueargs)
    {
      Exception ex = ueargs.ExceptionObject as Exception;
      SaveExceptionLog(ex);
      MessageBox.Show(ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
    }

    private void SaveExceptionLog(Exception ex)
    {
      // Appends to torveria.log next to the executable, in code page 1251, one block per exception
      // ending in a blank line.
      using (var stream = new FileStream(_modulePath + "\\torveria.log", FileMode.Append))
      {
        using (var writer = new StreamWriter(stream, System.Text.Encoding.GetEncoding(1251)))
        {
          writer.WriteLine("{0} Пользователь: {1}", DateTime.Now, _userName);
          writer.WriteLine("Программа: {0} ({1})", Assembly.GetExecutingAssembly().GetName().CodeBase, "1.0.0.3");
          if (_mainFrame != null) writer.WriteLine("Форма: {0}", _mainFrame.Name);
          writer.WriteLine(ex is FbException ? Helper.GetFbErrorDescription(ex as FbException) : ex.Message);
          writer.WriteLine();
        }
      }
    }

    private void MainForm_Closed(object sender, EventArgs e)
    {
      CloseConnection();
    }

    #region Form callbacks

    private void btOk_Click(object sender, EventArgs e)
    {
      SendFrameData(FrameResult.Apply);
    }

    private void btCancel_Click(object sender, EventArgs e)
    {
      SendFrameData(FrameResult.Cancel);
    }

    private void MainForm_KeyDown(object sender, KeyEventArgs e)
    {
      // Escape and F20 act as Cancel, and Return acts as OK.
      if (e.KeyCode == Keys.Escape)
      {
        this.btCancel_Click(this, EventArgs.Empty);
        e.Handled = true;
      }
      else
        if (e.KeyCode == Keys.F20)
        {
          this.btCancel_Click(this, EventArgs.Empty);
          e.Handled = true;
        }
        else
          if (e.KeyCode == Keys.Return)
          {
            //Для многострочных поля ввода, Enter должен срабатывать по своему прямому назначению
            //В этом случае, выходим из обработчика, не устанавливая свойство Handled.
            TextBox tb = GetActiveControl(this.Controls) as TextBox;
            if (tb != null && tb.Multiline)
              return;

            this.btOk_Click(this, EventArgs.Empty);

            e.Handled = true;
          }
    }

    /// <summary>
    /// Loads the configuration, then calls the start procedure with no action or values. On a start
    /// failure the application exits only when exitOnError is set, and restart passes false.
    /// </summary>
    internal void OnActivateApplication(bool exitOnError)
    {
      if (LoadConfiguration())
      {
        try
        {
          this.CallServer(_startProcName, null, FrameResult.Apply, null);
        }
        catch (FbException ex)
        {
          ShowFbException(ex);
          if (exitOnError)
            Application.Exit();
        }
      }
    }

    #endregion

    #region Message handler

    private class MessageHandler : MessageWindow
    {
      private MainForm _form;

      public MessageHandler(MainForm form)
      {
        _form = form;
      }

      protected override void WndProc(ref Message m)
      {
        // Base processing runs first; the three application messages are then routed to the form,
        // and other messages need nothing more.
        base.WndProc(ref m);
        switch (m.Msg)
        {
          case MainForm.WM_SERVER_RESPONSE:
            _form.ProcessStoredProcResult();
            break;
          case MainForm.WM_APPLICATION_START:
            _form.OnActivateApplication(true);
            break;
          case MainForm.WM_APPLICATION_RESTART:
            _form.OnActivateApplication(false);
            break;
        }
      }
    }

    /// <summary>
    /// Application message IDs start above WM_USER so they do not collide with system messages.
    /// </summary>
    public const int WM_USER = 0x400;
    public const int WM_SERVER_RESPONSE = WM_USER + 1;
    public const int WM_APPLICATION_START = WM_USER + 2;
    public const int WM_APPLICATION_RESTART = WM_USER + 3;

    #endregion

    private void btRestart_Click(object sender, EventArgs e)
    {
      // Restart drops the connection and reruns startup through a posted message, which re-reads
      // the configuration without exiting on a start error.
      this.CloseConnection();
      this.PostMessage(WM_APPLICATION_RESTART);
    }

  }
}
