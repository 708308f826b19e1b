namespace TIPExcel2007
{
    public partial class CaldelinRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        private System.ComponentModel.IContainer components = null;

        public CaldelinRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tab1 = this.Factory.CreateRibbonTab();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.CaldelinHomeButton = this.Factory.CreateRibbonButton();
            this.separator1 = this.Factory.CreateRibbonSeparator();
            this.PubWorkbookSplit = this.Factory.CreateRibbonSplitButton();
            this.PubWorkbook = this.Factory.CreateRibbonButton();
            this.PubWorkbookOrigSplit = this.Factory.CreateRibbonButton();
            this.PubSheetSplit = this.Factory.CreateRibbonSplitButton();
            this.PubSheet = this.Factory.CreateRibbonButton();
            this.PubSheetOrig = this.Factory.CreateRibbonButton();
            this.PubSelcSplit = this.Factory.CreateRibbonSplitButton();
            this.PubSelc = this.Factory.CreateRibbonButton();
            this.PubSelcOrig = this.Factory.CreateRibbonButton();
            this.separator2 = this.Factory.CreateRibbonSeparator();
            this.ServerSettings = this.Factory.CreateRibbonButton();
            this.tab1.SuspendLayout();
            this.group1.SuspendLayout();
            // 
            // tab1
            // 
            this.tab1.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tab1.Groups.Add(this.group1);
            this.tab1.Label = "Caldelin";
            this.tab1.Name = "tab1";
            // 
            // group1
            // 
            this.group1.Items.Add(this.CaldelinHomeButton);
            this.group1.Items.Add(this.separator1);
            this.group1.Items.Add(this.PubWorkbookSplit);
            this.group1.Items.Add(this.PubSheetSplit);
            this.group1.Items.Add(this.PubSelcSplit);
            this.group1.Items.Add(this.separator2);
            this.group1.Items.Add(this.ServerSettings);
            this.group1.Name = "group1";
            // 
            // CaldelinHomeButton
            // 
            this.CaldelinHomeButton.Image = global::TIPExcel2007.Properties.Resources.CaldelinSquare;
            this.CaldelinHomeButton.Label = "Dashboard";
            this.CaldelinHomeButton.Name = "CaldelinHomeButton";
            this.CaldelinHomeButton.ScreenTip = "Opens your Caldelin homepage in your default browser";
            this.CaldelinHomeButton.ShowImage = true;
            this.CaldelinHomeButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.CaldelinHomeButton_Click);
            // 
            // separator1
            // 
            this.separator1.Name = "separator1";
            // 
            // PubWorkbookSplit
            // 
            this.PubWorkbookSplit.Image = global::TIPExcel2007.Properties.Resources.PublishWorkbook;
            this.PubWorkbookSplit.Items.Add(this.PubWorkbook);
            this.PubWorkbookSplit.Items.Add(this.PubWorkbookOrigSplit);
            this.PubWorkbookSplit.Label = "Publish Workbook";
            this.PubWorkbookSplit.Name = "PubWorkbookSplit";
            this.PubWorkbookSplit.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PubWorkbookSplit_Click);
            // 
            // PubWorkbook
            // 
            this.PubWorkbook.Image = global::TIPExcel2007.Properties.Resources.PublishWorkbook;
            this.PubWorkbook.Label = "Publish Workbook";
            this.PubWorkbook.Name = "PubWorkbook";
            this.PubWorkbook.ShowImage = true;
            this.PubWorkbook.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PubWorkbook_Click);
            // 
            // PubWorkbookOrigSplit
            // 
            this.PubWorkbookOrigSplit.Image = global::TIPExcel2007.Properties.Resources.PublishWorkbookWithSelection;
            this.PubWorkbookOrigSplit.Label = "Publish Workbook with Original";
            this.PubWorkbookOrigSplit.Name = "PubWorkbookOrigSplit";
            this.PubWorkbookOrigSplit.ShowImage = true;
            this.PubWorkbookOrigSplit.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PubWorkbookWithOrig_Click);
            // 
            // PubSheetSplit
            // 
            this.PubSheetSplit.Image = global::TIPExcel2007.Properties.Resources.PublishSheet;
            this.PubSheetSplit.Items.Add(this.PubSheet);
            this.PubSheetSplit.Items.Add(this.PubSheetOrig);
            this.PubSheetSplit.Label = "Publish Sheet";
            this.PubSheetSplit.Name = "PubSheetSplit";
            this.PubSheetSplit.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PubSheetSplit_Click);
            // 
            // PubSheet
            // 
            this.PubSheet.Image = global::TIPExcel2007.Properties.Resources.PublishSheet;
            this.PubSheet.Label = "Publish Sheet";
            this.PubSheet.Name = "PubSheet";
            this.PubSheet.ShowImage = true;
            this.PubSheet.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PubSheet_Click);
            // 
            // PubSheetOrig
            // 
            this.PubSheetOrig.Image = global::TIPExcel2007.Properties.Resources.PublishSheetWithOriginal;
            this.PubSheetOrig.Label = "Publish Sheet with Original";
            this.PubSheetOrig.Name = "PubSheetOrig";
            this.PubSheetOrig.ShowImage = true;
            this.PubSheetOrig.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PubSheetOrig_Click);
            // 
            // PubSelcSplit
            // 
            this.PubSelcSplit.Image = global::TIPExcel2007.Properties.Resources.ExcelPublishSelection;
            this.PubSelcSplit.Items.Add(this.PubSelc);
            this.PubSelcSplit.Items.Add(this.PubSelcOrig);
            this.PubSelcSplit.Label = "Publish Selection";
            this.PubSelcSplit.Name = "PubSelcSplit";
            this.PubSelcSplit.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PubSelcSplit_Click);
            // 
            // PubSelc
            // 
            this.PubSelc.Image = global::TIPExcel2007.Properties.Resources.ExcelPublishSelection;
            this.PubSelc.Label = "Publish Selection";
            this.PubSelc.Name = "PubSelc";
            this.PubSelc.ShowImage = true;
            this.PubSelc.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PubSelc_Click);
            // 
            // PubSelcOrig
            // 
            this.PubSelcOrig.Image = global::TIPExcel2007.Properties.Resources.ExcelPublishSelectionWithOriginal;
            this.PubSelcOrig.Label = "Publish Selection with Original";
            this.PubSelcOrig.Name = "PubSelcOrig";
            this.PubSelcOrig.ShowImage = true;
            this.PubSelcOrig.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PubSelcOrig_Click);
            // 
            // separator2
            // 
            this.separator2.Name = "separator2";
            // 
            // ServerSettings
            // 
            this.ServerSettings.Image = global::TIPExcel2007.Properties.Resources.widget;
            this.ServerSettings.Label = "Server Settings";
            this.ServerSettings.Name = "ServerSettings";
            this.ServerSettings.ShowImage = true;
            this.ServerSettings.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ServerSettings_Click);
            // 
            // CaldelinRibbon
            // 
            this.Name = "CaldelinRibbon";
            this.RibbonType = "Microsoft.Excel.Workbook";
            this.Tabs.Add(this.tab1);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.CaldelinRibbon_Load);
            this.tab1.ResumeLayout(false);
            this.tab1.PerformLayout();
            this.group1.ResumeLayout(false);
            this.group1.PerformLayout();
        }

        internal Microsoft.Office.Tools.Ribbon.RibbonTab tab1;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ServerSettings;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton CaldelinHomeButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton PubWorkbookSplit;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PubWorkbookOrigSplit;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton PubSheetSplit;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PubSheetOrig;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton PubSelcSplit;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PubSelcOrig;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PubWorkbook;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PubSheet;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PubSelc;
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator separator1;
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator separator2;
    }
}
