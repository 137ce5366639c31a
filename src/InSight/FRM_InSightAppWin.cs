/*
 * The main window makes a graph context on its panel when it is built, then graphs a file named on
 * the command line once the window is shown, or a file picked from File > Open. OpenDataFile sorts
 * a path by content type through SRC_DataFileTools and passes known types to GraphDataFile, which
 * calls the reader for that type. Only a successful graph records the path and the content type in
 * the two open-file fields. The language and palette handlers graph that file again from those
 * fields, so the palette menu stays disabled until a first file has been graphed.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace InSight
{
  /// <summary>
  /// The main window: opens a data file and graphs it on the GrafTrac context of its panel. The
  /// language and the colour palette of the open file's content type are set from its menu.
  /// </summary>
  public partial class FRM_InSightAppWin : Form
  {
    private const String _AppWin_Caption = "WXView Reader";

    /// <summary>
    /// Handle given to every graphing call; GrafTrac_CreateGrafContext fills it in the constructor.
    /// </summary>
    private int _AppWin_GrafContextHandle = -1;
    /// <summary>
    /// Empty until a file has been graphed; menuOptionsLanguage_Click tests this before graphing
    /// again.
    /// </summary>
    private String _AppWin_DataFileFQP = "";
    /// <summary>
    /// Content type of the last file that was graphed, used as the key when a palette is chosen.
    /// </summary>
    private SRC_DataFileTools.DataFileContentType _AppWin_DataFileContent = SRC_DataFileTools.DataFileContentType.FileContent_UNKNOWN;

    public FRM_InSightAppWin()
    {
      String ErrorText;

      InitializeComponent();
      // Overwrites the English texts that InitializeComponent set; a text without a translation
      // entry keeps its English wording.
      SetMenuTexts();

      // A failure is only shown in a box; construction goes on and the form still opens.
      if (GrafTrac.API.GrafTrac_CreateGrafContext(this.panelGraph, out _AppWin_GrafContextHandle, out ErrorText) != true)
      {
        LIB_Dialogs.DoOKBox(_AppWin_Caption, ErrorText);
      }
    }

    private void SetMenuTexts()
    {
      this.menuFile.Text = Translation.GetTranslation("File");
      this.menuFileOpen.Text = Translation.GetTranslation("Open...");
      this.menuOptions.Text = Translation.GetTranslation("Options");
      this.menuOptionsLanguage.Text = Translation.GetTranslation("Language...");
      this.menuOptionsColorPalette.Text = Translation.GetTranslation("Color Palette...");
    }

    /// <summary>
    /// Graphs a file of a known content type; an error or an unknown type is shown in a box.
    /// </summary>
    internal void OpenDataFile(String ODF_DataFileFQP)
    {
      String ErrorText;
      // ERROR comes with ErrorText, while UNKNOWN is shown with the descriptor text for that type.
      SRC_DataFileTools.DataFileContentType ContentType = SRC_DataFileTools.GetDataFileContentType(ODF_DataFileFQP, out ErrorText);

      switch (ContentType)
      {
        case SRC_DataFileTools.DataFileContentType.FileContent_ERROR:
          LIB_Dialogs.DoOKBox(_AppWin_Caption, ErrorText);
          break;

        case SRC_DataFileTools.DataFileContentType.FileContent_UNKNOWN:
          LIB_Dialogs.DoOKBox(_AppWin_Caption, SRC_DataFileTools.GetDataFileContentDescriptor(ContentType));
          break;

        // Every other type goes to GraphDataFile, which picks the reader for it.
        default:
          GraphDataFile(ODF_DataFileFQP, ContentType);
          break;
      }
    }

    /// <summary>
    /// On success the file becomes the open one and the caption names its content and name.
    /// </summary>
    private void GraphDataFile(String GDF_DataFileFQP, SRC_DataFileTools.DataFileContentType GDF_ContentType)
    {
      String ErrorText = "";
      // Stays false for a type that has no case below, so the open-file state is not changed for
      // it.
      bool Graphed = false;

      switch (GDF_ContentType)
      {
        case SRC_DataFileTools.DataFileContentType.FileContent_S3TDataFileTempRDG:
          Graphed = SRC_DataFileTools.GraphDataFile_S3TRDG(_AppWin_GrafContextHandle, GDF_DataFileFQP, out ErrorText);
          break;

        case SRC_DataFileTools.DataFileContentType.FileContent_S3TDataFileTempRAW:
          Graphed = SRC_DataFileTools.GraphDataFile_S3TRAW(_AppWin_GrafContextHandle, GDF_DataFileFQP, out ErrorText);
          break;

        case SRC_DataFileTools.DataFileContentType.FileContent_CISeries_PanelPC:
        case SRC_DataFileTools.DataFileContentType.FileContent_CISeries_Legacy:
          // Both CI-series types use one reader; the named argument tells it whether the file is
          // the legacy one.
          Graphed = SRC_DataFileTools.GraphDataFile_CISeries(_AppWin_GrafContextHandle, GDF_DataFileFQP, out ErrorText,
            GDFCIS_IsLegacyFile: (GDF_ContentType == SRC_DataFileTools.DataFileContentType.FileContent_CISeries_Legacy));
          break;

        case SRC_DataFileTools.DataFileContentType.FileContent_Xenotest:
          Graphed = SRC_DataFileTools.GraphDataFile_Xenotest(_AppWin_GrafContextHandle, GDF_DataFileFQP, out ErrorText);
          break;
      }

      // On failure the open-file fields, the caption and the palette menu keep their earlier
      // values, so a failed regraph still leaves the earlier file recorded.
      if (Graphed != true)
      {
        LIB_Dialogs.DoOKBox(_AppWin_Caption, ErrorText);
        return;
      }

      // Recorded so the language and palette handlers can graph the same file again.
      _AppWin_DataFileFQP = GDF_DataFileFQP;
      _AppWin_DataFileContent = GDF_ContentType;
      // The designer disables this item, so the palette handler can only run once a file has been
      // graphed.
      this.menuOptionsColorPalette.Enabled = true;
      // A file data.txt gives, for example, "WXView Reader - <descriptor> - data.txt".
      this.Text = _AppWin_Caption + " - " + SRC_DataFileTools.GetDataFileContentDescriptor(GDF_ContentType) + " - " + Path.GetFileName(GDF_DataFileFQP);
    }

    private void FRM_InSightAppWin_Shown(object sender, EventArgs e)
    {
      // Index 0 is the program path, so index 1 is the first real argument; any further arguments
      // are ignored.
      String[] CommandLineArgs = Environment.GetCommandLineArgs();

      if (CommandLineArgs.Length > 1)
      {
        OpenDataFile(CommandLineArgs[1]);
      }
    }

    private void menuFileOpen_Click(object sender, EventArgs e)
    {
      using (OpenFileDialog OpenDlg = new OpenFileDialog())
      {
        if (OpenDlg.ShowDialog(this) == DialogResult.OK)
        {
          OpenDataFile(OpenDlg.FileName);
        }
      }
    }

    private void menuOptionsLanguage_Click(object sender, EventArgs e)
    {
      using (LanguageSelectionDialog LanguageDlg = new LanguageSelectionDialog())
      {
        if (LanguageDlg.ShowDialog(this) == DialogResult.OK)
        {
          // Run again as at start-up, before the menu texts and the graph are rebuilt in the new
          // language.
          SRC_DataFileTools.SetupTranslations();
          SetMenuTexts();
          if (_AppWin_DataFileFQP != "")
          {
            GraphDataFile(_AppWin_DataFileFQP, _AppWin_DataFileContent);
          }
        }
      }
    }

    /// <summary>
    /// The palette is stored by file name, so it must lie in the application folder.
    /// </summary>
    private void menuOptionsColorPalette_Click(object sender, EventArgs e)
    {
      String ErrorText;

      using (OpenFileDialog PaletteDlg = new OpenFileDialog())
      {
        PaletteDlg.InitialDirectory = _InSight_Globals.InSight_AppPath;
        PaletteDlg.Filter = "Color palette (*.COL)|*.COL";
        // Cancel leaves the stored palette and the graph as they were.
        if (PaletteDlg.ShowDialog(this) != DialogResult.OK)
        {
          return;
        }

        // The preference is set for the open file's content type, and only the file name of the
        // choice is passed.
        if (SRC_DataFileTools.SetDataFileContentPreferredColorPalatte(_AppWin_DataFileContent, Path.GetFileName(PaletteDlg.FileName), out ErrorText) != true)
        {
          LIB_Dialogs.DoOKBox(_AppWin_Caption, ErrorText);
        }
        else
        {
          // Graphs the open file again so the new palette shows at once.
          GraphDataFile(_AppWin_DataFileFQP, _AppWin_DataFileContent);
        }
      }
    }
  }
}
