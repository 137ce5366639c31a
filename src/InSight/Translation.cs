using System;
using System.Collections.Generic;

namespace InSight
{
  /// <summary>
  /// UI texts in the languages of the translation file. Its first line names the languages, each
  /// further line holds an English text followed by its translations; the English text is the key.
  /// </summary>
  internal static class Translation
  {
    private static String[] _Translation_Languages = new String[0];
    private static Dictionary<String, String[]> _Translation_Entries = new Dictionary<String, String[]>();

    public static String[] Languages
    { get { return _Translation_Languages; }
    }

    public static String Language { get; set; }

    /// <summary>
    /// Reads the translation file and makes its first language the current one.
    /// </summary>
    public static bool LoadTranslations (String LT_TranslationFileFQP, out String LT_ErrorText)
    { String[] LT_Lines = new String[0];
      String[] LT_Parts;

      if (LIB_FileTools.ReadTextFileLines(LT_TranslationFileFQP, ref LT_Lines, out LT_ErrorText) != true) { return false; }
      if (LT_Lines.Length == 0)
      { LT_ErrorText = "Translation file '" + LT_TranslationFileFQP + "' is empty";
        return false;
      }

      LIB_GenTools.ParseString(LT_Lines[0], ";", out _Translation_Languages, false);
      Language = _Translation_Languages[0];

      _Translation_Entries.Clear();
      for (int LT_i = 1; LT_i < LT_Lines.Length; LT_i++)
      { if (LIB_GenTools.ParseString(LT_Lines[LT_i], ";", out LT_Parts, false) > 1) { _Translation_Entries[LT_Parts[0]] = LT_Parts; }
      }
      return true;
    }

    /// <summary>
    /// Text in the current language, or Text itself where there is no entry.
    /// </summary>
    public static String GetTranslation (String GT_Text)
    { String[] GT_Parts;
      int GT_LanguageIndex = Array.IndexOf(_Translation_Languages, Language);

      if (_Translation_Entries.TryGetValue(GT_Text, out GT_Parts) && (GT_LanguageIndex >= 0) && (GT_LanguageIndex < GT_Parts.Length))
      { return GT_Parts[GT_LanguageIndex];
      }
      return GT_Text;
    }
  }
}
