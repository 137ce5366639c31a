namespace InSight
{
  partial class LanguageSelectionDialog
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
      this.comboSelectLanguage = new System.Windows.Forms.ComboBox();
      this.butOK = new System.Windows.Forms.Button();
      this.butCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // comboSelectLanguage
      // 
      this.comboSelectLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboSelectLanguage.FormattingEnabled = true;
      this.comboSelectLanguage.Location = new System.Drawing.Point(12, 12);
      this.comboSelectLanguage.Name = "comboSelectLanguage";
      this.comboSelectLanguage.Size = new System.Drawing.Size(156, 21);
      this.comboSelectLanguage.Sorted = true;
      this.comboSelectLanguage.TabIndex = 0;
      // 
      // butOK
      // 
      this.butOK.Location = new System.Drawing.Point(12, 39);
      this.butOK.Name = "butOK";
      this.butOK.Size = new System.Drawing.Size(75, 23);
      this.butOK.TabIndex = 1;
      this.butOK.Text = "OK";
      this.butOK.UseVisualStyleBackColor = true;
      this.butOK.Click += new System.EventHandler(this.butOK_Click);
      // 
      // butCancel
      // 
      this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.butCancel.Location = new System.Drawing.Point(93, 39);
      this.butCancel.Name = "butCancel";
      this.butCancel.Size = new System.Drawing.Size(75, 23);
      this.butCancel.TabIndex = 2;
      this.butCancel.Text = "Cancel";
      this.butCancel.UseVisualStyleBackColor = true;
      this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
      // 
      // LanguageSelectionDialog
      // 
      this.AcceptButton = this.butOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.butCancel;
      this.ClientSize = new System.Drawing.Size(176, 72);
      this.ControlBox = false;
      this.Controls.Add(this.butCancel);
      this.Controls.Add(this.butOK);
      this.Controls.Add(this.comboSelectLanguage);
      this.MaximumSize = new System.Drawing.Size(192, 110);
      this.MinimumSize = new System.Drawing.Size(192, 110);
      this.Name = "LanguageSelectionDialog";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Select Language";
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.ComboBox comboSelectLanguage;
    private System.Windows.Forms.Button butOK;
    private System.Windows.Forms.Button butCancel;
  }
}
