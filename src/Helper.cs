using System;
using System.Collections.Generic;
using System.Xml;
using FirebirdSql.Data.FirebirdClient;

namespace SoldeVio.Pda
{
  internal static class Helper
  {
    // Texts of the configured database errors, by error number.
    private static Dictionary<int, string> _errorTexts = new Dictionary<int, string>();

    public static bool IsEmpty(string value)
    {
      return value == null || value.Trim().Length == 0;
    }

    public static string Default(string value, string defaultValue)
    {
      return IsEmpty(value) ? defaultValue : value;
    }

    public static int ToInt(string value, int defaultValue)
    {
      int result;
      return Int32.TryParse(value, out result) ? result : defaultValue;
    }

    /// <summary>
    /// Takes the &lt;error code="..." text="..."/&gt; children of fb-errors in place of the texts
    /// of an earlier load.
    /// </summary>
    public static void LoadErrorCodes(XmlElement element)
    {
      _errorTexts.Clear();
      foreach (XmlElement error in element.SelectNodes("error"))
        _errorTexts[ToInt(error.GetAttribute("code"), 0)] = error.GetAttribute("text");
    }

    /// <summary>
    /// The configured text of the first error that has one, else the server's own message.
    /// </summary>
    public static string GetFbErrorDescription(FbException ex)
    {
      string text;
      foreach (FbError error in ex.Errors)
        if (_errorTexts.TryGetValue(error.Number, out text))
          return text;
      return ex.Message;
    }
  }
}
