using System;
using System.IO;

/// <summary>
/// Paths and setup shared by the whole program. InitGlobals_InSight runs once at start, before
/// any window is made.
/// </summary>
internal static class _InSight_Globals
{
  public static String InSight_AppPath       = "";
  public static String InSight_TempFilePath  = "";
  public static String InSight_AppINIFileFQP = "";

  private const String _InSight_Globals_TempFolderName      = "InSight";
  private const String _InSight_Globals_AppINIFileName      = "InSight.ini";
  private const String _InSight_Globals_TranslationFileName = "Translation.txt";

  /// <summary>
  /// False with the text when the temp folder cannot be made or the translation file cannot be
  /// read.
  /// </summary>
  public static bool InitGlobals_InSight (out String IGI_ErrorText)
  { InSight_AppPath       = Path.GetDirectoryName(typeof(_InSight_Globals).Assembly.Location);
    InSight_TempFilePath  = Path.Combine(Path.GetTempPath(), _InSight_Globals_TempFolderName);
    InSight_AppINIFileFQP = Path.Combine(InSight_AppPath, _InSight_Globals_AppINIFileName);

    try
    { Directory.CreateDirectory(InSight_TempFilePath);
      IGI_ErrorText = "";
    }
    catch (Exception ExcIGI)
    { IGI_ErrorText = ExcIGI.Message;
      return false;
    }

    if (InSight.Translation.LoadTranslations(Path.Combine(InSight_AppPath, _InSight_Globals_TranslationFileName), out IGI_ErrorText) != true)
    { return false;
    }

    SRC_DataFileTools.SetupDataFileContentDescriptors();
    SRC_DataFileTools.SetupTranslations();
    return true;
  }
}
