using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reads and writes keys of a plain INI text file: "[Section]" lines and "Key=Value" lines.
/// Section and key names are compared ignoring case, as the Windows profile calls do.
/// </summary>
internal static class LIB_INITools
{
  //===============================================================
  // INI-TOOLS LIBRARY
  //===============================================================

  private static bool IsSectionLine (String ISL_Line, String ISL_Section)
  { return String.Equals(ISL_Line.Trim(), "[" + ISL_Section + "]", StringComparison.OrdinalIgnoreCase);
  }

  /// <summary>
  /// Gives the line index of the section header (-1 when missing) and of the key inside it (-1
  /// when missing); the section ends before the next "[" line, which EndIndex points at.
  /// </summary>
  private static void FindINIKeyLine (List<String> FIKL_Lines, String FIKL_Section, String FIKL_Key,
                                      out int FIKL_SectionIndex, out int FIKL_KeyIndex, out int FIKL_EndIndex)
  { int i, EqOffs;
    String Line;

    FIKL_SectionIndex = FIKL_Lines.FindIndex(L => IsSectionLine(L, FIKL_Section));
    FIKL_KeyIndex = -1;
    FIKL_EndIndex = FIKL_Lines.Count;
    if (FIKL_SectionIndex == -1) { return; }

    for (i = FIKL_SectionIndex+1; i < FIKL_Lines.Count; i++)
    { Line = FIKL_Lines[i].Trim();
      if (Line.StartsWith("[")) { FIKL_EndIndex = i; break; }
      EqOffs = Line.IndexOf('=');
      if ((FIKL_KeyIndex == -1) && (EqOffs > 0) &&
          String.Equals(Line.Substring(0, EqOffs).Trim(), FIKL_Key, StringComparison.OrdinalIgnoreCase))
      { FIKL_KeyIndex = i;
      }
    }
  }

  public static bool ReadINIKeyInfo (String RIKI_INIFileFQP, String RIKI_Section, String RIKI_Key,
                                     out String RIKI_Value, out String RIKI_ErrorText)
  { int SectionIndex, KeyIndex, EndIndex;
    String Line;

    RIKI_Value = "";
    RIKI_ErrorText = "<Undefined>";

    try
    { if (!File.Exists(RIKI_INIFileFQP))
      { RIKI_ErrorText = "INI file '" + RIKI_INIFileFQP + "' not found";
      }
      else
      { List<String> Lines = new List<String>(File.ReadAllLines(RIKI_INIFileFQP));
        FindINIKeyLine(Lines, RIKI_Section, RIKI_Key, out SectionIndex, out KeyIndex, out EndIndex);
        if (SectionIndex == -1)
        { RIKI_ErrorText = "Section [" + RIKI_Section + "] not found in '" + RIKI_INIFileFQP + "'";
        }
        else if (KeyIndex == -1)
        { RIKI_ErrorText = "Key '" + RIKI_Key + "' not found in section [" + RIKI_Section + "] of '" + RIKI_INIFileFQP + "'";
        }
        else
        { Line = Lines[KeyIndex];
          RIKI_Value = Line.Substring(Line.IndexOf('=')+1).Trim();
          RIKI_ErrorText = "";
        }
      }
    }
    catch (Exception ExcRIKI)
    { RIKI_ErrorText = ExcRIKI.Message;
    }

    return (RIKI_ErrorText == "");
  }

  /// <summary>
  /// Creates the file, the section or the key as needed and replaces an existing value; every
  /// other line is kept.
  /// </summary>
  public static bool WriteINIKeyInfo (String WIKI_INIFileFQP, String WIKI_Section, String WIKI_Key,
                                      String WIKI_Value, out String WIKI_ErrorText)
  { int SectionIndex, KeyIndex, EndIndex;
    List<String> Lines;
    String KeyLine = WIKI_Key + "=" + WIKI_Value;

    try
    { if (File.Exists(WIKI_INIFileFQP)) { Lines = new List<String>(File.ReadAllLines(WIKI_INIFileFQP)); }
      else                              { Lines = new List<String>(); }

      FindINIKeyLine(Lines, WIKI_Section, WIKI_Key, out SectionIndex, out KeyIndex, out EndIndex);
      if      (SectionIndex == -1) { Lines.Add("[" + WIKI_Section + "]"); Lines.Add(KeyLine); }
      else if (KeyIndex == -1)     { Lines.Insert(EndIndex, KeyLine); }
      else                         { Lines[KeyIndex] = KeyLine; }

      File.WriteAllLines(WIKI_INIFileFQP, Lines);
      WIKI_ErrorText = "";
    }
    catch (Exception ExcWIKI)
    { WIKI_ErrorText = ExcWIKI.Message;
    }

    return (WIKI_ErrorText == "");
  }
}
