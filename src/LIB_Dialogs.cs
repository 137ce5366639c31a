/*
 * Thin wrappers over MessageBox.Show. One shows a message with an OK button; the other returns
 * true only when the user presses OK in an OK/Cancel box.
 */
using System;
using System.Windows.Forms;

internal static class LIB_Dialogs
{
  public static void DoOKBox (String DOKB_OKBoxTitle, String DOKB_OKBoxText)
  { MessageBox.Show(DOKB_OKBoxText, DOKB_OKBoxTitle, MessageBoxButtons.OK);
  }

  public static bool DoOKCancelBox (String DOKCB_OKCancelBoxTitle, String DOKCB_OKCancelBoxText)
  { DialogResult DOKCB_WorkingResult;
    bool DOKCB_OKResult;

    // Closing the box with Escape or its close button returns Cancel, which gives false.
    DOKCB_WorkingResult = MessageBox.Show(DOKCB_OKCancelBoxText, DOKCB_OKCancelBoxTitle, MessageBoxButtons.OKCancel);

    // Check which button was pressed
    if (DOKCB_WorkingResult == DialogResult.OK) { DOKCB_OKResult = true; }
    else                                        { DOKCB_OKResult = false; }
      
    return DOKCB_OKResult;
  }
}
