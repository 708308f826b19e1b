// Stands in for Excel loading the add-in TIPExcel2007 and the user clicking on its ribbon: opens
// the workbook in the Excel stand-in, selects SELECTION (an address such as A1:B3) if given,
// starts ThisAddIn, builds CaldelinRibbon and clicks the button named by its control name or label.
// Run as: mono out/ExcelHost.exe WORKBOOK.csv BUTTON [SELECTION]
using System;
using System.Linq;
using System.Reflection;

using Microsoft.Office.Tools.Ribbon;
using TIPExcel2007;

namespace ExcelHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            Application excel = Application.Open(args[0]);
            if (args.Length > 2)
                excel.Window.RangeSelection = excel.Workbook.Sheets[0].get_Range(args[2], Missing.Value);
            new ThisAddIn(new Microsoft.Office.Tools.Factory(), excel);
            CaldelinRibbon ribbon = new CaldelinRibbon();
            ribbon.PerformLoad();
            RibbonButton button = ribbon.Tabs.SelectMany(tab => tab.Groups).SelectMany(group => group.Items)
                .SelectMany(item => item is RibbonSplitButton ? ((RibbonSplitButton)item).Items.Prepend(item) : new[] { item })
                .OfType<RibbonButton>().FirstOrDefault(item => item.Name == args[1] || item.Label == args[1]);
            if (button == null)
            {
                Console.Error.WriteLine("No button " + args[1]);
                return 1;
            }
            button.PerformClick();
            return 0;
        }
    }
}
