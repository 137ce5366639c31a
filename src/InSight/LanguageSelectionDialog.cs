/*
 * A modal dialog that lists each name in Translation.Languages and preselects the current
 * Translation.Language. On OK it writes the chosen entry back to Translation.Language; Cancel
 * leaves the language unchanged.
 */
using System;
using System.Windows.Forms;

namespace InSight
{
  public partial class LanguageSelectionDialog : Form
  {
    public LanguageSelectionDialog()
    {
      InitializeComponent();

      // Translation
      this.Text = Translation.GetTranslation("Select Language");
      this.butOK.Text = Translation.GetTranslation("OK");
      this.butCancel.Text = Translation.GetTranslation("Cancel");
      foreach (String lang in Translation.Languages)
      {
        this.comboSelectLanguage.Items.Add(lang);
      }
      // If the current language is not in the list, IndexOf returns -1 and nothing is selected, so
      // OK then keeps the current language.
      comboSelectLanguage.SelectedIndex = comboSelectLanguage.Items.IndexOf(Translation.Language);
    }

    private void butOK_Click(object sender, EventArgs e)
    {
      this.DialogResult = System.Windows.Forms.DialogResult.OK;
      if (comboSelectLanguage.SelectedItem != null)
      {
        Translation.Language = comboSelectLanguage.SelectedItem.ToString();
      }
      this.Close();
    }

    private void butCancel_Click(object sender, EventArgs e)
    {
      this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.Close();
    }
  }
}
