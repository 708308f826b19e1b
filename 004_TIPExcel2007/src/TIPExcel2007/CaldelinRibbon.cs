/*
 * Handles the Caldelin ribbon's clicks in Excel. Each publish button asks the add-in for the HTML
 * of the whole workbook, the active sheet or the current selection, and hands it with the add-in's
 * name to the publish API. The plain variants send the HTML alone with false as the last argument.
 * The "with original" variants first save through SaveForAttachment, then attach the saved file
 * and pass true. Before that save a confirmation dialog is shown, unless the registry value under
 * Regkey reads "True".
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using Microsoft.Office.Tools.Ribbon;
using Microsoft.Win32;

using Caldelin;
using Caldelin.Config;
using Caldelin.Remote;
using Caldelin.UI;


namespace TIPExcel2007
{
    public partial class CaldelinRibbon
    {
        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER holding the "ShowSaveDialog" flag; it is passed
        /// to the confirmation dialog too.
        /// </summary>
        private string Regkey = ConfigurationManager.TIP3Key + "\\Excel";

        private void CaldelinRibbon_Load(object sender, RibbonUIEventArgs e)
        {

        }
        
        /// <summary>
        /// There is no try/catch here, unlike the with-original handlers, so a failure in
        /// extraction or publishing propagates out of the handler.
        /// </summary>
        private void PubWorkbookSplit_Click(object sender, RibbonControlEventArgs e)
        {
            string html = Globals.ThisAddIn.GetWorkBook(); 

            // Null attachments go with false: nothing was saved, so there is no file to send.
            RemoteManager.GetPublishAPI().FromExcel(Globals.ThisAddIn.Name, html, null, false);

        }
   
        /// <summary>
        /// Order matters here: SaveForAttachment must run before GetWorkBook and before
        /// SaveOrigPath is read, because the attachment path comes from that save.
        /// </summary>
        private void PubWorkbookWithOrig_Click(object sender, RibbonControlEventArgs e)
        {
            RegistryKey currentUserKey = Registry.CurrentUser;
           
            try
            {
                // The key is opened writable. A missing key returns null, which sends the flow to
                // the dialog branch.
                RegistryKey caldelinRegistryKey = currentUserKey.OpenSubKey(Regkey, true);
                
                // Only the exact string "True" skips the dialog. A missing value gives null and
                // fails the test, while a value of another registry type makes the cast throw,
                // which the catch below reports.
                if (caldelinRegistryKey != null && (string)caldelinRegistryKey.GetValue("ShowSaveDialog") == "True") 
                {
                    Globals.ThisAddIn.SaveForAttachment();

                    string html = Globals.ThisAddIn.GetWorkBook();

                    // The attached file is SaveOrigPath with ".xlsx" appended; for example, a
                    // SaveOrigPath of report becomes report.xlsx.
                    string[] attachments = new String[] { Globals.ThisAddIn.SaveOrigPath + ".xlsx" };

                    RemoteManager.GetPublishAPI().FromExcel(Globals.ThisAddIn.Name, html, attachments, true);
                }
                else
                {
                    // The dialog also receives Regkey. Any result other than OK publishes nothing
                    // and skips the save.
                    MessageBoxDontShow msg = new MessageBoxDontShow("TIP is going to save a new vesrion of your current sheet", Regkey);
                    msg.ShowDialog();
                    if (msg.DialogResult == DialogResult.OK)
                    {
                        Globals.ThisAddIn.SaveForAttachment();

                        string html = Globals.ThisAddIn.GetWorkBook();

                        string[] attachments = new String[] { Globals.ThisAddIn.SaveOrigPath + ".xlsx" };

                        RemoteManager.GetPublishAPI().FromExcel(Globals.ThisAddIn.Name, html, attachments, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the registry read, the save, the extraction or the publish is
                // caught here and reported, so it does not escape the ribbon event.
                RuntimeContext.ReportException(ex);
            }
        }
       
        private void PubSheetSplit_Click(object sender, RibbonControlEventArgs e)
        {
            string html = Globals.ThisAddIn.GetSheet();

            // An empty string from GetSheet means no sheet was extracted, and nothing is published.
            if (html != "")
            {
                RemoteManager.GetPublishAPI().FromExcel(Globals.ThisAddIn.Name, html, null, false);
            }

        }
        
        /// <summary>
        /// Same flow as the workbook variant, but the sheet is extracted after the save and
        /// publishing is skipped when the HTML is empty.
        /// </summary>
        private void PubSheetOrig_Click(object sender, RibbonControlEventArgs e)
        {
            RegistryKey currentUserKey = Registry.CurrentUser;
            
            try
            {
                RegistryKey caldelinRegistryKey = currentUserKey.OpenSubKey(Regkey, true);
                
                if (caldelinRegistryKey != null && (string)caldelinRegistryKey.GetValue("ShowSaveDialog") == "True") 
                {
                    Globals.ThisAddIn.SaveForAttachment();

                    string html = Globals.ThisAddIn.GetSheet();

                    // An empty sheet skips publishing even though SaveForAttachment has already
                    // run.
                    if (html != "")
                    {
                        string[] attachments = new String[] { Globals.ThisAddIn.SaveOrigPath + ".xlsx" };

                        RemoteManager.GetPublishAPI().FromExcel(Globals.ThisAddIn.Name, html, attachments, true);
                    }
                }
                else
                {
                    MessageBoxDontShow msg = new MessageBoxDontShow("TIP is going to save a new vesrion of your current sheet", Regkey);
                    msg.ShowDialog();
                    if (msg.DialogResult == DialogResult.OK)
                    {
                        Globals.ThisAddIn.SaveForAttachment();

                        string html = Globals.ThisAddIn.GetSheet();

                        if (html != "")
                        {

                            string[] attachments = new String[] { Globals.ThisAddIn.SaveOrigPath + ".xlsx" };

                            RemoteManager.GetPublishAPI().FromExcel(Globals.ThisAddIn.Name, html, attachments, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RuntimeContext.ReportException(ex);
            }
        }
       
        private void PubSelcSplit_Click(object sender, RibbonControlEventArgs e)
        {
            // Unlike the sheet handlers, the selection HTML is not checked for empty before
            // publishing.
            string html = Globals.ThisAddIn.GetSelection();

            RemoteManager.GetPublishAPI().FromExcel(Globals.ThisAddIn.Name, html, null, false);        
        }
        
        /// <summary>
        /// This is the selection counterpart of the workbook handler. Like PubSelcSplit_Click, it
        /// publishes whatever GetSelection returns, empty or not.
        /// </summary>
        private void PubSelcOrig_Click(object sender, RibbonControlEventArgs e)
        {
            RegistryKey currentUserKey = Registry.CurrentUser;
            
            try
            {
                RegistryKey caldelinRegistryKey = currentUserKey.OpenSubKey(Regkey, true);
                
                if (caldelinRegistryKey != null && (string)caldelinRegistryKey.GetValue("ShowSaveDialog") == "True") 
                {
                    Globals.ThisAddIn.SaveForAttachment();

                    string html = Globals.ThisAddIn.GetSelection();

                    string[] attachments = new String[] { Globals.ThisAddIn.SaveOrigPath + ".xlsx" };

                    RemoteManager.GetPublishAPI().FromExcel(Globals.ThisAddIn.Name, html, attachments, true);
                }
                else
                {
                    MessageBoxDontShow msg = new MessageBoxDontShow("TIP is going to save a new vesrion of your current sheet", Regkey);
                    msg.ShowDialog();
                    if (msg.DialogResult == DialogResult.OK)
                    {

                        Globals.ThisAddIn.SaveForAttachment();

                        string html = Globals.ThisAddIn.GetSelection();

                        string[] attachments = new String[] { Globals.ThisAddIn.SaveOrigPath + ".xlsx" };

                        RemoteManager.GetPublishAPI().FromExcel(Globals.ThisAddIn.Name, html, attachments, true);
                    }
                }
            }
            catch (Exception ex)
            {
                RuntimeContext.ReportException(ex);
            }
        }

        /// <summary>
        /// The publish API owns the settings UI; the ribbon only forwards the click to it.
        /// </summary>
        private void ServerSettings_Click(object sender, RibbonControlEventArgs e)
        {
            RemoteManager.GetPublishAPI().ShowSettings();
        }

        private void CaldelinHomeButton_Click(object sender, RibbonControlEventArgs e)
        {
            // Opened in the browser as the rest of the program opens pages: Mono cannot shell-execute
            // a URL.
            Caldelin.RuntimeContext.LaunchInBrowser(Caldelin.Config.ConfigurationManager.DefaultServer.Configuration.Url);
        }
        
        /// <summary>
        /// The dropdown item repeats the split button's top action by calling its handler, so a
        /// change made there applies to both.
        /// </summary>
        private void PubWorkbook_Click(object sender, RibbonControlEventArgs e)
        {
            PubWorkbookSplit_Click(sender, e);
        }
        
        /// <summary>
        /// Delegates to the split button's handler, so both parts publish the selection the same
        /// way.
        /// </summary>
        private void PubSelc_Click(object sender, RibbonControlEventArgs e)
        {
            PubSelcSplit_Click(sender, e);
        }

        /// <summary>
        /// Delegates to the split button's handler, including its check that skips an empty sheet.
        /// </summary>
        private void PubSheet_Click(object sender, RibbonControlEventArgs e)
        {
            PubSheetSplit_Click(sender, e);
        }
    }

}
