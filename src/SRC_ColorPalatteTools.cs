/*
 * Loads a colour palette from a small binary file. It scans for a fixed seven-byte signature and
 * takes the three bytes after each match as one colour. A built-in set of named system colours can
 * serve as a fallback. InitGlobals_ColorPalatteTools must run before LoadColorSet; otherwise the
 * fallback array holds only empty Color values. LoadColorSet reports one of three outcomes:
 * loaded, fell back to the defaults, or failed with an empty set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

internal static class SRC_ColorPalatteTools
{
  //===============================================================
  // GLOBAL COLOR CONTROL API
  //===============================================================

  public enum CPToolsBoolWithErrType : int
  { CPBoolWErr_FALSE = 0,
    CPBoolWErr_TRUE  = 1,
    CPBoolWErr_ERROR = 2
  }

  private static KnownColor _ColorPalatteTools_DefaultColorRng_START = KnownColor.AliceBlue;
  private static KnownColor _ColorPalatteTools_DefaultColorRng_END   = KnownColor.YellowGreen;
  /// <summary>
  /// Counts the KnownColor values from AliceBlue through YellowGreen inclusive; the setup loop
  /// fills one slot for each enum value in that range.
  /// </summary>
  private static int _ColorPalatteTools_DefaultColorCnt = (int) _ColorPalatteTools_DefaultColorRng_END - (int) _ColorPalatteTools_DefaultColorRng_START + 1;
  private static Color[] _ColorPalatteTools_DefaultColorSet = new Color[_ColorPalatteTools_DefaultColorCnt];

  /// <summary>
  /// Fills the fallback set by stepping the KnownColor enum upward from the start value, one entry
  /// per slot.
  /// </summary>
  public static void InitGlobals_ColorPalatteTools ()
  { int i, il;
    KnownColor KC;

    i = 0; il = _ColorPalatteTools_DefaultColorCnt;
    KC = _ColorPalatteTools_DefaultColorRng_START;
    while (i < il)
    { _ColorPalatteTools_DefaultColorSet[i] = Color.FromKnownColor(KC);
      KC++;
      i++;
    }
  }

  /// <summary>
  /// Returns true when each pattern byte equals the buffer byte at the same distance from the
  /// offset, and stops at the first mismatch. The caller must keep offset plus pattern length
  /// inside the buffer.
  /// </summary>
  private static bool IsByteSeqMatch (Byte[] IBSM_ByteSeqToCheck, int IBSM_ByteSeqToCheckOffs, 
                                      Byte[] IBSM_ByteSeqToMatch)
  { int i, il;
    bool lbMatch;
    Byte Mtch;

    i = 0; il = IBSM_ByteSeqToMatch.Length;
    lbMatch = true;
       
    while ((i < il)&&(lbMatch != false))
    {
      Mtch = IBSM_ByteSeqToMatch[i];
      if (IBSM_ByteSeqToCheck[IBSM_ByteSeqToCheckOffs+i] == Mtch)
      { i++;
      }
      else
      { lbMatch = false;
      }
    }
        
    return lbMatch;
  }
    
  /// <summary>
  /// On TRUE the target holds only the colours found, which may be none. On FALSE it holds a copy
  /// of the default set; on ERROR it is emptied. ErrorText is empty on success; otherwise it holds
  /// the exception message or the size complaint.
  /// </summary>
  public static CPToolsBoolWithErrType LoadColorSet (string LCS_ColorPalatteFileFQP, bool LCS_UseDefaultAsErrorFallback, 
                                                     ref Color[] LCS_TargetColorSet, out string LCS_ErrorText)
  { byte[] LCS_ColorPaletteRawImgBuf = null;
    int LCS_ColorPaletteRawImgFileSize = 0;
    const int LCS_MaxColorPaletteFileSizeBytes = 8192;
    BinaryReader LCS_ColorPaletteFileStrm = null;
    int i,il;
    Byte[] Sig;
    int SigLen, SigFill;
    byte B, G, R;

    DBGT.ODSN("");
    DBGT.ODSNi("LoadColorSet() BEGIN");
    DBGT.ODIndentPlus(+2);

    LCS_ErrorText = "<Undefined>";

    try
    { DBGT.ODSi(".Open '"+LCS_ColorPalatteFileFQP+"'...");
      // FileShare.ReadWrite lets the file open even while another process has it open for writing.
      LCS_ColorPaletteFileStrm = new BinaryReader(File.Open(LCS_ColorPalatteFileFQP, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
      DBGT.ODSN("OK");
          
      DBGT.ODSi(".Determine file length...");
      LCS_ColorPaletteRawImgFileSize = (int) (LCS_ColorPaletteFileStrm.BaseStream.Length);
      DBGT.ODSN(LCS_ColorPaletteRawImgFileSize.ToString());
      // Files larger than 8192 bytes are rejected before any bytes are read.
      if (LCS_ColorPaletteRawImgFileSize > LCS_MaxColorPaletteFileSizeBytes)
      { LCS_ErrorText = "File size ["
                       +LCS_ColorPaletteRawImgFileSize.ToString()
                       +"] exceeds maximum allowed color palatte file size ["
                       +LCS_MaxColorPaletteFileSizeBytes.ToString()
                       +"]";
      }
      else
      { DBGT.ODSi(".Allocate byte buffer...");
        LCS_ColorPaletteRawImgBuf = new byte[LCS_ColorPaletteRawImgFileSize];
        DBGT.ODSN("OK");

        DBGT.ODSi(".Read file bytes...");
        // ReadBytes returns its own array, which replaces the buffer allocated above.
        LCS_ColorPaletteRawImgBuf = LCS_ColorPaletteFileStrm.ReadBytes(LCS_ColorPaletteRawImgFileSize);
        DBGT.ODSN("OK");
        LCS_ErrorText = "";
      }
    }
    catch (Exception ExcLCS_ColorPaletteFile)
    { LCS_ErrorText = ExcLCS_ColorPaletteFile.Message;
      DBGT.ODSN(LCS_ErrorText);
    }
      
    // Runs only when the whole file was read; a size or I/O error goes straight to choosing the
    // fallback.
    if (LCS_ErrorText == "")
    {
      // Each record is this seven-byte signature followed by three colour bytes in blue, green,
      // red order.
      Sig = new Byte[] { 0, 5, 5, 0, 0, 0, 0 };
      SigLen = Sig.Length;
      SigFill = 3;
      i = 0; il = LCS_ColorPaletteRawImgFileSize;
      // Emptied first so that the caller's earlier contents don't stay ahead of the new colours.
      Array.Resize<Color> (ref LCS_TargetColorSet, 0);
      DBGT.ODSN("");
      // The test i + 10 <= length keeps the colour bytes at i+7 to i+9 inside the buffer, a last
      // record that ends at the end of the file included.
      while ((i+SigLen+SigFill) <= il)
      { if (IsByteSeqMatch(LCS_ColorPaletteRawImgBuf, i, Sig))
        { DBGT.ODHi((uint) i);
          DBGT.ODS("...");

          // The bytes become an opaque colour; bytes 10,20,30 after a match give R=30, G=20, B=10.
          R = LCS_ColorPaletteRawImgBuf[i+SigLen+2];
          G = LCS_ColorPaletteRawImgBuf[i+SigLen+1];
          B = LCS_ColorPaletteRawImgBuf[i+SigLen+0];

          // Extend array for Color Entries
          Array.Resize<Color> (ref LCS_TargetColorSet, LCS_TargetColorSet.Length+1);
          LCS_TargetColorSet[LCS_TargetColorSet.Length-1] = Color.FromArgb(R,G,B);

          DBGT.ODByte(R); DBGT.ODS(","); DBGT.ODByte(G); DBGT.ODS(","); DBGT.ODByte(B); DBGT.ODSN("");

          // Skips the whole ten-byte record, so a match at 0 resumes the search at 10. A mismatch
          // moves on only one byte, so records need not be aligned.
          i += SigLen+SigFill;
        }
        else
        { i++;
        }
      }
      LCS_ErrorText = "";
    }

    // The reader is closed here whether or not reading failed.
    if (LCS_ColorPaletteFileStrm != null) { LCS_ColorPaletteFileStrm.Close(); }
      
    CPToolsBoolWithErrType RV;

    if      (LCS_ErrorText == "") { RV = CPToolsBoolWithErrType.CPBoolWErr_TRUE; }
    else if (LCS_UseDefaultAsErrorFallback) 
    { Array.Resize<Color> (ref LCS_TargetColorSet, _ColorPalatteTools_DefaultColorCnt);
      _ColorPalatteTools_DefaultColorSet.CopyTo(LCS_TargetColorSet, 0);
      RV = CPToolsBoolWithErrType.CPBoolWErr_FALSE;
    }
    else 
    { Array.Resize<Color> (ref LCS_TargetColorSet, 0);
      RV = CPToolsBoolWithErrType.CPBoolWErr_ERROR;
    }

    DBGT.ODIndentMinus(2);
    DBGT.ODSNi("LoadColorSet() END");
    DBGT.ODSN("");
    return RV;
  }
};
