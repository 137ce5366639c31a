/*
 * Writes debug text to the Trace listeners through one core writer, ODS, and every other method
 * here ends up calling it. Static state shared by all callers holds an indent level, an optional
 * thread-id and context prefix, and a start time for timing. Wrappers format booleans, integers,
 * hex values, bytes, byte dumps and string arrays. An i in a name writes the current indentation
 * first, and an N ends the output with a newline. LoadColorSet shows the intended use: it pairs
 * ODIndentPlus with ODIndentMinus around nested output.
 */
using System;
using System.Diagnostics;
using System.Threading;

internal static class DBGT
{
  //===============================================================
  // DEBUG-TOOLS
  //===============================================================

  private static int    DBGT_DebugStringIndentLevel = 0;

  /// <summary>
  /// Stays at DateTime.MinValue until ODTimeStart runs, so a delta shown before that is measured
  /// from the minimum date.
  /// </summary>
  private static DateTime DBGT_DebugStartingTime = DateTime.MinValue;

  /// <summary>
  /// When set, ODS writes '#' and the managed thread id in two digits after each newline.
  /// </summary>
  private static bool   DBGT_DebugShowThreadID   = false;
  private static bool   DBGT_DebugShowAppContext = false;
  private static String DBGT_DebugAppContext     = "";

  internal static void ODSetOptions (bool ODSO_ShowThreadID, String ODSO_AppContext)
  { DBGT_DebugShowThreadID   = ODSO_ShowThreadID;
    DBGT_DebugAppContext     = ODSO_AppContext;
    // An empty context string turns the context prefix off.
    DBGT_DebugShowAppContext = (DBGT_DebugAppContext != "");
  }

  internal static void ODIndentPlus (int ODIP_IndentIncrease)
  { DBGT_DebugStringIndentLevel += ODIP_IndentIncrease;
  }

  /// <summary>
  /// Clamps at zero: a level of 1 minus 2 gives 0, not -1.
  /// </summary>
  internal static void ODIndentMinus (int ODIM_IndentDecrease)
  { DBGT_DebugStringIndentLevel = Math.Max(DBGT_DebugStringIndentLevel-ODIM_IndentDecrease, 0);
  }

  /// <summary>
  /// Prefixes are added after each newline inside the string, never before its first line. For
  /// example, with context 'App' on thread 5, 'a\nb' becomes 'a\nApp:#05 b'. A trailing newline
  /// splits off an empty last piece, so the prefix is written at once and starts the next line. The
  /// very first line of output has no prefix.
  /// </summary>
  internal static void ODS (String ODS_DebugStr)
  { String OutMsg;

    if (DBGT_DebugShowThreadID  ||  DBGT_DebugShowAppContext)
    { String[] NLSplit = ODS_DebugStr.Split(new[] { "\n" }, StringSplitOptions.None);
      OutMsg = "";
      for (int NLSplit_i=0, NLSplit_il=NLSplit.Length-1; NLSplit_i<=NLSplit_il; NLSplit_i++)
      { OutMsg += NLSplit[NLSplit_i];
        if (NLSplit_i < NLSplit_il)
        { OutMsg += "\n";
          if (DBGT_DebugShowAppContext)
          { OutMsg += DBGT_DebugAppContext + ":";
          }
          if (DBGT_DebugShowThreadID)
          { OutMsg += "#" + Thread.CurrentThread.ManagedThreadId.ToString("00") + " ";
          }
        }
      }
    }
    else { OutMsg = ODS_DebugStr; }

    Trace.Write(OutMsg);
  }

  internal static void ODSN (String ODSN_DebugStr)
  { ODS(ODSN_DebugStr);
    // The newline goes through ODS by itself so that the prefix for the next line comes right
    // after it.
    ODS("\n");
  }

  internal static void ODB (bool ODB_DebugBool)
  { if (ODB_DebugBool) { ODS("TRUE");  }
    else               { ODS("FALSE"); }
  }

  internal static void ODBN (bool ODBN_DebugBool)
  { ODB(ODBN_DebugBool);
    ODSN("");
  }

  internal static void ODBi (bool ODBi_DebugBool)
  { ODSi("");
    ODB(ODBi_DebugBool);
  }

  internal static void ODBNi (bool ODBNi_DebugBool)
  { ODBi(ODBNi_DebugBool);
    ODSN("");
  }

  /// <summary>
  /// PadLeft on an empty string gives that many spaces; a level of 4 writes four spaces.
  /// </summary>
  internal static void ODSi (String ODSi_DebugStr)
  { ODS("".PadLeft(DBGT_DebugStringIndentLevel)+ODSi_DebugStr);
  }

  internal static void ODSNi (String ODSNi_DebugStr)
  { ODSi(ODSNi_DebugStr);
    ODSN("");
  }

  internal static void ODI (int ODI_DebugVal)
  { ODS(ODI_DebugVal.ToString());
  }

  internal static void ODIN (int ODIN_DebugVal)
  { ODI(ODIN_DebugVal);
    ODSN("");
  }

  internal static void ODIi (int ODIi_DebugVal)
  { ODSi("");
    ODI(ODIi_DebugVal);
  }

  internal static void ODINi (int ODINi_DebugVal)
  { ODSi("");
    ODIN(ODINi_DebugVal);
  }

  /// <summary>
  /// For example, 255 prints as '$000000FF'.
  /// </summary>
  internal static void ODH (uint ODH_DebugVal)
  { ODS("$"+ODH_DebugVal.ToString("X8"));
  }

  internal static void ODHi (uint ODHi_DebugVal)
  { ODSi("");
    ODH(ODHi_DebugVal);
  }

  internal static void ODHN (uint ODHN_DebugVal)
  { ODH(ODHN_DebugVal);
    ODS("\n");
  }

  internal static void ODHNi (uint ODHNi_DebugVal)
  { ODHi(ODHNi_DebugVal);
    ODSN("");
  }

  /// <summary>
  /// Always two hex digits with no prefix; 10 prints as '0A'.
  /// </summary>
  internal static void ODByte (Byte ODByte_ByteVal)
  { ODS(ODByte_ByteVal.ToString("X2"));
  }

  internal static void ODBytei (Byte ODBytei_ByteVal)
  { ODSi("");
    ODByte(ODBytei_ByteVal);
  }

  internal static void ODByteN (Byte ODByteN_ByteVal)
  { ODByte(ODByteN_ByteVal);
    ODSN("");
  }

  internal static void ODByteNi (Byte ODByteNi_ByteVal)
  { ODBytei(ODByteNi_ByteVal);
    ODSN("");
  }

  /// <summary>
  /// Hex dump: each byte prints as two digits and a space, and after every BytesPerLine bytes a
  /// space and the text form of those bytes end the row. With 6 bytes and 4 per line, the last row
  /// holds 2, so 4-2 = 2 blanks of three spaces keep its text column aligned. BytesPerLine must be
  /// nonzero because DivRem divides by it.
  /// </summary>
  internal static void ODByteArrayHorzi (byte[] ODBAHi_ByteArrayRef, int ODBAHi_ByteArrayLen, int ODBAHi_BytesPerLine)
  { int ODBAHi_i = 0;
    String ODBAHi_TextRow = "";
    Byte ODBAHi_ChCurrent;
    bool ODBAHi_RowJustOutputed = false;
    int ODBAHi_Remainder;

    ODSi("");
    while (ODBAHi_i < ODBAHi_ByteArrayLen)
    { ODBAHi_ChCurrent = ODBAHi_ByteArrayRef[ODBAHi_i];
      ODS(ODBAHi_ChCurrent.ToString("X2"));
      ODS(" ");
      // Bytes outside printable ASCII 32..126 appear as '.' in the text column.
      if ((ODBAHi_ChCurrent<32) || (ODBAHi_ChCurrent>126))
      { ODBAHi_ChCurrent = 46;  // 46 == '.'
      }
      ODBAHi_TextRow += (char) ODBAHi_ChCurrent;
          
      ODBAHi_i++;

      Math.DivRem(ODBAHi_i, ODBAHi_BytesPerLine, out ODBAHi_Remainder);
      if (ODBAHi_Remainder == 0)
      { ODS(" ");
        ODSN(ODBAHi_TextRow);
        ODBAHi_TextRow = "";
        // Writes the next row's indentation now, so when the length is a multiple of BytesPerLine,
        // indentation is left with no row after it.
        ODSi("");
        ODBAHi_RowJustOutputed = true;
      }
      else
      { ODBAHi_RowJustOutputed = false;
      }
    }

    // For zero bytes this still writes a full row of blanks and an empty text column.
    if (!ODBAHi_RowJustOutputed)
    { 
      Math.DivRem(ODBAHi_ByteArrayLen, ODBAHi_BytesPerLine, out ODBAHi_Remainder);
      for (int ODBAHi_i2=0, ODBAHi_i2Loop = ODBAHi_BytesPerLine-ODBAHi_Remainder; ODBAHi_i2<ODBAHi_i2Loop; ODBAHi_i2++)
      { ODS("   ");
      }

      ODS(" ");
      ODSN(ODBAHi_TextRow);
    }
  }

  /// <summary>
  /// A null array prints '{nothing}' and an empty one '{empty}', neither indented. Otherwise each
  /// entry gets its own indented line, optionally led by index plus offset in three digits; index 2
  /// with offset 10 prints '012:'.
  /// </summary>
  internal static void ODStrSet (String[] ODSS_StrSet, 
                                 bool     ODSS_ShowStrSetIndicies = false, int ODSS_StrSetIndexOffs = 0)
  { int ODSS_StrSetIndexMax, ODSS_i;

    if (ODSS_StrSet == null) { ODSN("{nothing}"); return; }
    
    ODSS_StrSetIndexMax = ODSS_StrSet.Length; if (ODSS_StrSetIndexMax == 0) { ODSN("{empty}"); return; } 
    for (ODSS_i=0; ODSS_i<ODSS_StrSetIndexMax; ODSS_i++)
    { ODSi("");
      if (ODSS_ShowStrSetIndicies) { ODS((ODSS_i+ODSS_StrSetIndexOffs).ToString("000")+":"); }
      ODSSpecial(ODSS_StrSet[ODSS_i]);
      ODSN("");
    }
  }

  internal static void ODSOpt (String ODSO_PrefixStr, 
                               bool ODSO_ShowTRUEStr, String ODSO_TRUEStr, String ODSO_FALSEStr)
  { ODS(ODSO_PrefixStr); 
    if (ODSO_ShowTRUEStr) { ODS(ODSO_TRUEStr);  }
    else                  { ODS(ODSO_FALSEStr); }
  }
    
  internal static void ODSNOpt (String ODSNO_PrefixStr, 
                                bool  ODSNO_ShowTRUEStr, String ODSNO_TRUEStr, String ODSNO_FALSEStr)
  { ODSOpt(ODSNO_PrefixStr, ODSNO_ShowTRUEStr, ODSNO_TRUEStr, ODSNO_FALSEStr);
    ODSN("");
  }
    
  internal static void ODSiOpt (String ODSiO_PrefixStr, 
                                bool ODSiO_ShowTRUEStr, String ODSiO_TRUEStr, String ODSiO_FALSEStr)
  { ODSi("");
    ODSOpt(ODSiO_PrefixStr, ODSiO_ShowTRUEStr, ODSiO_TRUEStr, ODSiO_FALSEStr);
  }
    
  internal static void ODSNiOpt (String ODSNiO_PrefixStr, 
                                 bool ODSNiO_ShowTRUEStr, String ODSNiO_TRUEStr, String ODSNiO_FALSEStr)
  { ODSiOpt(ODSNiO_PrefixStr, ODSNiO_ShowTRUEStr, ODSNiO_TRUEStr, ODSNiO_FALSEStr);
    ODSN("");
  }

  internal static void ODTimeStart ()
  { DBGT_DebugStartingTime = DateTime.Now;
  }

  /// <summary>
  /// Prints the TimeSpan since ODTimeStart in its default format, such as '00:00:01.5000000'.
  /// </summary>
  internal static void ODTimeShowDeltaNi (String ODTSD_TimeDeltaPrefix)
  { ODSi(ODTSD_TimeDeltaPrefix);
    ODSN((DateTime.Now-DBGT_DebugStartingTime).ToString());
  }

  /// <summary>
  /// Shows control and non-ASCII characters as hex in angle brackets: a tab as '&lt;09&gt;', and
  /// U+20AC as '&lt;20AC&gt;', because X2 sets only a minimum width. The string must not be null,
  /// since its Length is read directly.
  /// </summary>
  internal static void ODSSpecial (String ODSSp_StringToShow)
  { String ODSSp_StringToShow2;
    int ODSSp_i, ODSSp_il;
    char[] ODSSp_Char1;

    ODSSp_StringToShow2 = "";
    ODSSp_i = 0; ODSSp_il = ODSSp_StringToShow.Length;
    while (ODSSp_i < ODSSp_il)
    { ODSSp_Char1 = ODSSp_StringToShow.ToCharArray(ODSSp_i, 1);
      if ((ODSSp_Char1[0]>=32) && (ODSSp_Char1[0]<=126))
      { ODSSp_StringToShow2 += ODSSp_Char1[0].ToString();
      }
      else
      { ODSSp_StringToShow2 += "<"+((int) ODSSp_Char1[0]).ToString("X2")+">";
      }
      ODSSp_i++;
    }
    ODS(ODSSp_StringToShow2);
  }
};
