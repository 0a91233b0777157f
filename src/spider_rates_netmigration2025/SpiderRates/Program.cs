/*
 * Main checks for spider.config in the startup folder and runs a DNS test through Ifc. If both
 * pass, it loads the configuration and calls Start. Start posts an OTA rate plan request to the
 * Hotel-Spider endpoint. On a "Success" result it writes RateCodeInfo.xml, reads it into a DataSet
 * and exports the first table to rates_S.csv, and also to rates_S.dbf when the oleDb and rates
 * flags are both "T". RateCodeOK.dat marks success and is deleted on failure, and each outcome
 * shows a message box and calls Ifc.CloseApplication.
 */
using HotelIfc;
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;
namespace SpiderRates
{
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The config is looked up in the executable's startup folder, not the current working
            // directory.
            if(!File.Exists(Application.StartupPath + "\\spider.config")){
                MessageBox.Show("Die Datei 'spider.config' wurde nicht gefunden. Ratecodes konnten nicht geladen werden. Bitte wenden sie sich an den Support.", "Hotel-Spider - Fehlermeldung!");
                Ifc.CloseApplication();
            }else{

            if (Ifc.DnsTestSuc(Ifc.dnsTestName)){
                // Configuration is loaded only after the DNS test passes, and Start depends on the
                // settings loaded here.
                Ifc.setConfiguration();
                Start();
            }else{

            // The log file lives in the LOG subfolder resolved from Ifc.localPath.
            string lp = Ifc.getPath(Ifc.localPath, "LOG") + "spider.Log";
            Ifc.WriteLog(lp, "Error, Keine Internetverbindung.");
            if (Ifc.isLogStatus("Error", 1, "Keine Internetverbindung.", 2, lp))
            {
                Ifc.RSuccessNoResDelLastLog("Error", "Keine Internetverbindung.", lp, 2);
            }

            MessageBox.Show("Sie haben zur Zeit keine Internetverbindung. Überprüfen sie bitte ihren Internetanschluss.","Hotel-Spider");
            Ifc.CloseApplication();

            }}

            // Form1 is run only after the startup branches above have returned.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }

        public static void Start(){

            string localPath = Ifc.getPath(Ifc.localPath, "LOG");

            string httpResponse = Ifc.SendRQandGetRS(Ifc.OTA_HotelRatePlanRQ(), "https://extranet.hotel-spider.com/shared/ota/2009A/OTA_HotelRatePlan.php");

            // The comparison is exact and case-sensitive, so any other result string takes the
            // failure branch.
            if (Ifc.RSSuccess(httpResponse).Equals("Success"))
            {
                // The response goes through MakeXmlValid before ParseRatePlanXML, and the parsed
                // output is deduplicated in the file itself before being read into the DataSet.
                httpResponse = Ifc.MakeXmlValid(httpResponse);
                System.IO.File.WriteAllText(Ifc.ifcPath + "RateCodeInfo.xml", Ifc.ParseRatePlanXML(httpResponse));
                Ifc.DeleteDoubleElements(Ifc.ifcPath + "RateCodeInfo.xml");

                DataSet newDataSet = new DataSet();
                newDataSet.ReadXml(Ifc.ifcPath + "RateCodeInfo.xml");

                // Both flags must equal "T" exactly; "t" or any other value gives a CSV-only
                // export.
                if (Ifc.oleDb.Equals("T") && Ifc.rates.Equals("T")){
                     // Any old rates_S.dbf is removed first, so CreateDBFTableOleDb never runs
                     // against an existing file.
                     if (File.Exists(localPath + "rates_S.dbf"))
                        {
                            File.Delete(localPath + "rates_S.dbf");
                        }
                Ifc.CreateDBFTableOleDb(localPath);
                Ifc.DataSetIntoDBF(localPath, "rates_S", newDataSet);
                // Only Tables[0] is exported, and in both branches the CSV is written, read back
                // and rewritten with ReplaceQuotes applied.
                Ifc.DataTableToCsv(newDataSet.Tables[0], localPath + "rates_S.csv");
                string csvString = System.IO.File.ReadAllText(localPath + "rates_S.csv");
                System.IO.File.WriteAllText(localPath + "rates_S.csv", Ifc.ReplaceQuotes(csvString));
                }else{
                    Ifc.DataTableToCsv(newDataSet.Tables[0], localPath + "rates_S.csv");
                    string csvString = System.IO.File.ReadAllText(localPath + "rates_S.csv");
                    System.IO.File.WriteAllText(localPath + "rates_S.csv", Ifc.ReplaceQuotes(csvString));
                }
                
                System.IO.File.WriteAllText(localPath + "RateCodeOK.dat", "Die Hotel-Spider Schnittstelle hat erfolgreich die Preiscodes aktuallisiert.");
            }
            else
            {
                // File.Delete raises no error when the marker file is absent.
                System.IO.File.Delete(localPath + "RateCodeOK.dat");
                MessageBox.Show("Ratecodes konnten nicht geladen werden.", "Hotel-Spider - Fehlermeldung!");
                Ifc.CloseApplication();
            }

            MessageBox.Show("Ratecodes wurden geladen.", "Hotel-Spider");
            Ifc.CloseApplication();

        }
    }
}
