using System;
using System.IO;

internal static class LIB_FileTools
{
  //===============================================================
  // FILE-TOOLS LIBRARY
  //===============================================================

  /// <summary>
  /// The encoding is taken from the byte-order mark; without one the file is read as UTF-8.
  /// </summary>
  public static bool ReadTextFileLines (String RTFL_FQP, ref String[] RTFL_Lines, out String RTFL_ErrorText)
  { try
    { RTFL_Lines = File.ReadAllLines(RTFL_FQP);
      RTFL_ErrorText = "";
    }
    catch (Exception ExcRTFL)
    { RTFL_ErrorText = ExcRTFL.Message;
    }
    return (RTFL_ErrorText == "");
  }

  /// <summary>
  /// Replaces the file with the given lines.
  /// </summary>
  public static bool WriteTextFileLines (String WTFL_FQP, String[] WTFL_Lines, out String WTFL_ErrorText)
  { try
    { File.WriteAllLines(WTFL_FQP, WTFL_Lines);
      WTFL_ErrorText = "";
    }
    catch (Exception ExcWTFL)
    { WTFL_ErrorText = ExcWTFL.Message;
    }
    return (WTFL_ErrorText == "");
  }
}
