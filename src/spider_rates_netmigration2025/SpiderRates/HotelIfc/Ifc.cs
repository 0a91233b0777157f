/*
 * Reads key=value settings from spider.config in the startup folder, builds an OTA hotel rate plan
 * request from them, posts it and turns the reply into a RateCodes XML list. setConfiguration must
 * run before OTA_HotelRatePlanRQ or SendRQandGetRS, because both read the static fields it fills.
 * Other helpers append timestamped log lines and inspect them, drop duplicate XML elements, and
 * write a DataTable as quoted, semicolon-separated CSV. The rest create or fill a dBASE table
 * through the Jet OLE DB provider.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml.Linq;
namespace HotelIfc
{
    public static class Ifc
    {
        /// <summary>
        /// localPath is the startup folder with a trailing backslash, and ifcPath starts equal to
        /// it; the other fields stay null until setConfiguration runs.
        /// </summary>
        public static string localPath = Application.StartupPath + "\\", ifcPath = localPath, server, hotelCode, user, password, oleDb, rates;
        /// <summary>
        /// Re-reads the config file on every access.
        /// </summary>
        public static string dnsTestName => Setting("dnsTestName");

        /// <summary>
        /// Returns the text after the first line starting with "key=", or null when no line
        /// matches; the file must exist or the read throws.
        /// </summary>
        static string Setting(string key) => File.ReadLines(localPath + "spider.config").FirstOrDefault(line => line.StartsWith(key + "="))?.Substring(key.Length + 1);

        public static void setConfiguration() => (server, hotelCode, user, password, oleDb, rates) = (Setting("server"), Setting("hotelCode"), Setting("user"), Setting("password"), Setting("oleDb"), Setting("rates"));

        public static void CloseApplication() => Environment.Exit(0);

        public static bool DnsTestSuc(string name)
        {
            // Any lookup exception, or a lookup that returns no addresses, yields false.
            try { return Dns.GetHostAddresses(name).Any(); } catch { return false; }
        }

        /// <summary>
        /// Creates the folder if it is missing and returns its full path ending in a backslash.
        /// </summary>
        public static string getPath(string path, string folder) => Directory.CreateDirectory(path + folder).FullName + "\\";

        public static void WriteLog(string file, string text) => File.AppendAllLines(file, new[] { DateTime.Now + ", " + text });

        /// <summary>
        /// Checks the second-to-last line, for example "time, OK, done" with statusField 1 and
        /// textField 2 matches status "OK" and text "done"; a file with fewer than two lines gives
        /// false.
        /// </summary>
        public static bool isLogStatus(string status, int statusField, string text, int textField, string file) => File.ReadLines(file).Reverse().ElementAtOrDefault(1)?.Split(',') is string[] fields
            && fields.ElementAtOrDefault(statusField)?.Trim() == status && fields.ElementAtOrDefault(textField)?.Trim() == text;

        /// <summary>
        /// Rewrites the file without its last line.
        /// </summary>
        public static void RSuccessNoResDelLastLog(string status, string text, string file, int field) => File.WriteAllLines(file, File.ReadAllLines(file).Reverse().Skip(1).Reverse());

        public static string OTA_HotelRatePlanRQ() => $"<OTA_HotelRatePlanRQ xmlns='http://www.opentravel.org/OTA/2003/05'><POS><Source><RequestorID ID='{user}' MessagePassword='{password}'/></Source></POS><RatePlans><RatePlan><HotelRef HotelCode='{hotelCode}'/></RatePlan></RatePlans></OTA_HotelRatePlanRQ>";

        public static string SendRQandGetRS(string rq, string url) => new WebClient().UploadString(string.IsNullOrEmpty(server) ? url : server + new Uri(url).PathAndQuery, rq);

        public static string RSSuccess(string rs) => rs.Contains("<Success") ? "Success" : "Error";

        /// <summary>
        /// Drops any text before the first '&lt;' and throws if the reply contains none.
        /// </summary>
        public static string MakeXmlValid(string rs) => rs.Substring(rs.IndexOf('<'));

        /// <summary>
        /// Matches RatePlan elements by local name, so any namespace fits; a missing attribute
        /// gives an empty Code or Name element.
        /// </summary>
        public static string ParseRatePlanXML(string rs) => new XElement("RateCodes", XDocument.Parse(rs).Descendants().Where(element => element.Name.LocalName == "RatePlan")
            .Select(ratePlan => new XElement("RateCode", new XElement("Code", (string)ratePlan.Attribute("RatePlanCode")), new XElement("Name", (string)ratePlan.Attribute("RatePlanName"))))).ToString();

        public static void DeleteDoubleElements(string file)
        {
            var root = XElement.Load(file);
            // Groups children by their serialized text and removes all but the first element of
            // each group.
            root.Elements().GroupBy(element => element.ToString()).SelectMany(equal => equal.Skip(1)).Remove();
            root.Save(file);
        }

        /// <summary>
        /// The first line holds the column names; every value is quoted and separated by
        /// semicolons.
        /// </summary>
        public static void DataTableToCsv(DataTable table, string file) => File.WriteAllLines(file, table.Select().Select(row => row.ItemArray)
            .Prepend(table.Columns.Cast<object>().ToArray()).Select(values => "\"" + string.Join("\";\"", values) + "\""));

        public static string ReplaceQuotes(string csv) => csv.Replace("\"", "");

        public static void CreateDBFTableOleDb(string path) => ExecuteDbf(path, "CREATE TABLE rates_S (Code CHAR(20), Name CHAR(100))");

        /// <summary>
        /// Uses only the first table and opens one connection per row; each row's items fill the
        /// placeholders in order.
        /// </summary>
        public static void DataSetIntoDBF(string path, string table, DataSet dataSet) => Array.ForEach(dataSet.Tables[0].Select(), row => ExecuteDbf(path, "INSERT INTO " + table + " VALUES (?, ?)", row.ItemArray));

        static void ExecuteDbf(string path, string sql, params object[] values)
        {
            // The Data Source is a folder, and each .dbf file in it acts as a table.
            using (var connection = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path + ";Extended Properties=dBASE IV"))
            {
                connection.Open();
                var command = new OleDbCommand(sql, connection);
                // OLE DB parameters bind by position, so the values are applied in array order
                // whatever their name.
                foreach (var value in values) command.Parameters.AddWithValue("?", value);
                command.ExecuteNonQuery();
            }
        }
    }
}
