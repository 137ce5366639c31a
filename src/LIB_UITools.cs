/*
 * Offers DoTransparancyFade, which takes a form and a fade direction and returns true without
 * changing the form.
 */
using System.Windows.Forms;

internal static class LIB_UITools
{
  //===============================================================
  // UI-TOOLS LIBRARY
  //===============================================================

  public static bool DoTransparancyFade (Form DTP_FormToFadeRef, bool DTP_DoFadeIn)
  { return true;
  }
}
