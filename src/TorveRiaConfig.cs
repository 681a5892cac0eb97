/*
 * Loads an XML configuration file once at construction and exposes values read from it. The string
 * properties run a fixed XPath query under /torveria/db-config on every access, so nothing is
 * cached. If /torveria/fb-errors exists, it is handed to Helper.LoadErrorCodes, and its
 * retry-errors list is parsed into a deduplicated set of positive integer codes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;

namespace SoldeVio.Pda
{
    /// <summary>
    /// Класс, инкапсулирующий конфигурацию системы. 
    /// </summary>
    internal class TorveRiaConfig
    {
        private XmlDocument _document;

        private IList<int> _retry_errors = new List<int>();

        public TorveRiaConfig(String fileName)
        {
            _document = new XmlDocument();
            // XmlDocument.Load throws on an unreadable or malformed file, and the constructor lets
            // that exception propagate.
            _document.Load(fileName);

            // Without this element, Helper is not called and RetryErrors stays empty.
            XmlElement el = _document.SelectSingleNode("/torveria/fb-errors") as XmlElement;
            if (el != null)
            {
                Helper.LoadErrorCodes(el);
                LoadRetryErrorCodes(el);
            }
        }

        private void LoadRetryErrorCodes(XmlElement el)
        {
            _retry_errors.Clear();
             XmlElement e = el.SelectSingleNode("retry-errors") as XmlElement;
             if (e != null)
             {
                 // GetAttribute returns an empty string if "list" is absent, so Split yields one
                 // empty entry, its conversion fails and the message box appears.
                 string list = e.GetAttribute("list");
                 int value_int;
                 foreach (string value in list.Split(','))
                 {
                     try
                     {
                         // For "5, 7,7,-2", the codes 5 and 7 are kept. The repeated 7 and the
                         // non-positive -2 are dropped silently. A non-numeric entry shows one
                         // message box and parsing continues with the next entry.
                         value_int = Convert.ToInt32(value.Trim());
                         if (value_int > 0 && !(_retry_errors.Contains(value_int)))
                             _retry_errors.Add(value_int);
                     }
                     catch
                     {
                         MessageBox.Show(String.Format("В списке ошибок переподключения к БД записано значение {0}, которое не является числом)",
                             value));
                     }
                 }
             }
        }

        /// <summary>
        /// Возвращает список ошибок, приводящих к переподключению к серверу, только для БД.
        /// </summary>
        public IList<int> RetryErrors
        {
            // This is the internal list itself, so changes made by callers affect this instance.
            get { return _retry_errors; }
        }

        /// <summary>
        /// Возвращает имя сервера БД.
        /// </summary>
        public String DatabaseServer
        {
            get { return GetTextElementValue("/torveria/db-config/server"); }
        }

        /// <summary>
        /// Возвращает имя базы данных.
        /// </summary>
        public String DatabaseName
        {
            get { return GetTextElementValue("/torveria/db-config/database"); }
        }

        /// <summary>
        /// Возвращает имя юзера.
        /// </summary>
        public String UserName
        {
            get { return GetTextElementValue("/torveria/db-config/user-name"); }
        }

        /// <summary>
        /// Возвращает пароль юзера.
        /// </summary>
        public String UserPassword
        {
            get { return GetTextElementValue("/torveria/db-config/user-password"); }
        }

        /// <summary>
        /// Возвращает имя стартовой процедуры.
        /// </summary>
        public String StartStoredProc
        {
            get { return GetTextElementValue("/torveria/db-config/start-proc-name"); }
        }

        /// <summary>
        /// A missing element yields an empty string rather than null. InnerText joins all
        /// descendant text.
        /// </summary>
        private String GetTextElementValue(String nodeName)
        {
            XmlElement l_element = _document.SelectSingleNode(nodeName) as XmlElement;
            if (l_element == null)
            {
                return String.Empty;
            }
            return l_element.InnerText;
        }
    }
}
