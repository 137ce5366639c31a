/*
 * Program entry point. It logs the GrafTrac version and sets up the globals. Only if that succeeds
 * does it load the default colour set and run the main window until it closes. If setup fails, the
 * error text is shown in an OK box and no window opens.
 */
using System;
using System.Windows.Forms;
using GrafTrac;

namespace InSight
{
  static class _InSight
  {
    /// <summary>
    /// Windows Forms needs a single-threaded apartment on its UI thread.
    /// </summary>
    [STAThread]
    static void Main ()
    {
      String PGM_Main_ErrorText = "<Undefined>";
      String PGM_Main_OKBoxText = "";
      byte  PGM_Main_GTVer_Major,PGM_Main_GTVer_Minor,PGM_Main_GTVer_Rev;
      String PGM_Main_GTVer_BuildStamp,PGM_Main_GTVer_DotNetStr;

      // Display GrafTrac version...
      API.GrafTrac_GetGrafTracVersionInfo (out PGM_Main_GTVer_Major, out PGM_Main_GTVer_Minor, out PGM_Main_GTVer_Rev,
                                           out PGM_Main_GTVer_BuildStamp, out PGM_Main_GTVer_DotNetStr);

      DBGT.ODSNi("Active GrafTrac Version..." + PGM_Main_GTVer_DotNetStr);

      // Init UI-less programmatic assets...
      if (!_InSight_Globals.InitGlobals_InSight (out PGM_Main_ErrorText))
      { PGM_Main_OKBoxText = PGM_Main_ErrorText;
      }

      // Init color palette assets...
      else
      { SRC_ColorPalatteTools.InitGlobals_ColorPalatteTools();
        // Establish UI connectivity...
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        // Run blocks until the main window closes; clearing the text afterwards keeps the error
        // box from showing.
        Application.Run(new FRM_InSightAppWin());
        PGM_Main_OKBoxText = "";
      }
      
      if (PGM_Main_OKBoxText != "") { LIB_Dialogs.DoOKBox("WXView Reader", PGM_Main_OKBoxText); }
      return;
    }
  }
}
