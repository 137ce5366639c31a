namespace InSight
{
  partial class FRM_InSightAppWin
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.menuMain = new System.Windows.Forms.MenuStrip();
      this.menuFile = new System.Windows.Forms.ToolStripMenuItem();
      this.menuFileOpen = new System.Windows.Forms.ToolStripMenuItem();
      this.menuOptions = new System.Windows.Forms.ToolStripMenuItem();
      this.menuOptionsLanguage = new System.Windows.Forms.ToolStripMenuItem();
      this.menuOptionsColorPalette = new System.Windows.Forms.ToolStripMenuItem();
      this.panelGraph = new System.Windows.Forms.Panel();
      this.menuMain.SuspendLayout();
      this.SuspendLayout();
      // 
      // menuMain
      // 
      this.menuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFile,
            this.menuOptions});
      this.menuMain.Location = new System.Drawing.Point(0, 0);
      this.menuMain.Name = "menuMain";
      this.menuMain.Size = new System.Drawing.Size(984, 24);
      this.menuMain.TabIndex = 0;
      // 
      // menuFile
      // 
      this.menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFileOpen});
      this.menuFile.Name = "menuFile";
      this.menuFile.Text = "File";
      // 
      // menuFileOpen
      // 
      this.menuFileOpen.Name = "menuFileOpen";
      this.menuFileOpen.Text = "Open...";
      this.menuFileOpen.Click += new System.EventHandler(this.menuFileOpen_Click);
      // 
      // menuOptions
      // 
      this.menuOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuOptionsLanguage,
            this.menuOptionsColorPalette});
      this.menuOptions.Name = "menuOptions";
      this.menuOptions.Text = "Options";
      // 
      // menuOptionsLanguage
      // 
      this.menuOptionsLanguage.Name = "menuOptionsLanguage";
      this.menuOptionsLanguage.Text = "Language...";
      this.menuOptionsLanguage.Click += new System.EventHandler(this.menuOptionsLanguage_Click);
      // 
      // menuOptionsColorPalette
      // 
      this.menuOptionsColorPalette.Enabled = false;
      this.menuOptionsColorPalette.Name = "menuOptionsColorPalette";
      this.menuOptionsColorPalette.Text = "Color Palette...";
      this.menuOptionsColorPalette.Click += new System.EventHandler(this.menuOptionsColorPalette_Click);
      // 
      // panelGraph
      // 
      this.panelGraph.BackColor = System.Drawing.Color.White;
      this.panelGraph.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelGraph.Location = new System.Drawing.Point(0, 24);
      this.panelGraph.Name = "panelGraph";
      this.panelGraph.Size = new System.Drawing.Size(984, 637);
      this.panelGraph.TabIndex = 1;
      // 
      // FRM_InSightAppWin
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(984, 661);
      this.Controls.Add(this.panelGraph);
      this.Controls.Add(this.menuMain);
      this.MainMenuStrip = this.menuMain;
      this.Name = "FRM_InSightAppWin";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "WXView Reader";
      this.Shown += new System.EventHandler(this.FRM_InSightAppWin_Shown);
      this.menuMain.ResumeLayout(false);
      this.menuMain.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.MenuStrip menuMain;
    private System.Windows.Forms.ToolStripMenuItem menuFile;
    private System.Windows.Forms.ToolStripMenuItem menuFileOpen;
    private System.Windows.Forms.ToolStripMenuItem menuOptions;
    private System.Windows.Forms.ToolStripMenuItem menuOptionsLanguage;
    private System.Windows.Forms.ToolStripMenuItem menuOptionsColorPalette;
    private System.Windows.Forms.Panel panelGraph;
  }
}
