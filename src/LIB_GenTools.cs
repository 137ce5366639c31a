using System;

internal static class LIB_GenTools
{
  //===============================================================
  // GENERAL-TOOLS LIBRARY
  //===============================================================

  /// <summary>
  /// Splits on the whole delimiter string, not on its single characters, and returns the part
  /// count. With RemoveEmpty set, empty parts are dropped and not counted.
  /// </summary>
  public static int ParseString (String PS_Str, String PS_Delim, out String[] PS_Parts, bool PS_RemoveEmpty)
  { PS_Parts = PS_Str.Split(new[] { PS_Delim }, PS_RemoveEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
    return PS_Parts.Length;
  }

  public static String GetStringFromCharArray (char[] GSFCA_Chars, int GSFCA_Len)
  { return new String(GSFCA_Chars, 0, GSFCA_Len);
  }

  /// <summary>
  /// Index of the exact (case-sensitive) match, else -1.
  /// </summary>
  public static int FindStringInSet (String[] FSIS_Set, String FSIS_Str)
  { return Array.IndexOf(FSIS_Set, FSIS_Str);
  }
}
