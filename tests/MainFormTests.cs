/*
 * Drives MainForm end to end against a live Firebird database. Each test opens a Terminal with
 * torveria.cfg, changed where the test asks. It pumps the message loop, acts as the user, and
 * checks the screens, the recorded message boxes, the signed-in account and the log. Database
 * state is set and read through SYSDBA statements, and StartWith installs a test procedure as the
 * start procedure by editing the config. The tests share the config file, the log and the
 * database, so they run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using SoldeVio.Pda;
using SoldeVio.Pda.Frames;
using Xunit;

namespace Torveria.Tests
{
  /// <summary>
  /// Each test holds its Terminal in a using block, so the form is closed and the shipped config is
  /// written back even when an assertion fails.
  /// </summary>
  public class MainFormTests
  {
    /// <summary>
    /// Makes a test's own procedure the start procedure: its screen "t" has one field, and body
    /// answers the screen's Next and Back.
    /// </summary>
    private static Action<XmlDocument> StartWith(string name, string body)
    {
      // The procedure answers the first call, where aActionName is NULL, with screen t. That
      // screen's StoredProc names the procedure itself, so Next and Back come back to body. The
      // grant lets the role M_DATATERM execute it.
      Terminal.Sysdba(
        "CREATE OR ALTER PROCEDURE " + name + " (aActionName VARCHAR(31), aResult CHAR(1), aValues BLOB SUB_TYPE TEXT)"
          + " RETURNS (aActionType VARCHAR(31), aParams BLOB SUB_TYPE TEXT) AS BEGIN IF (aActionName IS NULL) THEN"
          + " aParams = '<form name=\"t\" StoredProc=\"" + name + "\"><TfrmEditText name=\"a\"/></form>'; ELSE " + body + " END",
        "GRANT EXECUTE ON PROCEDURE " + name + " TO M_DATATERM");
      // The edit is returned rather than applied, so a caller can combine it with other config
      // edits before Terminal saves.
      return config => config.SelectSingleNode("/torveria/db-config/start-proc-name").InnerText = name;
    }

    private static string SignedInUser()
    {
      // Takes the user of the one attachment made under role M_DATATERM, the program's connection;
      // ExecuteScalar gives the first row's value.
      return ((string)Terminal.Sysdba("SELECT MON$USER FROM MON$ATTACHMENTS WHERE MON$ROLE = 'M_DATATERM'")).Trim();
    }

    [Fact]
    public void Start_ShowsTheStartProceduresScreen()
    {
      using (Terminal t = new Terminal())
      {
        t.WaitForScreen("auth");
        Assert.Equal("Вход:", t.Screen.Caption);
        Assert.Equal(new[] { "username", "password" }, t.Screen.Controls.OfType<CustomFrameUserControl>().Select(f => f.Name));
        // Before anyone signs in, the program is attached as R_GUEST.
        Assert.Equal("R_GUEST", SignedInUser());
        Assert.Empty(t.Boxes);
      }
    }

    [Fact]
    public void Start_WithoutConfig_ShowsTheMessageAndNoScreen()
    {
      // RemoveAll leaves no document element, so Terminal deletes torveria.cfg before the form
      // starts.
      using (Terminal t = new Terminal(config => config.RemoveAll()))
      {
        t.WaitFor(() => t.Boxes.Count > 0);
        // Idle pumps on after the first box, so any second box would also be recorded and make
        // Single fail.
        t.Idle();
        Assert.StartsWith("|Не найден файл конфигурации torveria.cfg.", t.Boxes.Single());
        Assert.True(t.Form.IsDisposed);
      }
    }

    [Fact]
    public void Config_LoadsTheRetryErrorsAroundAnEntryThatIsNoNumber()
    {
      // The list mixes spaces, a non-number, a repeated 5 and a zero.
      using (Terminal t = new Terminal(config =>
        ((XmlElement)config.SelectSingleNode("//retry-errors")).SetAttribute("list", "335544721, 335544726,x,5,5,0")))
      {
        t.WaitForScreen("auth");
        // Only x is reported, and loading still goes on to the auth screen.
        Assert.Equal(new[] { "|В списке ошибок переподключения к БД записано значение x, которое не является числом)" }, t.Boxes);
        // The expected list keeps both large numbers and the first 5, and drops x, the repeated 5
        // and the 0.
        Assert.Equal(new[] { 335544721, 335544726, 5 }, new TorveRiaConfig(Terminal.ConfigPath).RetryErrors);
      }
    }

    [Fact]
    public void Screen_ShowsTheFieldsOfTheAnswer()
    {
      using (Terminal t = new Terminal())
      {
        t.WaitForScreen("auth");
        TfrmEditText user = t.Field<TfrmEditText>("username");
        TfrmEditText password = t.Field<TfrmEditText>("password");
        Assert.True(user.Controls.OfType<Label>().Single().Font.Bold);
        Assert.False(password.Controls.OfType<Label>().Single().Font.Bold);
        Assert.Equal('*', password.Controls.OfType<TextBox>().Single().PasswordChar);
        Assert.True(user.Controls.OfType<TextBox>().Single().Focused);
        Assert.True(password.Top >= user.Bottom);

        FormUserControl signIn = t.Screen;
        t.SignIn();
        // Signing in replaces the old screen and disposes it.
        Assert.True(signIn.IsDisposed);
        TfrmList list = t.Field<TfrmList>("operation");
        ListBox items = list.Controls.OfType<ListBox>().Single();
        Assert.Equal(new object[] { "Приемка", "Отгрузка", "Инвентаризация" }, items.Items.Cast<object>());
        // Checks that the list's own height survived the fitting FormUserControl does before each
        // frame loads.
        Assert.Equal(60, items.Height);
        Assert.Equal("IN", list.Value);
        // Frames are stretched to the screen's client width.
        Assert.Equal(t.Screen.ClientSize.Width, list.Width);
        // The date field starts at today in the short date format.
        Assert.Equal(DateTime.Today.ToShortDateString(), t.Field<TfrmDateEdit>("date").Value);
        Assert.Equal(6, t.Field<TfrmEditText>("quantity").Controls.OfType<TextBox>().Single().MaxLength);
      }
    }

    [Fact]
    public void Next_WithARequiredFieldEmpty_ShowsTheCheckAndSendsNothing()
    {
      using (Terminal t = new Terminal())
      {
        t.WaitForScreen("auth");
        FormUserControl screen = t.Screen;
        t.Fill("password", "operator");
        // Focus is moved off username first, so the check below shows the failed check moving it
        // back.
        t.Field<TfrmEditText>("password").Controls.OfType<TextBox>().Single().Focus();
        // Next checks the frames before sending; the empty username gives a box captioned Данные.
        t.Click("btOk");
        t.Idle();
        Assert.Equal(new[] { "Данные|Не заполнено поле Пользователь:" }, t.Boxes);
        // Nothing was sent, so the same screen stays.
        Assert.Same(screen, t.Screen);
        Assert.True(t.Field<TfrmEditText>("username").ContainsFocus);
      }
    }

    [Fact]
    public void Next_SwitchesToTheAnsweredAccountAndSendsTheValues()
    {
      using (Terminal t = new Terminal())
      {
        t.FillSignIn("operator");
        // Enter in the focused field acts like Next here.
        t.Expect("menu", () => t.Press(Keys.Enter));
        // The answer switches the connection to the entered account.
        Assert.Equal("OPERATOR", SignedInUser());

        t.Fill("operation", "OUT");
        t.Fill("quantity", "5");
        string date = t.Field<TfrmDateEdit>("date").Value;
        t.Expect("done", () => t.Click("btOk"));
        // The done screen carries the sent values back in its fields, so they show what the
        // procedure received.
        Assert.Equal(new[] { "OUT", date, "5" }, new[] { "operation", "date", "quantity" }.Select(f => t.Field<TfrmEditText>(f).Value));
        Assert.Empty(t.Boxes);
      }
    }

    [Fact]
    public void Back_SendsWithoutTheCheck()
    {
      using (Terminal t = new Terminal())
      {
        t.SignIn();
        // The required quantity is empty; Back on the work screen answers with the guest account.
        t.Expect("auth", () => t.Press(Keys.Escape));
        // Back returns the connection to the guest account.
        Assert.Equal("R_GUEST", SignedInUser());
        t.Expect("auth", () => t.Click("btCancel"));
        Assert.Empty(t.Boxes);
      }
    }

    [Fact]
    public void Restart_ShowsTheStartScreenAgain_AndAFailedOneLeavesTheProgramOpen()
    {
      using (Terminal t = new Terminal())
      {
        t.SignIn();
        // Restart reconnects and calls the start procedure again, which lands back on the guest
        // account.
        t.Expect("auth", () => t.Click("btRestart"));
        Assert.Equal("R_GUEST", SignedInUser());
        Assert.Empty(t.Boxes);

        // A wrong password is added to the config, so the next restart cannot connect.
        Terminal.ChangeConfig(config => config.SelectSingleNode("/torveria/db-config").InnerXml += "<user-password>wrong</user-password>");
        t.Click("btRestart");
        t.WaitFor(() => t.Boxes.Count > 0);
        t.Idle();
        Assert.Equal(new[] { "Ошибка|Ошибка базы данных:\nНеверное имя пользователя или пароль" }, t.Boxes);
        // After a failed restart the form stays open, unlike a start without config.
        Assert.True(t.Form.Visible);
      }
    }

    [Fact]
    public void AccountSwitch_Refused_ShowsTheErrorAndSignsInAgain()
    {
      using (Terminal t = new Terminal())
      {
        t.FillSignIn("wrong");
        // The refused switch still ends on a new auth screen.
        t.Expect("auth", () => t.Click("btOk"));
        Assert.Equal(new[] { "Ошибка|Ошибка базы данных:\nНеверное имя пользователя или пароль" }, t.Boxes);
        Assert.Equal("R_GUEST", SignedInUser());
        // The error is also written to the log, read back as code page 1251.
        Assert.Contains("Неверное имя пользователя или пароль", File.ReadAllText(Terminal.LogPath, Encoding.GetEncoding(1251)));
      }
    }

    [Fact]
    public void Retry_ReconnectsWhenTheConnectionIsDropped()
    {
      using (Terminal t = new Terminal())
      {
        t.WaitForScreen("auth");
        // Removing the attachment drops the program's connection from the server side.
        Terminal.Sysdba("DELETE FROM MON$ATTACHMENTS WHERE MON$ROLE = 'M_DATATERM'");
        // Cancel still brings auth with no box, so the call got through after the drop.
        t.Expect("auth", () => t.Click("btCancel"));
        Assert.Empty(t.Boxes);
      }
    }

    [Theory]
    [InlineData("335544517", 3)]
    [InlineData("335544721, 335544726", 1)]
    public void Retry_MakesAtMostThreeAttemptsForAListedErrorAndShowsTheFirst(string retryErrors, int attempts)
    {
      // T_CALLS counts calls of T_FAIL, and each call raises T_FAILED with that count in its
      // message.
      Terminal.Sysdba("CREATE OR ALTER EXCEPTION T_FAILED 'failed'", "CREATE OR ALTER SEQUENCE T_CALLS START WITH 0");
      Action<XmlDocument> start = StartWith("T_FAIL", "EXCEPTION T_FAILED 'attempt ' || GEN_ID(T_CALLS, 1);");
      Terminal.Sysdba("GRANT USAGE ON SEQUENCE T_CALLS TO PROCEDURE T_FAIL", "GRANT USAGE ON EXCEPTION T_FAILED TO PROCEDURE T_FAIL");
      // The sequence may keep counts from earlier runs, so counts are taken relative to before.
      // The first call, with aActionName NULL, does not touch the sequence.
      long before = (long)Terminal.Sysdba("SELECT GEN_ID(T_CALLS, 0) FROM RDB$DATABASE");
      using (Terminal t = new Terminal(config =>
      {
        start(config);
        ((XmlElement)config.SelectSingleNode("//retry-errors")).SetAttribute("list", retryErrors);
      }))
      {
        t.WaitForScreen("t");
        t.Click("btOk");
        t.Idle();
        // With the first list the error is retried, making three calls in all (before + 3). With
        // the second list it is not retried, making one call (before + 1).
        Assert.Equal(before + attempts, (long)Terminal.Sysdba("SELECT GEN_ID(T_CALLS, 0) FROM RDB$DATABASE"));
        // The box shows the first attempt's message, before + 1, not the last one.
        Assert.Contains("attempt " + (before + 1), t.Boxes.Single());
      }
    }

    [Fact]
    public void Answer_Empty_KeepsTheScreen_AndMalformed_IsShownAndLogged()
    {
      // Next, sent as '1', gets broken XML; Back gets NULL.
      using (Terminal t = new Terminal(StartWith("T_BAD", "IF (aResult = '1') THEN aParams = '<form'; ELSE aParams = NULL;")))
      {
        t.WaitForScreen("t");
        FormUserControl screen = t.Screen;
        t.Click("btCancel");
        t.Idle();
        // An empty answer shows nothing and keeps the screen.
        Assert.Empty(t.Boxes);

        t.Click("btOk");
        t.Idle();
        Assert.StartsWith("Неверный ответ|Ошибка в формате XML-документа (", t.Boxes.Single());
        Assert.Same(screen, t.Screen);
        // The log names the screen by its form name.
        Assert.Contains("Форма: t", File.ReadAllText(Terminal.LogPath, Encoding.GetEncoding(1251)));
      }
    }

    [Fact]
    public void UnhandledException_LeavesTheMessageLoopAndIsShownAndLogged()
    {
      // The answer's date value cannot be parsed, so loading screen u throws FormatException.
      using (Terminal t = new Terminal(StartWith("T_UNHANDLED", "aParams = '<form name=\"u\"><TfrmDateEdit name=\"d\" value=\"no date\"/></form>';")))
      {
        t.WaitForScreen("t");
        t.Click("btOk");
        // The exception leaves the message loop and comes out of Idle.
        FormatException ex = Assert.Throws<FormatException>(() => t.Idle());
        // The handler is called by hand with the caught exception, to check what it shows and
        // logs.
        t.Form.OnUnhandledException(AppDomain.CurrentDomain, new UnhandledExceptionEventArgs(ex, true));
        Assert.Equal(new[] { "Ошибка|" + ex.Message }, t.Boxes);
        Assert.Contains(ex.Message, File.ReadAllText(Terminal.LogPath, Encoding.GetEncoding(1251)));
      }
    }
  }
}
