using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using GrafTrac;

/// <summary>
/// Static class, so the descriptor dictionaries below are process-wide state shared by every
/// caller. The converters keep their working data in locals and pass results on only through the
/// files they write and their out parameters.
/// </summary>
internal static class SRC_DataFileTools
{
    /// <summary>
    /// INI section holding one palette file name per content type. The key is the
    /// DataFileContentType member name from Enum.GetName. LoadPreferredColorPalatte reads it and
    /// SetDataFileContentPreferredColorPalatte writes it, so both must use this same section.
    /// </summary>
    private const string _DataFileTools_INIFile_SEC_ColorPalatteFiles = "ColorPalatteFiles";

    /// <summary>
    /// Delimiter DoHeaderColumnMatch uses to split header lines, and that joins the Xenotest flat
    /// header. The Xenotest data rows are joined with a literal semicolon, so the two have to
    /// change together.
    /// </summary>
    private const string _DataFileTools_CISeries_FieldDelim = ";";

    //
    // Data file content type helpers
    //
    private static Dictionary<DataFileContentType, string> DefaultDataFileContentDescriptors;
    /// <summary>
    /// Working copy of the descriptors: it starts as a copy of the defaults and is overwritten by
    /// SetupTranslations. Both dictionaries stay null until SetupDataFileContentDescriptors runs,
    /// and GetDataFileContentDescriptor reads only this one.
    /// </summary>
    private static Dictionary<DataFileContentType, string> DataFileContentDescriptors;

    /// <summary>
    /// Rebuilds both dictionaries from scratch, so calling it again discards translations made by
    /// an earlier SetupTranslations. It must run before either of the other descriptor methods.
    /// </summary>
    public static void SetupDataFileContentDescriptors()
    //----------------------------------------------------------------
    // 
    //----------------------------------------------------------------
    {
      // One entry per DataFileContentType member, seven in total, so the indexer lookup in
      // GetDataFileContentDescriptor succeeds for every defined member. A new enum member needs a
      // line here too.
      DefaultDataFileContentDescriptors = new Dictionary<DataFileContentType, string>();
      DefaultDataFileContentDescriptors.Add(DataFileContentType.FileContent_S3TDataFileTempRDG, "S3T Temperature Data");
      DefaultDataFileContentDescriptors.Add(DataFileContentType.FileContent_S3TDataFileTempRAW, "S3T RAW Data");
      DefaultDataFileContentDescriptors.Add(DataFileContentType.FileContent_CISeries_PanelPC, "Panel-PC Ci-Series Data");
      DefaultDataFileContentDescriptors.Add(DataFileContentType.FileContent_CISeries_Legacy, "Legacy Ci-Series Data");
      DefaultDataFileContentDescriptors.Add(DataFileContentType.FileContent_Xenotest, "Xenotest Data");
      DefaultDataFileContentDescriptors.Add(DataFileContentType.FileContent_ERROR, "Error Content Type");
      DefaultDataFileContentDescriptors.Add(DataFileContentType.FileContent_UNKNOWN, "Unknown Content Type");

      // The working dictionary is a separate copy, so translating it leaves the untranslated
      // defaults intact as the source text for later translation passes.
      DataFileContentDescriptors = new Dictionary<DataFileContentType, string>(DefaultDataFileContentDescriptors);
    }
    /// <summary>
    /// Expected S3T header lines, indexed by the int value of DataFileHeaderColumnSetType. Slot 0
    /// holds the readings layout and slot 1 the raw layout, which differs only in the fourth
    /// column. Reordering these strings swaps what the enum members select.
    /// </summary>
    private static string[] _DataFileTools_FileHeaderColumnSet = new string[2] {
      "Date;Time;Test Time [h];Temperature;Tag Name",
      "Date;Time;Test Time [h];Raw Temperature;Tag Name"
    };
    /// <summary>
    /// Tag value of the reference reading. The phase-aligned converter closes a frame on it, the
    /// readings graph draws it in black without using a palette colour, and the raw converter
    /// counts it apart from other tags.
    /// </summary>
    private static string _DataFileTools_ReferenceTagName = "REFTAG";

    /// <summary>
    /// Members are cast to int to index _DataFileTools_FileHeaderColumnSet, so their values must
    /// stay 0 and 1 in step with that array.
    /// </summary>
    public enum DataFileHeaderColumnSetType
    {
      FileColumnSet_S3TDataFileTempRDG = 0,
      FileColumnSet_S3TDataFileTempRAW = 1
    }
    /// <summary>
    /// Member names double as INI keys for palette files through Enum.GetName, so renaming a member
    /// orphans any stored palette choice. FileContent_ERROR marks an exception during detection;
    /// FileContent_UNKNOWN marks a readable file that matched no layout.
    /// </summary>
    public enum DataFileContentType
    {
       FileContent_S3TDataFileTempRDG = 0,
       FileContent_S3TDataFileTempRAW = 1,
       FileContent_CISeries_PanelPC = 2,
       FileContent_CISeries_Legacy = 3,
       FileContent_Xenotest = 4,
       FileContent_ERROR = 5,
       FileContent_UNKNOWN = 6
    }
    /// <summary>
    /// Result of GetDataFileEncodingType. Only UTF16_LE and UTF8 lead on to layout checks in
    /// GetDataFileContentType; the others end as an unknown content type.
    /// </summary>
    public enum DataFileEncodingType
    {
      FileEncoding_UTF8 = 0,
      FileEncoding_UTF16_LE = 1,
      FileEncoding_UTF16_BE = 2,
      FileEncoding_UTF32_LE = 3,
      FileEncoding_UTF32_BE = 4,
      FileEncoding_UNKNOWN = 5
    }

    /// <summary>
    /// Column identifiers of the flat files. ToString of a member becomes the column name in the
    /// flat header, the .FLD list, the schema INI and the GrafTrac field list, so renaming a member
    /// changes all of these. Unknown is what the header maps return for unmapped names.
    /// </summary>
    private enum DisplayFields
    {
      TestTime = 0,
      Irr = 1,
      Irr_340nm = 2,
      Irr_420nm = 3,
      Irr_300_400nm = 4,
      Irr_300_800nm = 5,
      Irr_Lux = 6,
      Irr_kLux = 7,
      CHT = 8,
      BPT = 9,
      BST = 10,
      WPT = 11,
      WST = 12,
      RH = 13,
      LampPower = 14,
      Damper = 15,
      Flap = 16,
      DamperControl = 17,
      HeaterControl = 18,
      RHControl = 19,
      LampControl = 20,
      FanControl = 21,
      FanSpeed = 22,
      WaterTemp = 23,
      BSTStatic = 24,
      CoolingUnit = 25,
      Irr34Left = 26,
      Irr34Center = 27,
      Irr34Right = 28,
      Irr42Left = 29,
      Unknown = 30
    }

    /// <summary>
    /// Describes one forwarded column: the header text it came from, its zero-based position in a
    /// parsed data line, and whether it is numeric. Ci conversion turns commas into dots in numeric
    /// fields, and the Xenotest schema types numeric fields as Single.
    /// </summary>
    private struct FieldToForwardInfoType
    {
      public string FieldOrigHeaderID;
      public int FieldOffsInDataCompSet;
      public bool FieldRequiresNumericFilter;
    }

    /// <summary>
    /// Plain indexer lookup. It throws a NullReferenceException when
    /// SetupDataFileContentDescriptors has not run, and a KeyNotFoundException for a value cast
    /// from an int outside the seven members.
    /// </summary>
    public static string GetDataFileContentDescriptor(DataFileContentType TheDataFileContentType)
    //----------------------------------------------------------------
    // 
    //----------------------------------------------------------------
    {
      return DataFileContentDescriptors[TheDataFileContentType];

    } // end GetDataFileContentDescriptor() */

    /// <summary>
    /// Translates from the untranslated defaults rather than from the working copy, so repeated
    /// calls after a language change do not feed already translated text back into the translator.
    /// Enumerating the default keys while writing the other dictionary is allowed, because the
    /// enumerated dictionary is not modified.
    /// </summary>
    public static void SetupTranslations()
    //----------------------------------------------------------------
    // 
    //----------------------------------------------------------------
    {

      foreach (DataFileContentType ELEM in DefaultDataFileContentDescriptors.Keys)
      {
        DataFileContentDescriptors[ELEM] = InSight.Translation.GetTranslation(DefaultDataFileContentDescriptors[ELEM]);
      }

    } // end SetupTranslations() */

    /// <summary>
    /// Tag value that marks a reading with an unrecognised tag. Both S3T converters log such lines
    /// and keep the name out of their tag sets; the raw converter still writes the row, but
    /// untagged.
    /// </summary>
    private static string _DataFileTools_UnrecognizedTagName = "BADTAG";
    /// <summary>
    /// File name of the schema INI that the converters write into the application folder. Because
    /// the name is shared, each conversion overwrites the schema of the one before.
    /// </summary>
    private static string _DataFileTools_SchemaINIFileName = "SCHEMA_INI.SRC";
    /// <summary>
    /// Delimiter of the intermediate files, also embedded in the Format=Delimited line of the base
    /// schema. The phase-aligned S3T writer and the Ci and Xenotest row writers use literal
    /// semicolons, so changing this value alone would give header and data rows different formats.
    /// </summary>
    private static string _DataFileTools_SchemaINIFileDelim = ";";

    /// <summary>
    /// Shared schema head for both S3T converters: four format lines, a blank line, then Col1 to
    /// Col3 for the date, time and test time columns. Converters copy these eight lines and append
    /// their own ColN lines from Col4 on. Adding a line here shifts the array slots the appended
    /// lines go into, but not their column numbers.
    /// </summary>
    private static string[] _DataFileTools_SchemaINIFileBaseLineSet = new string[8]
    {
      "Format=Delimited(" + SRC_DataFileTools._DataFileTools_SchemaINIFileDelim + ")",
      "CharacterSet=ANSI",
      "ColNameHeader=True",
      "MaxScanRows=0",
      "",
      "Col1=S3T_DATE     DateTime",
      "Col2=S3T_TIME     DateTime",
      "Col3=TESTTIME  Single"
    }; 

    /// <summary>
    /// Names of the first three flat-file columns. Both S3T converters write them first in this
    /// order, matching Col1 to Col3 of the base schema; TESTTIME also heads the Xenotest flat file.
    /// </summary>
    private static string _DataFileTools_S3T_DATE_Tag = "S3T_DATE";
    private static string _DataFileTools_S3T_TIME_Tag = "S3T_TIME";
    private static string _DataFileTools_CI_TESTTIME = "TESTTIME";
    /// <summary>
    /// Column number of the first converter-specific field, following the three fixed columns.
    /// </summary>
    private static int _DataFileTools_SchemaINIFileStartColNum = 4;

    /// <summary>
    /// Schema types for appended columns: time and reading columns are Single, tag names are Text.
    /// </summary>
    private static string _DataFileTools_SchemaINIFile_ALL_TimeDataType = "Single";
    private static string _DataFileTools_SchemaINIFile_ALL_ReadingDataType = "Single";
    private static string _DataFileTools_SchemaINIFile_ALL_TagNameDataType = "Text";
    /// <summary>
    /// Separator between column name and type in each ColN line, as in 'Col4=S3T_ORGTIME   Single'.
    /// </summary>
    private static string _DataFileTools_SchemaINIFile_ALL_FieldNameFieldTypeSep = "   ";

    /// <summary>
    /// Column names of the raw intermediate file after the three fixed columns.
    /// GraphDataFile_S3TRAW also builds its field lists from the RAWTEMP and TAGTEMP names, so they
    /// must match the header the raw converter writes.
    /// </summary>
    private static string _DataFileTools_SchemaINIFile_RAW_OrgTimeFieldName = "S3T_ORGTIME";
    private static string _DataFileTools_SchemaINIFile_RAW_RAWTempFieldName = "S3T_RAWTEMP";
    private static string _DataFileTools_SchemaINIFile_RAW_TagNameFieldName = "S3T_TAGNAME";
    private static string _DataFileTools_SchemaINIFile_RAW_TagTempFieldName = "S3T_TAGTEMP";

    //
    // General helpers
    //

    private struct TagStatInfoType
    {
      /// <summary>
      /// Per-tag counters filled by the phase-aligned converter: lines seen with the tag (counted
      /// before the numeric and duplicate checks), frames closed without the tag, and readings
      /// rejected as duplicates within a frame.
      /// </summary>
      public int TagStatTagCount;
      public int TagStatMissingCount;
      public int TagStatDuplicateCount;
    }

    /// <summary>
    /// Sets all three counters of one entry to zero. As an out parameter, each field has to be
    /// assigned before the method returns.
    /// </summary>
    private static void InitTagStatInfo(out TagStatInfoType ITSI_TagStatInfo)
    //----------------------------------------------------------------
    // 
    //----------------------------------------------------------------
    {
      ITSI_TagStatInfo.TagStatTagCount = 0;
      ITSI_TagStatInfo.TagStatMissingCount = 0;
      ITSI_TagStatInfo.TagStatDuplicateCount = 0;

      return;

    } // end InitTagStatInfo() 

    /**
     * This routine provides an indication of what the associated encoding is for the
     * supported encodings (as returned in value of CurrentEncoding of StreamReader),
     * determined from the preamble bytes. If none of the supported encodings are
     * detected, FileEncoding_UNKNOWN is returned.
     *
     **/

    private static DataFileEncodingType GetDataFileEncodingType(byte[] GDFET_DataFilePreambleBytes)
    {
      // Location for return value.
      DataFileEncodingType ReturnVal = DataFileEncodingType.FileEncoding_UNKNOWN;

      //
      // Check file preamble. If the file contains UTF data, the byte order is
      // determined from the preamble:
      //
      //          UTF-16BE = <0xFE 0xFF>
      //          UTF-16LE = <0xFF 0xFE>, not including <0xFF 0xFE 0x00 0x00>
      //          UTF-32LE = <0xFF 0xFE 0x00 0x00>
      //          UTF-32BE = <0x00 0x00 0xFE 0xFF>
      //          UTF-8 = <0xEF 0xBB 0xBF>
      //

      // Debug.
      DBGT.ODSi(".GetDataEncodingType()...Preamble Length=" + GDFET_DataFilePreambleBytes.Length.ToString() + "...");

      // The switch classifies the preamble of the encoding object the reader settled on, not raw
      // file bytes. Lengths other than 2, 3 or 4, such as an empty preamble, fall through and stay
      // FileEncoding_UNKNOWN. The length alone separates the four-byte UTF-32 LE mark from the
      // UTF-16 LE mark that forms its first two bytes.
      switch (GDFET_DataFilePreambleBytes.Length)
      {
        case 2: // must be UTF-16-LE or UTF-16-BE

          // Byte order as listed above: 255 then 254 is little endian, the reverse pair is big
          // endian, and any other two-byte pair stays unknown.
          if ((GDFET_DataFilePreambleBytes[0] == 255) && (GDFET_DataFilePreambleBytes[1] == 254))
          {
            ReturnVal = DataFileEncodingType.FileEncoding_UTF16_LE;
          }
          else if ((GDFET_DataFilePreambleBytes[0] == 254) && (GDFET_DataFilePreambleBytes[1] == 255))
          {
            ReturnVal = DataFileEncodingType.FileEncoding_UTF16_BE;
          }

          break;  // end case for UTF16

        // A three-byte preamble is accepted only when it is exactly the UTF-8 mark.
        case 3: // must be UTF-8-BOM

          if ((GDFET_DataFilePreambleBytes[0] == 239) && (GDFET_DataFilePreambleBytes[1] == 187) && (GDFET_DataFilePreambleBytes[2] == 191))
          {
            ReturnVal = DataFileEncodingType.FileEncoding_UTF8;
          }

          break;  // end case for UTF8

        case 4: // must be UTF-32-LE or UTF-32-BE

          // UTF-32 LE shares its first two bytes with UTF-16 LE, which is why the length decides
          // the case before the bytes are compared.
          if ((GDFET_DataFilePreambleBytes[0] == 255) && (GDFET_DataFilePreambleBytes[1] == 254)
                && (GDFET_DataFilePreambleBytes[2] == 0) && (GDFET_DataFilePreambleBytes[3] == 0))
          {
            ReturnVal = DataFileEncodingType.FileEncoding_UTF32_LE;
          }
          else if ((GDFET_DataFilePreambleBytes[0] == 0) && (GDFET_DataFilePreambleBytes[1] == 0)
              && (GDFET_DataFilePreambleBytes[2] == 254) && (GDFET_DataFilePreambleBytes[3] == 255))
          {
            ReturnVal = DataFileEncodingType.FileEncoding_UTF32_BE;
          }

          break;  // end case for UTF32

      } // end switch()

      // Debug.
      DBGT.ODSN(Enum.GetName(typeof(DataFileEncodingType), ReturnVal));

      // All done.

      return (ReturnVal);

    } // end GetDataFileEncodingType() 
    /// <summary>
    /// Splits the stored header for the given set and the candidate line on semicolons, then
    /// compares them position by position after trimming and upper-casing. Spacing and letter case
    /// are therefore ignored, while column count and order must agree. Example: 'date; time;Test
    /// Time [h];TEMPERATURE;tag name' matches set 0, while 'Raw Temperature' in the fourth column
    /// fails set 0 and matches set 1.
    /// </summary>
    public static bool DoHeaderColumnMatch(DataFileHeaderColumnSetType DHCM_FileHeaderColumnSetID, string DHCM_FileHeaderColumnStrToMatch)
    //----------------------------------------------------------------
    // 
    //----------------------------------------------------------------
    {
      bool ReturnVal = false;
      string[] FileHeaderColumnSet_Parsed;
      int FileHeaderColumnSet_ParsedCount;

      string[] FileHeaderColumnStrToMatch_Parsed;
      int FileHeaderColumnStrToMatch_ParsedCount;

      FileHeaderColumnSet_ParsedCount = LIB_GenTools.ParseString(_DataFileTools_FileHeaderColumnSet[(int)DHCM_FileHeaderColumnSetID], _DataFileTools_CISeries_FieldDelim, out FileHeaderColumnSet_Parsed, false);
      FileHeaderColumnStrToMatch_ParsedCount = LIB_GenTools.ParseString(DHCM_FileHeaderColumnStrToMatch, _DataFileTools_CISeries_FieldDelim, out FileHeaderColumnStrToMatch_Parsed, false);

      // Counts are compared first, so the index loop below cannot step past the shorter array.
      if (FileHeaderColumnSet_ParsedCount == FileHeaderColumnStrToMatch_ParsedCount)
      {
        int Index = 0;
        int FileHeaderColumnSet_UpperBound = FileHeaderColumnSet_Parsed.Length;
        bool DoContinue = true;

        // Stops at the first differing column; DoContinue still true after the loop means every
        // column matched.
        while ((Index < FileHeaderColumnSet_UpperBound) && (DoContinue != false))
        {
          DBGT.ODSNi(".[" + FileHeaderColumnSet_Parsed[Index] + "] =?= [" + FileHeaderColumnStrToMatch_Parsed[Index] + "]");
          // ToUpper uses the current culture, so the comparison follows that culture's casing
          // rules.
          if (FileHeaderColumnSet_Parsed[Index].Trim().ToUpper() != FileHeaderColumnStrToMatch_Parsed[Index].Trim().ToUpper())
            DoContinue = false;
          else
            Index++;
        }

        if (DoContinue == true)
          ReturnVal = true;
      }

      return (ReturnVal);

    } // end DoHeaderColumnMatch() 
    /// <summary>
    /// Scans lines from the start for the Ci field header line, which must begin with
    /// 'Date;Time;Test time [h];Dose ' and end with ';Messages', both matched case-sensitively. The
    /// optional limit caps how many lines are checked. It returns the first hit's index, or -1 with
    /// false. Example: lines [machine line, blank, header] give index 2.
    /// </summary>
    private static bool FindCISeriesDataFieldHeaderLine(string[] FCISDFHL_CISeriesDataFileLineSet, out int FCISDFHL_CISeriesDataFieldHeaderLineIndex, int FCISDFHL_CISeriesDataFileLineSetMaxCheckIndex = int.MaxValue)
    //----------------------------------------------------------------
    // 
    //----------------------------------------------------------------
    {
      int FCISDFHL_CISeriesDataFileLineSetLBound = 0;
      // Math.Min keeps a limit larger than the array from indexing past its end; an empty array
      // returns false at once.
      int FCISDFHL_CISeriesDataFileLineSetUBound = Math.Min(FCISDFHL_CISeriesDataFileLineSet.Length, FCISDFHL_CISeriesDataFileLineSetMaxCheckIndex);
      bool FCISDFHL_Found = false;

      while ((FCISDFHL_CISeriesDataFileLineSetLBound < FCISDFHL_CISeriesDataFileLineSetUBound) && (FCISDFHL_Found != true))
      {
        DBGT.ODSNi(" > " + FCISDFHL_CISeriesDataFileLineSet[FCISDFHL_CISeriesDataFileLineSetLBound]);

        // look for string 'Date;Time;Test time [h];Dose ' prefix...
        if ((FCISDFHL_CISeriesDataFileLineSet[FCISDFHL_CISeriesDataFileLineSetLBound].StartsWith("Date;Time;Test time [h];Dose ") == true) &&
          (FCISDFHL_CISeriesDataFileLineSet[FCISDFHL_CISeriesDataFileLineSetLBound].EndsWith(";Messages") == true))
        {
          // found it...checking both ends makes sure the desired string
          // doesn't just occur on a line randomly for some reason.
          FCISDFHL_Found = true;
        }

        // The index advances only while nothing has been found, so after the loop it points at the
        // hit.
        if (FCISDFHL_Found != true)
        {
          // keep looking, but not if we can't...
          FCISDFHL_CISeriesDataFileLineSetLBound++;
        }
      }

      if (FCISDFHL_Found == true)
      {
        FCISDFHL_CISeriesDataFieldHeaderLineIndex = FCISDFHL_CISeriesDataFileLineSetLBound;
        return (true);
      }
      else
      {
        FCISDFHL_CISeriesDataFieldHeaderLineIndex = -1;
        return (false);
      }

    } // end FindCISeriesDataFieldHeaderLine() 
    /// <summary>
    /// Accepts a leader when it splits into more than one line, its first line contains one of the
    /// machine type strings, and a Ci field header line appears in it. The leader passed in by
    /// GetDataFileContentType is at most 2048 characters, so the header line must end inside them;
    /// a cut-off last line cannot end with ';Messages'.
    /// </summary>
    private static bool IsCISeriesDataFileLeader(string ICISDFL_LeaderToCheck)
    //----------------------------------------------------------------
    // 
    //----------------------------------------------------------------
    {
      bool ReturnVal = false;
      string[] LeaderParsed;

      // These are substring checks, so a first line such as 'Model Ci4000 ...' passes; the match
      // is case-sensitive.
      string[] Ci_MachineTypeIDSet = new string[3]
      {
        "Ci3000",
        "Ci4000",
        "Ci5000"
      };

      int CI_MachineTypeIDSet_LBound;
      int CI_MachineTypeIDSet_UBound;
      bool CI_MachineTypeID_Found;
      int CISDL_DataFieldHeaderLineIndex;

      DBGT.ODSN("");
      DBGT.ODSNi("IsCISeriesDataFileLeader() BEGIN");
      DBGT.ODIndentPlus(2);

      //
      // Split check string into component parts...
      //
      DBGT.ODSi(".Slice leader into discrete lines and validate component count...");
      // A split count of one is treated as a leader without line structure, and the method returns
      // false.
      if (LIB_GenTools.ParseString(ICISDFL_LeaderToCheck, "\r\n", out LeaderParsed, false) == 1)
      {
        DBGT.ODSN("Invalid leader structure");

      } // end if(LIB_GenTools.ParseString() ...
      else
      {
        DBGT.ODSN("OK");

        //
        // First line must contain an expected Ci-series machine type
        //
        DBGT.ODSi(".Validate machine type in first line...");
        CI_MachineTypeIDSet_LBound = 0;
        CI_MachineTypeIDSet_UBound = Ci_MachineTypeIDSet.Length;
        CI_MachineTypeID_Found = false;

        // Stops at the first type found; the index then names that type for the DBGT output.
        while (CI_MachineTypeIDSet_LBound < CI_MachineTypeIDSet_UBound && CI_MachineTypeID_Found != true)
        {
          if (LeaderParsed[0].Contains(Ci_MachineTypeIDSet[CI_MachineTypeIDSet_LBound]))
            CI_MachineTypeID_Found = true;
          else 
            CI_MachineTypeIDSet_LBound++;
        }

        if (CI_MachineTypeID_Found != true)
        {
          DBGT.ODSN("No valid machine ID found");

        } // end if(CI_MachineTypeID_Found != true) ...
        else
        {
          //
          // The header field info line must also be present
          DBGT.ODSN(Ci_MachineTypeIDSet[CI_MachineTypeIDSet_LBound]);
          DBGT.ODSNi(".Check for data field header line...");
          // No line limit is passed here, because the caller's buffer already bounds the leader.
          if (FindCISeriesDataFieldHeaderLine(LeaderParsed, out CISDL_DataFieldHeaderLineIndex, int.MaxValue) != true)
          {
            DBGT.ODSN("No data field header line found");

          } // end if(FindCISeriesDataFieldHeaderLine() == true) ...
          else
          {
            DBGT.ODSNi(".Check for data field header line...OK");
            ReturnVal = true;

          } // end else from if(FindCISeriesDataFieldHeaderLine() == true) ...

        } // end else from if(CI_MachineTypeID_Found != true) ...

      } // end else from if(LIB_GenTools.ParseString() ...

      // All done

      DBGT.ODIndentMinus(2);
      DBGT.ODSNi("IsCISeriesDataFileLeader() END..." + ReturnVal.ToString());
      DBGT.ODSN("");

      return (ReturnVal);

    } // end IsCISeriesDataFileLeader() 

    /// <summary>
    /// Checks only the first line of the leader against the header pattern. The pattern is the one
    /// BuildXenotestFlatDataFile uses, minus its named groups and trailing newline, so a header
    /// accepted here should also be found there. The two patterns must change together.
    /// </summary>
    private static bool IsXenotestDataFileLeader(string LeaderToCheck)
    //----------------------------------------------------------------
    // 
    //----------------------------------------------------------------
    {

      bool ReturnVal = false;
      string[] LeaderParsed;

      DBGT.ODSN("");
      DBGT.ODSNi("IsXenotestDataFileLeader() BEGIN");
      DBGT.ODIndentPlus(2);

      //
      // Split check string into component parts...
      //
      DBGT.ODSi(".Slice leader into discrete lines and validate component count...");
      // A split count of one is treated as a leader without line structure, and the method returns
      // false.
      if (LIB_GenTools.ParseString(LeaderToCheck, "\r\n", out LeaderParsed, true) == 1)
      {
        DBGT.ODSN("Invalid leader structure");

      } // end if(LIB_GenTools.ParseString() ...
      else
      {
        DBGT.ODSN("OK");

        // Fixed column sequence with a choice for the panel column (BPT or BST) and the irradiance
        // column. After it come optional 34 Left, 34 Center, 34 Right and 42 Left columns in that
        // order, at most one of three extra columns, an optional Messages column and trailing
        // commas. IsMatch is unanchored, so other text may come before the header on the first
        // line.
        Regex HeaderLineRegEx = new Regex(@"Date;Time;Phase nr;Water;Phase value;Phase type;CHT;(BPT|BST);r\.H\.;(Irr|340 nm|420 nm|300-400 nm|300-800 nm|Lux);Flap;Heater;Humidifier;Lamp;Fanspeed;Fan control(?:;34 Left)?(?:;34 Center)?(?:;34 Right)?(?:;42 Left)?(?:;(BST static|Cooling unit|Water temp\.))?(?:;Messages)?,*");

        if (HeaderLineRegEx.IsMatch(LeaderParsed[0]))
        {
          ReturnVal = true;
        }
      }

      // All done

      DBGT.ODIndentMinus(2);
      DBGT.ODSNi("IsXenotestDataFileLeader() END..." + ReturnVal.ToString());
      DBGT.ODSN("");

      return (ReturnVal);
    }


    /// <summary>
    /// Opens the file with byte-order-mark detection, reads up to 2048 characters and treats the
    /// text before the first CRLF as the header line. A UTF-16 LE file is tested against both S3T
    /// headers and then as a panel-PC Ci leader. A UTF-8 file is tested as a legacy Ci leader and
    /// then as a Xenotest leader. An exception leaves FileContent_ERROR with its message as error
    /// text; otherwise an unmatched file becomes FileContent_UNKNOWN with an empty error text.
    /// </summary>
    public static DataFileContentType GetDataFileContentType(string GDFCT_DataFileFQP, out string GDFCT_ErrorText)
    //----------------------------------------------------------------
    //
    //----------------------------------------------------------------
    {
      //
      // Init return values.
      //
      DataFileContentType ReturnVal = DataFileContentType.FileContent_ERROR;
      // Size of the leader that is inspected; Ci leaders need their field header line within these
      // characters.
      char[] DataFileStreamCharSet = new char[2048];
      int DataFileStreamCharSetLength;
      int DataFileStreamHeaderLineFeedIndex;
      string DataFileStreamLeader;
      string DataFileStreamHeaderLine;
      StreamReader theDataFileStreamObj = null;

      DBGT.ODSN("");
      DBGT.ODSNi("GetDataFileContentType() BEGIN");
      DBGT.ODSN("");
      DBGT.ODIndentPlus(2);

      GDFCT_ErrorText = "<Undefined>";

      try
      {
        //
        // Open data file stream that gives us hints as to the content
        //
        DBGT.ODSi(".Open file stream reader...");
        // Passing true turns on byte-order-mark detection. The reader's CurrentEncoding reflects
        // the detected mark only after the first Read, which is why the encoding switch below
        // comes after reading.
        theDataFileStreamObj = new StreamReader(GDFCT_DataFileFQP, true);
        DBGT.ODSN("OK");

        //
        // Read first chunk of data
        //
        DBGT.ODSi(".Read first " + DataFileStreamCharSet.Length.ToString() + " chars of file...");

        // Read may return fewer characters than the buffer holds; passing the count keeps unused
        // buffer slots out of the leader. An empty file yields an empty leader and ends as
        // unknown.
        DataFileStreamCharSetLength = theDataFileStreamObj.Read(DataFileStreamCharSet, 0, DataFileStreamCharSet.Length);
        DataFileStreamLeader = LIB_GenTools.GetStringFromCharArray(DataFileStreamCharSet, DataFileStreamCharSetLength);

        // scope check...line feed character 
        DataFileStreamHeaderLineFeedIndex = DataFileStreamLeader.IndexOf("\r\n");
        // Only CRLF counts as a line end here, so a file with bare LF endings, or one whose first
        // line runs past 2048 characters, is reported as unknown.
        if (DataFileStreamHeaderLineFeedIndex <= -1)
        {

          // there is no valid header line present in file...Data files don't always have the column headers in place
          DBGT.ODSN("No Header Line Found");

        }
        else
        {
          // if there is a header line present the content can be identified more readily

          DataFileStreamHeaderLine = DataFileStreamLeader.Substring(0, DataFileStreamHeaderLineFeedIndex);
          DBGT.ODSN("Header Line Found..." + DataFileStreamHeaderLine);

          // Dispatches on the encoding the reader detected; the encoding selects which layouts are
          // tried against the header line and leader.
          switch (GetDataFileEncodingType(theDataFileStreamObj.CurrentEncoding.GetPreamble()))
          {
            // The S3T readings and raw layouts are checked by exact header columns first; the
            // panel-PC Ci check on the whole leader runs only when neither matches.
            case DataFileEncodingType.FileEncoding_UTF16_LE: // 16-bit little endian, S3T file format

              if (DoHeaderColumnMatch(DataFileHeaderColumnSetType.FileColumnSet_S3TDataFileTempRDG, DataFileStreamHeaderLine))
              {
                ReturnVal = DataFileContentType.FileContent_S3TDataFileTempRDG;
                GDFCT_ErrorText = "";
              }
              else if (DoHeaderColumnMatch(DataFileHeaderColumnSetType.FileColumnSet_S3TDataFileTempRAW, DataFileStreamHeaderLine))
              {
                ReturnVal = DataFileContentType.FileContent_S3TDataFileTempRAW;
                GDFCT_ErrorText = "";
              }
              else
              {
                if (IsCISeriesDataFileLeader(DataFileStreamLeader))
                {
                  // Panel-PC Ci-Series data file types are UTF-16-LE
                  ReturnVal = DataFileContentType.FileContent_CISeries_PanelPC;
                  GDFCT_ErrorText = "";

                } // end if(IsCISeriesDataFileLeader(DataFileStreamLeader)) ...

              } // end if(DoHeaderColumnMatch()) ... else ...

              break; // end case FileEncoding_UTF16_LE

            // Legacy Ci is tried before Xenotest, so a leader passing both checks is classified as
            // legacy Ci.
            case DataFileEncodingType.FileEncoding_UTF8: // 8-bit, XenoTest and Ci-Series Legacy file formats

              if (IsCISeriesDataFileLeader(DataFileStreamLeader))
              {
                ReturnVal = DataFileContentType.FileContent_CISeries_Legacy;
                GDFCT_ErrorText = "";
              }
              else if (IsXenotestDataFileLeader(DataFileStreamLeader))
              {
                ReturnVal = DataFileContentType.FileContent_Xenotest;
                GDFCT_ErrorText = "";
              }

              break; // end case FileEncoding_UTF8

            default:

              // unrecognized content
              break;

          } // end switch(GetDataFileEncodingType())

        } // end if(DataFileStreamHeaderLineFeedIndex <= -1)...

        // Reaching here means no exception occurred, so a result that is still unset is an
        // unrecognised file rather than an error.
        if (ReturnVal == DataFileContentType.FileContent_ERROR)
        {
          ReturnVal = DataFileContentType.FileContent_UNKNOWN;
          GDFCT_ErrorText = "";
        }

      } // end try ...
      catch (Exception ex)
      {
        // The result stays FileContent_ERROR, and the exception text becomes the error.
        GDFCT_ErrorText = ex.Message;
      }

      // Closed after the try, so the reader is released on both the success path and the exception
      // path; it stays null when the constructor itself threw.
      if (theDataFileStreamObj != null)
        theDataFileStreamObj.Close();

      DBGT.ODIndentMinus(2);
      DBGT.ODSN("");
      DBGT.ODSNi("GetDataFileContentType() END..." + Enum.GetName(typeof(DataFileContentType), ReturnVal));
      DBGT.ODSN("");

      //
      // All done.
      //
      return (ReturnVal);
  
    } // end GetDataFileContentType() 

    /// <summary>
    /// Builds one field group from a translated display name, a field list, a colour and a Y axis,
    /// then adds it to the graph context. The second step runs only when the first succeeded. The
    /// error text holds the failing call's message, or is empty on success.
    /// </summary>
    private static bool DoPopulateAndAddDataSourceFieldGroup(int DPAADSFG_GrafContextHandle, string DPAADSFG_DataSourceFieldGroupName, string DPAADSFG_DataSourceFieldList, Color DPAADSFG_DataSourceFieldColor, GrafTrac.API.GraphYAxisIDType DPAADSFG_DataSourceYAxisID, out string DPAADSFG_ErrorText)
    {

      DPAADSFG_ErrorText = "<Undefined>";

      string GTrac_ErrorText;

      GrafTrac.API.GraphFieldGroupInfoType GrafFieldGroupInfoObj;

      // populate field group...
      if (GrafTrac.API.GrafTrac_PopulateDataSourceFieldGroup(InSight.Translation.GetTranslation(DPAADSFG_DataSourceFieldGroupName),
        DPAADSFG_DataSourceFieldList,
        DPAADSFG_DataSourceFieldColor,
        DPAADSFG_DataSourceYAxisID,
        false,
        out GrafFieldGroupInfoObj,
        out GTrac_ErrorText) != true)
      {
        DPAADSFG_ErrorText = GTrac_ErrorText;

      } // end if(GrafTrac.API.GrafTrac_PopulateDataSourceFieldGroup() ...
      else
      {
        if (GrafTrac.API.GrafTrac_AddDataSourceFieldGroupToGrafTracContext(DPAADSFG_GrafContextHandle, GrafFieldGroupInfoObj, out GTrac_ErrorText) != true)
        {
          DPAADSFG_ErrorText = GTrac_ErrorText;

        } // end if(GrafTrac.API.GrafTrac_AddDataSourceFieldGroup() ...
        else
        {
          DPAADSFG_ErrorText = "";
        }

      } // end else from if(GrafTrac.API.GrafTrac_PopulateDataSourceFieldGroup() ...
      
      // Success is judged from the error text, not from the individual call results.
      return (DPAADSFG_ErrorText == "");

    } // end DoPopulateAndAddDataSourceFieldGroup()

    /// <summary>
    /// Graphs a raw S3T file. It clears the context's field groups, converts the source into a
    /// time-relative intermediate file, then builds and connects a delimited-text data source. Next
    /// it either adds two fixed groups (raw readings in black, tagged readings in red) with default
    /// navigator settings, or copies a template context's state and legend title. Checkboxes and
    /// the final update follow only when nothing failed. Unlike the other graph methods, no palette
    /// is loaded.
    /// </summary>
    public static bool GraphDataFile_S3TRAW(int GDFS3TRaw_TargetGrafContextHandle, string GDFS3TRaw_S3TDataFileFQP, out string GDFS3TRaw_ErrorText, int GDFS3TRaw_TemplateGrafContextHandle = -1 /*opt parm*/, string GDFS3TRaw_FullLegendTitleText = "" /*opt parm*/, bool GDFS3TRaw_UpdateTargetGrafContextGrafNav = true /*opt parm*/, bool GDFS3TRaw_RevealTargetGrafContext = true /*opt parm*/)
    //----------------------------------------------------------------
    //
    //----------------------------------------------------------------
    {
      //
      // Unlike the RDG version of the file, the file is not made flat into accumulated
      // frames, it is only time-relative adjusted. The columns S3T_ORGTIME (original s3t
      // time value), S3T_RAWTEMP (original s3t raw temp value), S3T_TAGNAME (original s3t
      // tag name value), S3T_TAGTEMP (temp value of readings that carry a tag) are emitted
      // into an intermediate file, one row per reading, together with date, time and a
      // relative reading time. The accumulated tag name list is written to a .TAG file and
      // the anomalies found are summarized in a .LOG file.
      //

      //
      // Init return values.
      //
      string GTrac_ErrorText;

      DBGT.ODSN("");
      DBGT.ODSNi("GraphDataFile_S3TRAW() BEGIN");
      DBGT.ODSN("");
      DBGT.ODIndentPlus(2);

      // Init return values.
      GDFS3TRaw_ErrorText = "<Undefined>";

      // Clearing is the first GrafTrac call; a failure here skips every later step and its message
      // becomes the error text.
      if (GrafTrac.API.GrafTrac_ClearDataSourceFieldGroupInfoAndCheckboxes(GDFS3TRaw_TargetGrafContextHandle, out GTrac_ErrorText) != true)
      {
        //
        // Error clearing field group info
        //
        GDFS3TRaw_ErrorText = GTrac_ErrorText;
      }
      // clear...
      else
      {
        //
        // Generate raw time-only relative (no grouped frames) intermediate data file.
        //
        string ChStudy_S3TDataFileFQP;

        string ChStudy_S3TRawDataFileAsTimeRelativeFQP;
        string ChStudy_S3TRawDataFileAsTimeRelative_SchemaINIFQP;

        ChStudy_S3TDataFileFQP = GDFS3TRaw_S3TDataFileFQP;
        // The intermediate file goes into the temp folder, named 'f' plus the source extension.
        // Source run7.RAW gives f.RAW, with the converter's f.LOG and f.TAG next to it. The name
        // ignores the source base name, so successive calls overwrite one another.
        ChStudy_S3TRawDataFileAsTimeRelativeFQP = Path.Combine(_InSight_Globals.InSight_TempFilePath, "f" + Path.GetExtension(ChStudy_S3TDataFileFQP));
        // The schema goes into the application folder under the shared fixed name.
        ChStudy_S3TRawDataFileAsTimeRelative_SchemaINIFQP = Path.Combine(_InSight_Globals.InSight_AppPath, SRC_DataFileTools._DataFileTools_SchemaINIFileName);

        //
        // Generate intermediate data file AND data source info
        //
        string[] AccumDataFileTagNameSet;

        // False keeps individual per-clump tag count anomalies out of the log; they are still
        // counted in the summary.
        if (SRC_DataFileTools.BuildTimeRelativeDataFile_S3TRAW(ChStudy_S3TDataFileFQP,
            ChStudy_S3TRawDataFileAsTimeRelativeFQP,
            ChStudy_S3TRawDataFileAsTimeRelative_SchemaINIFQP,
            out AccumDataFileTagNameSet,
            out GTrac_ErrorText,
            false) != true)
        {
          //
          // Error generating accumulator intermediate file
          //
          GDFS3TRaw_ErrorText = GTrac_ErrorText;

        } // end if(SRC_DataFileTools.BuildTimeRelativeDataFile_S3TRAW() != true) ...
        else
        {
          //
          // Connect data info to GrafContext...it'll clean up after itself if need be
          //
          GrafTrac.API.DBToolsDataSourceAddressInfoType GTrac_DataSourceAddressInfoObj;

          // The data source is built from the path of the intermediate file just written, so this
          // must follow the conversion.
          if (GrafTrac.API.GrafTrac_BuildDataSourceAddressInfo_DELIMTEXT(ChStudy_S3TRawDataFileAsTimeRelativeFQP, "", Int32.MaxValue, Int32.MaxValue, out GTrac_DataSourceAddressInfoObj, out GTrac_ErrorText) != true)
          {
            //
            // Error building GrafTrac data source address info for intermediate file
            //
            GDFS3TRaw_ErrorText = GTrac_ErrorText;

          } // end if(GrafTrac.API.GrafTrac_BuildDataSourceAddressInfo_DELIMTEXT() != true) ...
          else
          {
            // The context is connected to the data source before any field group is added; the
            // groups below name columns of this source.
            if (GrafTrac.API.GrafTrac_ConnectDataSourceToGrafContext(GDFS3TRaw_TargetGrafContextHandle, GTrac_DataSourceAddressInfoObj, out GTrac_ErrorText) != true)
            {
              //
              // Error connecting GrafTrac data source to graph context
              //
              GDFS3TRaw_ErrorText = GTrac_ErrorText;

            } // end if(GrafTrac.API.GrafTrac_ConnectDataSourceToGrafContext() != true) ...
            else
            {
              //
              // Populate GrafContext to indicate data source field groups...
              //
              GDFS3TRaw_ErrorText = "";

              // -1 is the no-template sentinel, meaning groups and navigator settings are built
              // here; any other handle copies that context's state instead.
              if (GDFS3TRaw_TemplateGrafContextHandle == -1)
              {
                // populate and add field group for original S3T_RAWTEMP in .RAW file
                if (DoPopulateAndAddDataSourceFieldGroup(GDFS3TRaw_TargetGrafContextHandle, InSight.Translation.GetTranslation(SRC_DataFileTools._DataFileTools_SchemaINIFile_RAW_RAWTempFieldName), SRC_DataFileTools._DataFileTools_SchemaINIFile_RAW_RAWTempFieldName + "%", Color.Black, GrafTrac.API.GraphYAxisIDType.GraphYAxisID_Temperature /* fixed */, out GTrac_ErrorText) != true)
                {
                  GDFS3TRaw_ErrorText = GTrac_ErrorText;

                } // end if(DoPopulateAndAddDataSourceFieldGroup() ...
                else
                {
                  // populate and add field group for S3T_TAGTEMP, those readings that carry a tag
                  if (DoPopulateAndAddDataSourceFieldGroup(GDFS3TRaw_TargetGrafContextHandle, InSight.Translation.GetTranslation(SRC_DataFileTools._DataFileTools_SchemaINIFile_RAW_TagTempFieldName), SRC_DataFileTools._DataFileTools_SchemaINIFile_RAW_TagTempFieldName + "*", Color.Red, GrafTrac.API.GraphYAxisIDType.GraphYAxisID_Temperature /* fixed */, out GTrac_ErrorText) != true)
                  {
                    GDFS3TRaw_ErrorText = GTrac_ErrorText;

                  } // end if(DoPopulateAndAddDataSourceFieldGroup() ...
                  else
                  {
                    // establish default zoom navigator settings...
                    if (GrafTrac.API.GrafTrac_SetGrafNavScopeLimits(GDFS3TRaw_TargetGrafContextHandle, 0.001f, 100.0 /* 100 hours */, out GTrac_ErrorText) != true)
                    {
                      GDFS3TRaw_ErrorText = GTrac_ErrorText;

                    } // end if(GrafTrac.API.GrafTrac_SetGrafNavScopeLimits())...
                    else if (GrafTrac.API.GrafTrac_SetGrafNavScopeFine(GDFS3TRaw_TargetGrafContextHandle, 3.0 /* 3 hours */, out GTrac_ErrorText) != true)
                    {
                      GDFS3TRaw_ErrorText = GTrac_ErrorText;

                    } // end ese if(GrafTrac.API.GrafTrac_SetGrafNavScopeFine())...
                    else if (GrafTrac.API.GrafTrac_SetGrafNavPositionFine(GDFS3TRaw_TargetGrafContextHandle, 100.0 /* 100 hours */, out GTrac_ErrorText) != true)
                    {
                      GDFS3TRaw_ErrorText = GTrac_ErrorText;
                    }

                  } // end else from if(DoPopulateAndAddDataSourceFieldGroup() ...

                } // end else from if(DoPopulateAndAddDataSourceFieldGroup() ...

              } // end if(GDFS3TRaw_TemplateGrafContextHandle == -1) ...
              else
              {
                // use an existing graphic display context as a template for the new one...
                if (GrafTrac.API.GrafTrac_CopyGrafContextState(GDFS3TRaw_TemplateGrafContextHandle, GDFS3TRaw_TargetGrafContextHandle, true, true, out GTrac_ErrorText) != true)
                {
                  GDFS3TRaw_ErrorText = GTrac_ErrorText;

                } // end if(GrafTrac.API.GrafTrac_CopyGrafContext() ...
                else if (GrafTrac.API.GrafTrac_SetGrafContextFullLegendTitleInfo(GDFS3TRaw_TargetGrafContextHandle, GDFS3TRaw_FullLegendTitleText, "", 0f, out GTrac_ErrorText) != true)
                {
                  GDFS3TRaw_ErrorText = GTrac_ErrorText;
                }

              } // end else from if(GDFS3TRaw_TemplateGrafContextHandle == -1) ...

              //
              // Setup data source cell checkboxes if all else above is OK
              if (GDFS3TRaw_ErrorText != "")
              {
                // There was an error linking the file.
              }
              else if (GrafTrac.API.GrafTrac_SetupDataSourceFieldGroupCheckboxes(GDFS3TRaw_TargetGrafContextHandle, 6 /* 6 *.70 = ~4; 333 *.6 = 200; */, "Arial", 10.0f /* 12.0 *.70 = ~8.4; */, out GTrac_ErrorText) != true)
              {
                GDFS3TRaw_ErrorText = GTrac_ErrorText;

              } // end if(GrafTrac.API.GrafTrac_SetupDataSourceFieldGroupCheckboxes() ...
              //
              // Finally, update GrafContext and reveal if all else above is OK
              else if (GrafTrac.API.GrafTrac_UpdateGrafContext(GDFS3TRaw_TargetGrafContextHandle, GDFS3TRaw_UpdateTargetGrafContextGrafNav, true, GDFS3TRaw_RevealTargetGrafContext, out GTrac_ErrorText) != true)
              {
                GDFS3TRaw_ErrorText = GTrac_ErrorText;

              } // end if(GrafTrac.API.GrafTrac_UpdateGrafContext() ...
              else
              {
                // All Good
                GDFS3TRaw_ErrorText = "";

              } // end else from if(GrafTrac.API.GrafTrac_UpdateGrafContext() ...

            } // end else from if(GrafTrac.API.GrafTrac_ConnectDataSourceToGrafContext() ...

          } // end else from if(GrafTrac.API.GrafTrac_BuildDataSourceAddressInfo_DELIMTEXT() ...

        } // end else from if(SRC_DataFileTools.BuildTimeRelativeDataFile_S3TRAW() ...

      } // end else from if(GrafTrac.API.GrafTrac_ClearDataSourceFieldGroupInfoAndCheckboxes() ...

      //
      // All done.
      //
      bool ReturnVal = (GDFS3TRaw_ErrorText == "");

      DBGT.ODIndentMinus(2);
      DBGT.ODSN("");

      DBGT.ODSiOpt("GraphDataFile_S3TRAW() END", ReturnVal, "", "..." + GDFS3TRaw_ErrorText);
      DBGT.ODSN("");
      DBGT.ODSN("");

      return (ReturnVal);

    } // end GraphDataFile_S3TRAW() */

    /// <summary>
    /// Reads the palette file name stored under the content type's enum name in the palette INI
    /// section, and falls back to the given default name when that read fails. It then loads the
    /// file from the application folder into the target array. The load status is returned, but the
    /// graph methods ignore it and use whatever the array holds; when it stays empty, their fields
    /// are drawn in gray.
    /// </summary>
    private static SRC_ColorPalatteTools.CPToolsBoolWithErrType LoadPreferredColorPalatte(DataFileContentType LPCP_DataFileContent, string LPCP_FallbackColorPalatteFileName, ref Color[] LPCP_TargetColorSet)
    {
 
      string CPTools_ErrorText = "";
      string LPCP_DataFileContentName;
      string LPCP_PreferredPalatteFileName = "";
      string LPCP_PreferredPalatteFileFQP;

      SRC_ColorPalatteTools.CPToolsBoolWithErrType ReturnVal;

      // The enum name, such as 'FileContent_Xenotest', serves as the INI key.
      LPCP_DataFileContentName = Enum.GetName(typeof(DataFileContentType), LPCP_DataFileContent);

      DBGT.ODSi(".Read " + LPCP_DataFileContentName  +  " color palatte file name...");
      if (LIB_INITools.ReadINIKeyInfo(_InSight_Globals.InSight_AppINIFileFQP,
      _DataFileTools_INIFile_SEC_ColorPalatteFiles,
      LPCP_DataFileContentName,
      out LPCP_PreferredPalatteFileName,
      out CPTools_ErrorText) != true)
      {

        // Error reading palatte file name from config file; use default color palatte
        DBGT.ODSN(CPTools_ErrorText);
        DBGT.ODSi(".Using default " + LPCP_DataFileContentName + " color palatte...");

        // The fallback is taken only when the key could not be read; a name found in the INI is
        // used as it is.
        LPCP_PreferredPalatteFileName = LPCP_FallbackColorPalatteFileName;

      } // end if(LIB_INITools.ReadINIKeyInfo() ...
      DBGT.ODSN(LPCP_PreferredPalatteFileName);

      // Palette file names are relative to the application folder.
      LPCP_PreferredPalatteFileFQP = Path.Combine(_InSight_Globals.InSight_AppPath, LPCP_PreferredPalatteFileName);
      ReturnVal = SRC_ColorPalatteTools.LoadColorSet(LPCP_PreferredPalatteFileFQP, true, ref LPCP_TargetColorSet, out CPTools_ErrorText);

      DBGT.ODSi(".Load color set from '" + LPCP_PreferredPalatteFileName + "'...");
      if (ReturnVal != SRC_ColorPalatteTools.CPToolsBoolWithErrType.CPBoolWErr_TRUE)
      {
        // use default colors
        DBGT.ODSN("DEFAULT..." + CPTools_ErrorText);

      } // end if(ReturnVal != SRC_ColorPalatteTools.CPToolsBoolWithErrType.CPBoolWErr_TRUE) ...
      else
      {
        DBGT.ODSN("OK");
      } // end else from if(ReturnVal != SRC_ColorPalatteTools.CPToolsBoolWithErrType.CPBoolWErr_TRUE) ...      
      DBGT.ODSNi(".Color palette entry count..." + LPCP_TargetColorSet.Length.ToString());

      return (ReturnVal);

    } // end LoadPreferredColorPalatte() 

    /// <summary>
    /// Graphs an S3T readings file. It loads the preferred palette, clears the context, converts
    /// the source into phase-aligned frames and connects the result. It then adds one field group
    /// per discovered tag, in the order the tags first appeared, or copies a template context.
    /// Navigator settings, checkboxes and the final update follow only when nothing failed.
    /// </summary>
    public static bool GraphDataFile_S3TRDG(int GDFS3TRdg_TargetGrafContextHandle, string GDFS3TRdg_S3TDataFileFQP, out string GDFS3TRdg_ErrorText, int GDFS3TRdg_TemplateGrafContextHandle = -1 /*opt parm*/, string GDFS3TRdg_FullLegendTitleText = "" /*opt parm*/, bool GDFS3TRdg_UpdateTargetGrafContextGrafNav = true /*opt parm*/, bool GDFS3TRdg_RevealTargetGrafContext = true /*opt parm*/)
    //----------------------------------------------------------------
    //
    //----------------------------------------------------------------
    {
      DBGT.ODSN("");
      DBGT.ODSNi("GraphDataFile_S3TRDG() BEGIN");
      DBGT.ODSN("");
      DBGT.ODIndentPlus(2);

      // Init return values.
      GDFS3TRdg_ErrorText = "<Undefined>";

      //
      // Initialize field color set from color palatte
      //
      Color[] colorPalatte = new Color[0];

      // The returned status is ignored; an empty palette simply makes every non-reference tag
      // gray.
      LoadPreferredColorPalatte(DataFileContentType.FileContent_S3TDataFileTempRDG, "WXView_S3TTempData.COL", ref colorPalatte);

      string GTrac_ErrorText;
      if (GrafTrac.API.GrafTrac_ClearDataSourceFieldGroupInfoAndCheckboxes(GDFS3TRdg_TargetGrafContextHandle, out GTrac_ErrorText) != true)
      {
        //
        // Error clearing field group info
        //
        GDFS3TRdg_ErrorText = GTrac_ErrorText;

      } // end if(GrafTrac.API.GrafTrac_ClearDataSourceFieldGroupInfoAndCheckboxes() ...
      else
      {
        //
        // Generate flat data file.
        //
        string ChStudy_S3TDataFileFQP;

        string ChStudy_S3TDataFileAsFlatFileFQP;
        string ChStudy_S3TDataFileAsFlatFile_SchemaINIFQP;

        ChStudy_S3TDataFileFQP = GDFS3TRdg_S3TDataFileFQP;
        // Same temp naming as the raw path: 'f' plus the source extension.
        ChStudy_S3TDataFileAsFlatFileFQP = Path.Combine(_InSight_Globals.InSight_TempFilePath, "f" + Path.GetExtension(ChStudy_S3TDataFileFQP));
        ChStudy_S3TDataFileAsFlatFile_SchemaINIFQP = Path.Combine(_InSight_Globals.InSight_AppPath, SRC_DataFileTools._DataFileTools_SchemaINIFileName);

        //
        // Generate intermediate data file AND data source info
        //
        string[] AccumDataFileTagNameSet;

        // The tag name set returned here lists the frame file's tag columns in order and drives
        // the field groups below.
        if (SRC_DataFileTools.BuildPhaseAlignedDataFile_S3T(ChStudy_S3TDataFileFQP,
            ChStudy_S3TDataFileAsFlatFileFQP,
            ChStudy_S3TDataFileAsFlatFile_SchemaINIFQP,
            out AccumDataFileTagNameSet,
            out GTrac_ErrorText) != true)
        {
          //
          // Error generating accumulator intermediate file
          //
          GDFS3TRdg_ErrorText = GTrac_ErrorText;

        } // end if(SRC_DataFileTools.BuildPhaseAlignedDataFile_S3T() != true) ...
        else
        {
          //
          // Connect data info to GrafContext...it'll clean up after itself if need be
          //
          GrafTrac.API.DBToolsDataSourceAddressInfoType GTrac_DataSourceAddressInfoObj;

          if (GrafTrac.API.GrafTrac_BuildDataSourceAddressInfo_DELIMTEXT(ChStudy_S3TDataFileAsFlatFileFQP, "", Int32.MaxValue, Int32.MaxValue, out GTrac_DataSourceAddressInfoObj, out GTrac_ErrorText) != true)
          {
            //
            // Error building GrafTrac data source address info for intermediate file
            //
            GDFS3TRdg_ErrorText = GTrac_ErrorText;

          } // end if(GrafTrac.API.GrafTrac_BuildDataSourceAddressInfo_DELIMTEXT() != true) ...
          else
          {
            if (GrafTrac.API.GrafTrac_ConnectDataSourceToGrafContext(GDFS3TRdg_TargetGrafContextHandle, GTrac_DataSourceAddressInfoObj, out GTrac_ErrorText) != true)
            {
              //
              // Error connecting GrafTrac data source to graph context
              //
              GDFS3TRdg_ErrorText = GTrac_ErrorText;

            } // end if(GrafTrac.API.GrafTrac_ConnectDataSourceToGrafContext() != true) ...
            else
            {
              //
              // Populate GrafContext to indicate data source field groups...
              //
              GDFS3TRdg_ErrorText = "";

              if (GDFS3TRdg_TemplateGrafContextHandle == -1)
              {
                //
                // AccumDataFileTagNameSet is used to populate the graphing data source.
                //
                GrafTrac.API.GraphFieldGroupInfoType GrafFieldGroupInfoObj;
                string TagName;
                Color ColorToUse;

                // The palette index advances only for non-reference tags. Example with tags T1,
                // REFTAG, T2 and a one-colour palette: T1 takes colour 0, REFTAG is black, and T2
                // finds the palette exhausted and is gray.
                int colorPaletteOffs = 0;

                for (int TagOffs = 0; TagOffs < AccumDataFileTagNameSet.Length; TagOffs++)
                {
                  TagName = AccumDataFileTagNameSet[TagOffs];

                  // Exact, case-sensitive match against the reference tag name.
                  if (TagName == _DataFileTools_ReferenceTagName)
                  {
                    // always Black
                    ColorToUse = Color.Black;
                  } // end if(TagName == _DataFileTools_ReferenceTagName) 
                  else
                  {
                    if (colorPaletteOffs < colorPalatte.Length)
                    {
                      ColorToUse = colorPalatte[colorPaletteOffs];
                    }
                    else
                    {
                      ColorToUse = Color.Gray;
                    }
                    colorPaletteOffs++;
                  } // end else from if(TagName == _DataFileTools_ReferenceTagName) 

                  // The tag name serves as both the display label and the field list, so these
                  // labels are not translated.
                  if (GrafTrac.API.GrafTrac_PopulateDataSourceFieldGroup(TagName, TagName, ColorToUse, GrafTrac.API.GraphYAxisIDType.GraphYAxisID_Temperature /* fixed */, false /* not hidden if no data */, out GrafFieldGroupInfoObj, out GTrac_ErrorText) != true)
                  {
                    // there was an error populating data source field group
                    GDFS3TRdg_ErrorText = GTrac_ErrorText;
                    // The first failure ends the loop; groups added before it stay in the context.
                    break;

                  } // end if(GrafTrac.API.GrafTrac_PopulateDataSourceFieldInfo() ...
                  else if (GrafTrac.API.GrafTrac_AddDataSourceFieldGroupToGrafTracContext(GDFS3TRdg_TargetGrafContextHandle, GrafFieldGroupInfoObj, out GTrac_ErrorText) != true)
                  {
                    // there was an error populating data source field group
                    GDFS3TRdg_ErrorText = GTrac_ErrorText;
                    break;

                  } // end ese if(GrafTrac.API.GrafTrac_AddDataSourceFieldInfo())...

                } // end for() ...

                // Navigator settings are applied only after every group was added.
                if (GDFS3TRdg_ErrorText == "")
                {
                  //
                  // Define GrafNav settings...
                  if (GrafTrac.API.GrafTrac_SetGrafNavScopeLimits(GDFS3TRdg_TargetGrafContextHandle, 1.0, 100.0 /* 100 hours */, out GTrac_ErrorText) != true)
                  {
                    GDFS3TRdg_ErrorText = GTrac_ErrorText;

                  } // end if(GrafTrac.API.GrafTrac_SetGrafNavScopeLimits())...
                  else if (GrafTrac.API.GrafTrac_SetGrafNavScopeFine(GDFS3TRdg_TargetGrafContextHandle, 10.0 /* 10 hours */, out GTrac_ErrorText) != true)
                  {
                    GDFS3TRdg_ErrorText = GTrac_ErrorText;

                  } // end else if(GrafTrac.API.GrafTrac_SetGrafNavScopeFine())...
                  else if (GrafTrac.API.GrafTrac_SetGrafNavPositionFine(GDFS3TRdg_TargetGrafContextHandle, 100.0 /* 100 hours */, out GTrac_ErrorText) != true)
                  {
                    GDFS3TRdg_ErrorText = GTrac_ErrorText;

                  } // end else if(GrafTrac.API.GrafTrac_SetGrafNavPositionFine())...

                } // end if(GDFS3TRdg_ErrorText == "") ...
              } // end if(GDFS3TRdg_TemplateGrafContextHandle == -1) ...
              else
              {
                // use an existing graphic display context as a template for the new one...
                if (GrafTrac.API.GrafTrac_CopyGrafContextState(GDFS3TRdg_TemplateGrafContextHandle, GDFS3TRdg_TargetGrafContextHandle, true, true, out GTrac_ErrorText) != true)
                {
                  GDFS3TRdg_ErrorText = GTrac_ErrorText;

                } // end if(GrafTrac.API.GrafTrac_CopyGrafContext() ...
                else if (GrafTrac.API.GrafTrac_SetGrafContextFullLegendTitleInfo(GDFS3TRdg_TargetGrafContextHandle, GDFS3TRdg_FullLegendTitleText, "", 0f, out GTrac_ErrorText) != true)
                {
                  GDFS3TRdg_ErrorText = GTrac_ErrorText;

                } // end ese if(GrafTrac.API.GrafTrac_SetGrafContextFullLegendTitleInfo())...

              } // end else from if(GDFS3TRdg_TemplateGrafContextHandle == -1) ...

              //
              // Setup data source cell checkboxes if all else above is OK
              if (GDFS3TRdg_ErrorText != "")
              {
                // There was an error linking the file.
              }
              else if (GrafTrac.API.GrafTrac_SetupDataSourceFieldGroupCheckboxes(GDFS3TRdg_TargetGrafContextHandle, 6 /* 6 *.70 = ~4; 333 *.6 = 200; */, "Arial", 10.0f /* 12.0 *.70 = ~8.4; */, out GTrac_ErrorText) != true)
              {
                GDFS3TRdg_ErrorText = GTrac_ErrorText;

              } // end if(GrafTrac.API.GrafTrac_SetupDataSourceFieldGroupCheckboxes() ...
              //
              // Finally, update GrafContext and reveal if all else above is OK
              else if (GrafTrac.API.GrafTrac_UpdateGrafContext(GDFS3TRdg_TargetGrafContextHandle, GDFS3TRdg_UpdateTargetGrafContextGrafNav, true, GDFS3TRdg_RevealTargetGrafContext, out GTrac_ErrorText) != true)
              {
                GDFS3TRdg_ErrorText = GTrac_ErrorText;

              } // end if(GrafTrac.API.GrafTrac_UpdateGrafContext() ...
              else
              {
                // All Good
                GDFS3TRdg_ErrorText = "";

              } // end else from if(GrafTrac.API.GrafTrac_UpdateGrafContext() ...

            } // end else from if(GrafTrac.API.GrafTrac_ConnectDataSourceToGrafContext() ...

          } // end else from GrafTrac.API.GrafTrac_BuildDataSourceAddressInfo_DELIMTEXT() ...

        } // end else from SRC_DataFileTools.BuildPhaseAlignedDataFile_S3T() != true) ...

      } // end else from GrafTrac.API.GrafTrac_ClearDataSourceFieldGroupInfoAndCheckboxes() != true) ...

      //
      // All done.
      //
      bool ReturnVal = (GDFS3TRdg_ErrorText == "");

      DBGT.ODIndentMinus(2);
      DBGT.ODSN("");

      DBGT.ODSiOpt("GraphDataFile_S3TRDG() END", ReturnVal, "", "..." + GDFS3TRdg_ErrorText);
      DBGT.ODSN("");
      DBGT.ODSN("");

      return (ReturnVal);

    } // end GraphDataFile_S3TRDG() 

    /// <summary>
    /// Writes one line to the log stream and, unless told otherwise, also passes it to DBGT.ODSNi.
    /// Exceptions are caught and turned into false plus the message. Callers pass their own out
    /// error parameter here, so each successful log write resets that parameter to empty, and a
    /// failed one leaves the exception text in it before they return.
    /// </summary>
    private static bool WriteDiagInfoLine(StreamWriter WDIL_DiagInfoLogFileRef, string WDIL_DiagInfoLine, out string WDIL_ErrorText, bool WDIL_WriteToDebugString = true)
    //----------------------------------------------------------------
    // 
    //----------------------------------------------------------------
    {
    
      try
      {
        if (WDIL_WriteToDebugString == true)
          DBGT.ODSNi(WDIL_DiagInfoLine);
       
        WDIL_DiagInfoLogFileRef.WriteLine(WDIL_DiagInfoLine);
        WDIL_ErrorText = "";
      } // end try 
      catch (Exception e)
      {
        WDIL_ErrorText = e.Message;
      }

      // The result mirrors the error text, with empty meaning the line was written.
      return (WDIL_ErrorText == "");

    } // end WriteDiagInfoLine() */

    /// <summary>
    /// Converts a raw S3T file line by line without grouping readings into frames. Each valid line
    /// becomes one row: date, time, a running line counter as TESTTIME, source time, raw
    /// temperature, tag and, for tagged rows, the temperature again. Consecutive lines sharing a
    /// source time form a clump, and at each change of source time the finished clump is checked
    /// for five readings and one tag. It also produces the tag name set, a .TAG file, a .LOG
    /// summary and a schema with four appended columns. The finally block closes both streams on
    /// every exit.
    /// </summary>
    public static bool BuildTimeRelativeDataFile_S3TRAW(string BTRDFS3T_SourceRawFileFQP, string BTRDFS3T_TargetTimeRelativeRawFileFQP, string BTRDFS3T_TargetSchemaINIFQP, out string[] BTRDFS3T_AccumTagNameSet, out string BTRDFS3T_ErrorText, bool BTRDFS3T_ShowUnexpectedClumpTagCountAnomalyDetail = false)
    //----------------------------------------------------------------
    //
    //----------------------------------------------------------------
    {
      string[] DataFile_Lines = new string[0];
      string LIB_ErrorText = "";


      StreamWriter TargetWriteToDataFileStream = null;
      StreamWriter DiagInfoLogFileStream = null;

      // Log and tag files take the target's folder and base name: target f.RAW gives f.LOG and
      // f.TAG.
      string BTRDFS3T_TargetDataFilePath = Path.GetDirectoryName(BTRDFS3T_TargetTimeRelativeRawFileFQP);
      string BTRDFS3T_TargetDataFileName = Path.GetFileNameWithoutExtension(BTRDFS3T_TargetTimeRelativeRawFileFQP);

      string DiagInfoLogFileFQP = Path.Combine(BTRDFS3T_TargetDataFilePath, BTRDFS3T_TargetDataFileName) + ".LOG";
      string AccumDataFileTagNameSetFileFQP = Path.Combine(BTRDFS3T_TargetDataFilePath, BTRDFS3T_TargetDataFileName) + ".TAG";

      BTRDFS3T_ErrorText = "<Undefined>";

      // Empty tag set by default, so failure paths still return a non-null array.
      BTRDFS3T_AccumTagNameSet = new string[0];

      try
      {
        // The whole source is read into memory before any output is opened.
        if (LIB_FileTools.ReadTextFileLines(BTRDFS3T_SourceRawFileFQP, ref DataFile_Lines, out LIB_ErrorText) == false)
        {
          BTRDFS3T_ErrorText = LIB_ErrorText;

          return (false);

        } // end if(LIB_FileTools.ReadTextFileLines() == false) ...

        // create target file stream

        try
        {
          // false overwrites an existing target rather than appending to it.
          TargetWriteToDataFileStream = new StreamWriter(BTRDFS3T_TargetTimeRelativeRawFileFQP, false);
        }
        catch (Exception e)
        {
          BTRDFS3T_ErrorText = e.Message;

          return (false);
        }

        try
        {
          DiagInfoLogFileStream = new StreamWriter(DiagInfoLogFileFQP, false);
        }
        catch (Exception e)
        {
          BTRDFS3T_ErrorText = e.Message;

          return (false);
        }

        // Index 0 is the source header line, so data starts at 1; the loop below sets the same
        // start again.
        int DataFile_Lines_GenFileOffs = 1;   // skip header line
        int DataFile_Lines_GenFileBounds = DataFile_Lines.Length;

        // Source time of the clump being counted; it stays empty until the first valid line sets
        // it.
        string LastClumpOrgTime = "";
        int ClumpReadingCount = 0;
        // Expected readings per clump; a different count is logged as an anomaly.
        int ExpectedClumpReadingCount = 5;

        // Track tagged readings per clump
        int ClumpTagCount = 0;
        // Expected recognised tags per clump, with the reference tag counting as recognised.
        int ExpectedClumpTagCount = 1;

        // Anomaly and reading counters
        int BadDataRecCount = 0;
        int UnexpectedClumpReadingCount = 0;
        int UnexpectedClumpTagCount = 0;
        int NoTagReadingCount = 0;
        int UnrecognizedTagReadingCount = 0;
        int WithTagReadingCount = 0;
        int RefTagReadingCount = 0;

        // Track accumulated tag names
        string AccumDataFileTagNameSet_Search = "|";
        int AccumDataFileTagNameSetIndex;
        int AccumDataFileTagNameSetCount;

        string LogLine;

        string TargetWriteToDataLine;

        // build target data source schema header line....
        string TrgDatSrc_SchemaINIFile_HeaderLine;

        // Header names in the order the rows below are written: date, time, test time, source
        // time, raw temperature, tag name, tagged temperature.
        TrgDatSrc_SchemaINIFile_HeaderLine = SRC_DataFileTools._DataFileTools_S3T_DATE_Tag + SRC_DataFileTools._DataFileTools_SchemaINIFileDelim;
        TrgDatSrc_SchemaINIFile_HeaderLine += SRC_DataFileTools._DataFileTools_S3T_TIME_Tag + SRC_DataFileTools._DataFileTools_SchemaINIFileDelim;
        TrgDatSrc_SchemaINIFile_HeaderLine += SRC_DataFileTools._DataFileTools_CI_TESTTIME + SRC_DataFileTools._DataFileTools_SchemaINIFileDelim;
        TrgDatSrc_SchemaINIFile_HeaderLine += SRC_DataFileTools._DataFileTools_SchemaINIFile_RAW_OrgTimeFieldName + SRC_DataFileTools._DataFileTools_SchemaINIFileDelim;
        TrgDatSrc_SchemaINIFile_HeaderLine += SRC_DataFileTools._DataFileTools_SchemaINIFile_RAW_RAWTempFieldName + SRC_DataFileTools._DataFileTools_SchemaINIFileDelim;
        TrgDatSrc_SchemaINIFile_HeaderLine += SRC_DataFileTools._DataFileTools_SchemaINIFile_RAW_TagNameFieldName + SRC_DataFileTools._DataFileTools_SchemaINIFileDelim;
        TrgDatSrc_SchemaINIFile_HeaderLine += SRC_DataFileTools._DataFileTools_SchemaINIFile_RAW_TagTempFieldName;

        try
        {
          TargetWriteToDataFileStream.WriteLine(TrgDatSrc_SchemaINIFile_HeaderLine);
        }
        catch (Exception e)
        {
          BTRDFS3T_ErrorText = e.Message;

          return (false);
        }

        // TESTTIME counter. It advances by 1.0 in the loop increment, which also runs on
        // 'continue', so a skipped bad line leaves a gap. With the second of three data lines
        // malformed, the written values are 0.0 and 2.0.
        float CurTime = 0.0f;
        string[] DataFile_Lines_Parsed;
        int DataFile_LineEntry_FieldCount;
        // Counts changes of source time, so a file with three clumps yields 2; the summary's
        // per-clump percentages divide by this.
        int DataFile_Lines_ClumpCount = 0;

        // Process all data lines of 'raw' data file...
        for (DataFile_Lines_GenFileOffs = 1; DataFile_Lines_GenFileOffs < DataFile_Lines_GenFileBounds; CurTime += 1.0f, DataFile_Lines_GenFileOffs++)
        {
          // each data line should have this structure
          //
          //      Day;Time;OrgTime;RawTemp;Tag

          string S3T_DataFileLine = DataFile_Lines[DataFile_Lines_GenFileOffs];
          string S3T_GotTag;

          // Five fields is a full line and four a line without a tag; any other count is logged
          // and skipped.
          DataFile_LineEntry_FieldCount = LIB_GenTools.ParseString(S3T_DataFileLine, ";", out DataFile_Lines_Parsed, false);

          switch (DataFile_LineEntry_FieldCount)
          {
            case 5:

              // data line has no missing values...
              S3T_GotTag = DataFile_Lines_Parsed[4];
              break;

            // Four fields: treated as an untagged reading.
            case 4: // data line lacking tag value

              S3T_GotTag = "";
              break;

            default:  // data line LACKS expected component count...SKIP so the rest is readable.

              // Line numbers in the log are 1-based file lines, with the header counted.
              LogLine = " # Line " + (DataFile_Lines_GenFileOffs + 1).ToString("0000") + "...INVALID SOURCE RECORD STRUCTURE..." + S3T_DataFileLine;

              if (WriteDiagInfoLine(DiagInfoLogFileStream, LogLine, out BTRDFS3T_ErrorText, true) != true)
              {
                return (false);
              }
              BadDataRecCount++;

              // A skipped line still advances the TESTTIME counter through the loop increment.
              continue;

          } // end switch(DataFile_LineEntry_FieldCount) }

          string S3T_Day = DataFile_Lines_Parsed[0];
          string S3T_Time = DataFile_Lines_Parsed[1];

          string S3T_OrgTime = DataFile_Lines_Parsed[2];

          string S3T_RawTemp = DataFile_Lines_Parsed[3];

          // The first valid line opens the first clump without counting as a change of source
          // time.
          if (LastClumpOrgTime == "")
            LastClumpOrgTime = S3T_OrgTime;

          //
          // Now determine field content...test results may vary without warning, so
          // the layout of the frame records has to be done defensively...
          //
          bool AccumDataFileTagNameSet_IsRecognizedTag = false;

          // An empty fifth field counts as an untagged reading, the same as a four-field line.
          if (S3T_GotTag == "")
          {
            NoTagReadingCount++;
          }
          else if (S3T_GotTag == _DataFileTools_UnrecognizedTagName)
          {
            // Unrecognised tags are logged and counted, then cleared, so the row is written
            // untagged and its TAGTEMP stays empty.
            UnrecognizedTagReadingCount++;

            LogLine = " # Line " + (DataFile_Lines_GenFileOffs + 1).ToString("0000") + "...UNRECOGNIZED TAG -> " + S3T_GotTag + "..." + S3T_DataFileLine;

            if (WriteDiagInfoLine(DiagInfoLogFileStream, LogLine, out BTRDFS3T_ErrorText, true) != true)
              return (false);

            S3T_GotTag = "";
          } // end if(S3T_GotTag == _DataFileTools_UnrecognizedTagName) 
          else if (S3T_GotTag == _DataFileTools_ReferenceTagName)
          {
            // Reference readings count as recognised, so the reference tag enters the tag set and
            // counts toward the clump's tag total.
            RefTagReadingCount++;
            AccumDataFileTagNameSet_IsRecognizedTag = true;
          } // end if(S3T_GotTag == _DataFileTools_ReferenceTagName) 
          else
          {
            WithTagReadingCount++;
            AccumDataFileTagNameSet_IsRecognizedTag = true;

          } // end else from if(S3T_GotTag == "") ...

          // The search string starts as '|' and grows as '|A|B|'. Searching for the name between
          // bars keeps a name from matching inside a longer one, so 'T1' is not found in '|T10|'.
          // Only recognised tags, the reference tag included, are added, in order of first
          // appearance.
          if ((AccumDataFileTagNameSet_IsRecognizedTag == true) && (AccumDataFileTagNameSet_Search.IndexOf("|" + S3T_GotTag + "|", 0) == -1))
          {
            AccumDataFileTagNameSet_Search += S3T_GotTag + "|";
          }

          // A new source time closes the previous clump. The current line is then counted into the
          // new clump, because the counters are incremented after this check. The file's last
          // clump is never checked, since no later line closes it.
          if (S3T_OrgTime != LastClumpOrgTime)
          {
            if (ClumpReadingCount != ExpectedClumpReadingCount)
            {
              LogLine = " # Line " + (DataFile_Lines_GenFileOffs + 1).ToString("0000") + "...UNEXPECTED CLUMP READING COUNT...(Expected=" + ExpectedClumpReadingCount.ToString() + "/Actual=" + ClumpReadingCount.ToString() + ")..." + S3T_DataFileLine;

              if (WriteDiagInfoLine(DiagInfoLogFileStream, LogLine, out BTRDFS3T_ErrorText, true) != true)
                return (false);

              UnexpectedClumpReadingCount++;

            } // end if(ClumpReadingCount != ExpectedClumpReadingCount) ...

            // Tag count anomalies are counted regardless of the flag; the flag only controls
            // whether each one is logged.
            if (ClumpTagCount != ExpectedClumpTagCount)
            {
              if (BTRDFS3T_ShowUnexpectedClumpTagCountAnomalyDetail == true)
              {
                LogLine = " # Line " + (DataFile_Lines_GenFileOffs + 1).ToString("0000") + "...UNEXPECTED CLUMP TAG COUNT...(Expected=" + ExpectedClumpTagCount.ToString() + "/Actual=" + ClumpTagCount.ToString() + ")..." + S3T_DataFileLine;

                if (WriteDiagInfoLine(DiagInfoLogFileStream, LogLine, out BTRDFS3T_ErrorText, true) != true)
                  return (false);
              }
              UnexpectedClumpTagCount++;

            } // end if(ClumpTagCount != ExpectedClumpTagCount) ...

            // reset for new frame
            ClumpReadingCount = 0;
            ClumpTagCount = 0;
            LastClumpOrgTime = S3T_OrgTime;
            DataFile_Lines_ClumpCount++; // accumulates total frames
          } // end if(S3T_OrgTime != LastClumpOrgTime) ...

          string TrgDatSrc_Field_TagTemp;

          // TAGTEMP repeats the raw temperature only on tagged rows and is left empty otherwise,
          // so the tagged series has gaps.
          if (S3T_GotTag != "")
            TrgDatSrc_Field_TagTemp = S3T_RawTemp;
          else
            TrgDatSrc_Field_TagTemp = "";

          // target data line
          // S3T_DATE;S3T_TIME;TESTTIME;S3T_ORGTIME;S3T_RAWTEMP;S3T_TAGNAME;S3T_TAGTEMP

          TargetWriteToDataLine = S3T_Day;
          TargetWriteToDataLine += SRC_DataFileTools._DataFileTools_SchemaINIFileDelim;

          TargetWriteToDataLine += S3T_Time;
          TargetWriteToDataLine += SRC_DataFileTools._DataFileTools_SchemaINIFileDelim;

          // One decimal, formatted with the current culture's decimal separator.
          TargetWriteToDataLine += CurTime.ToString("0.0");
          TargetWriteToDataLine += SRC_DataFileTools._DataFileTools_SchemaINIFileDelim;

          TargetWriteToDataLine += S3T_OrgTime;
          TargetWriteToDataLine += SRC_DataFileTools._DataFileTools_SchemaINIFileDelim;

          TargetWriteToDataLine += S3T_RawTemp;
          TargetWriteToDataLine += SRC_DataFileTools._DataFileTools_SchemaINIFileDelim;

          TargetWriteToDataLine += S3T_GotTag;
          TargetWriteToDataLine += SRC_DataFileTools._DataFileTools_SchemaINIFileDelim;

          TargetWriteToDataLine += TrgDatSrc_Field_TagTemp;

          //
          // We have enough time and reading info to write a row to the target file
          //
          try
          {
            TargetWriteToDataFileStream.WriteLine(TargetWriteToDataLine);
          }
          catch (Exception e)
          {
            BTRDFS3T_ErrorText = e.Message;

            return (false);
          }
          // Counted after the row is written, so the line that opened a new clump is that clump's
          // first reading.
          ClumpReadingCount++;

          if (AccumDataFileTagNameSet_IsRecognizedTag == true)
            ClumpTagCount++;

        } // end for(DataFile_Lines_GenFileOffs = 1;...

        // The reading total is every source line after the header, bad ones included. The summary
        // percentages use float division, so a zero clump or reading count prints NaN or Infinity
        // instead of throwing.
        int TotalReadingCount = DataFile_Lines_GenFileBounds - 1;

        //
        // Write diagnostic information now that it has been accumulated...
        //
        string[] DiagInfoLogStringSet = new string[] {
            "",
            ".Results summary for '" + BTRDFS3T_SourceRawFileFQP + "'..." + DateTime.Now.ToString(),
            "",
            " > Total 'Invalid Source Record Structure' anomalies..." + BadDataRecCount.ToString() +
                "..." + ((float)BadDataRecCount / (float)DataFile_Lines_ClumpCount * 100.00f).ToString() +
                "% of clumps..." + ((float)BadDataRecCount / (float)TotalReadingCount * 100.00f).ToString() + "% of readings",
            " > Total 'Unexpected Clump Reading Count' anomalies...." + UnexpectedClumpReadingCount.ToString() +
                "..." + ((float)UnexpectedClumpReadingCount / (float)DataFile_Lines_ClumpCount * 100.00f).ToString() + "% of clumps",
            " > Total 'Unexpected Clump Tag Count' anomalies........" + UnexpectedClumpTagCount.ToString() +
                "..." + ((float)UnexpectedClumpTagCount / (float)DataFile_Lines_ClumpCount * 100.00f).ToString() + "% of clumps",
            "",
            " > Total 'No Tag' readings............................." + NoTagReadingCount.ToString() +
                "..." + ((float)NoTagReadingCount / (float)TotalReadingCount * 100.00f).ToString() + "% of readings",
            " > Total 'Unrecognized Tag [BADTAG]' readings.........." + UnrecognizedTagReadingCount.ToString() +
                "..." + ((float)UnrecognizedTagReadingCount / (float)TotalReadingCount * 100.00f).ToString() + "% of readings",
            " > Total 'With Tag' readings (excludes ref tags)......." + WithTagReadingCount.ToString() +
                "..." + ((float)WithTagReadingCount / (float)TotalReadingCount * 100.00f).ToString() + "% of readings",
            " > Total 'Reference Tag' readings......................" + RefTagReadingCount.ToString() +
                "..." + ((float)RefTagReadingCount / (float)TotalReadingCount * 100.00f).ToString() + "% of readings",
            "",
            ".Tag Name List" };

        int IterOffs;
        int IterBounds;
      
        // Summary lines go to the log in order, followed by the tag list below.
        for (IterOffs = 0, IterBounds = DiagInfoLogStringSet.Length; IterOffs < IterBounds; IterOffs++)
        {
          if (WriteDiagInfoLine(DiagInfoLogFileStream, DiagInfoLogStringSet[IterOffs], out BTRDFS3T_ErrorText, true) != true)
            return (false);
        }

        // With no recognised tag the search string stays '|', and the .TAG file is written from
        // the empty array set at the start.
        if (AccumDataFileTagNameSet_Search != "|")
        {
          // The outer bars are stripped before splitting: '|T1|REFTAG|' becomes 'T1|REFTAG' and
          // yields T1 and REFTAG.
          AccumDataFileTagNameSetCount = LIB_GenTools.ParseString(AccumDataFileTagNameSet_Search.Substring(1, AccumDataFileTagNameSet_Search.Length - 2), "|", out BTRDFS3T_AccumTagNameSet, false);

          for (AccumDataFileTagNameSetIndex = 0; AccumDataFileTagNameSetIndex < AccumDataFileTagNameSetCount; AccumDataFileTagNameSetIndex++)
          {
            if (WriteDiagInfoLine(DiagInfoLogFileStream, " > " + BTRDFS3T_AccumTagNameSet[AccumDataFileTagNameSetIndex], out BTRDFS3T_ErrorText, true) != true)
              return (false);
          } // end for(AccumDataFileTagNameSetIndex = 0;...

        } // end if(AccumDataFileTagNameSet_Search != "|") ...

        //
        // Write frame tag name set to .TAG file...
        //
        DBGT.ODSi(".Write frame tag name set to .TAG file...");
        // Tag names are written one per line and unquoted, unlike the phase-aligned converter's
        // quoted list.
        if (LIB_FileTools.WriteTextFileLines(AccumDataFileTagNameSetFileFQP, BTRDFS3T_AccumTagNameSet, out LIB_ErrorText) != true)
        {
          BTRDFS3T_ErrorText = LIB_ErrorText;

          return (false);
        }
        DBGT.ODSN("OK");
        DBGT.ODSN("");

        //
        // Build and emit target data schema .INI
        //
        int TrgDatSrc_SchemaINIFileFieldStartColNum = SRC_DataFileTools._DataFileTools_SchemaINIFileStartColNum;  // Col4 first...

        // Four appended columns: source time, raw temperature, tag name and tagged temperature.
        int TrgDatSrc_SchemaINIFileFieldCount = 4 /* must have 4... */;
        int TrgDatSrc_SchemaINIFileBaseLineSetExt_LBound = _DataFileTools_SchemaINIFileBaseLineSet.Length;
        int TrgDatSrc_SchemaINIFileBaseLineSetExt_UBound =
          _DataFileTools_SchemaINIFileBaseLineSet.Length + TrgDatSrc_SchemaINIFileFieldCount;

        // Eight base lines plus four field lines gives exactly twelve slots.
        string[] TrgDatSrc_SchemaINIFile_DataColList = new string[TrgDatSrc_SchemaINIFileBaseLineSetExt_UBound /* exact size */];

        // copy base lines to target
        _DataFileTools_SchemaINIFileBaseLineSet.CopyTo(TrgDatSrc_SchemaINIFile_DataColList, 0 /* dest offset */);

        // add field lines after the base lines
        TrgDatSrc_SchemaINIFile_DataColList[TrgDatSrc_SchemaINIFileBaseLineSetExt_LBound] =
          "Col" + TrgDatSrc_SchemaINIFileFieldStartColNum + "=" + SRC_DataFileTools._DataFileTools_SchemaINIFile_RAW_OrgTimeFieldName +
          _DataFileTools_SchemaINIFile_ALL_FieldNameFieldTypeSep + SRC_DataFileTools._DataFileTools_SchemaINIFile_ALL_TimeDataType;
        // Slot and column number advance together: source time goes to slot 8 as Col4, raw
        // temperature to slot 9 as Col5, and so on up to Col7.
        TrgDatSrc_SchemaINIFileBaseLineSetExt_LBound++; TrgDatSrc_SchemaINIFileFieldStartColNum++;

        TrgDatSrc_SchemaINIFile_DataColList[TrgDatSrc_SchemaINIFileBaseLineSetExt_LBound] =
          "Col" + TrgDatSrc_SchemaINIFileFieldStartColNum + "=" + SRC_DataFileTools._DataFileTools_SchemaINIFile_RAW_RAWTempFieldName +
          _DataFileTools_SchemaINIFile_ALL_FieldNameFieldTypeSep + SRC_DataFileTools._DataFileTools_SchemaINIFile_ALL_ReadingDataType;
        TrgDatSrc_SchemaINIFileBaseLineSetExt_LBound++; TrgDatSrc_SchemaINIFileFieldStartColNum++;

        // The tag name column is typed Text; the other three appended columns are Single.
        TrgDatSrc_SchemaINIFile_DataColList[TrgDatSrc_SchemaINIFileBaseLineSetExt_LBound] =
          "Col" + TrgDatSrc_SchemaINIFileFieldStartColNum + "=" + SRC_DataFileTools._DataFileTools_SchemaINIFile_RAW_TagNameFieldName +
          _DataFileTools_SchemaINIFile_ALL_FieldNameFieldTypeSep + SRC_DataFileTools._DataFileTools_SchemaINIFile_ALL_TagNameDataType;
        TrgDatSrc_SchemaINIFileBaseLineSetExt_LBound++; TrgDatSrc_SchemaINIFileFieldStartColNum++;

        TrgDatSrc_SchemaINIFile_DataColList[TrgDatSrc_SchemaINIFileBaseLineSetExt_LBound] =
          "Col" + TrgDatSrc_SchemaINIFileFieldStartColNum + "=" + SRC_DataFileTools._DataFileTools_SchemaINIFile_RAW_TagTempFieldName +
          _DataFileTools_SchemaINIFile_ALL_FieldNameFieldTypeSep + SRC_DataFileTools._DataFileTools_SchemaINIFile_ALL_ReadingDataType;

        // emit the target
        if (LIB_FileTools.WriteTextFileLines(BTRDFS3T_TargetSchemaINIFQP, TrgDatSrc_SchemaINIFile_DataColList, out LIB_ErrorText) != true)
        {
          BTRDFS3T_ErrorText = LIB_ErrorText;

          return (false);
        } // end if(LIB_FileTools.WriteTextFileLines() != true) ...

        // Reached only when every write succeeded.
        BTRDFS3T_ErrorText = "";

        return (true);
      }
      finally
      {
        // Runs on every return, including the early false ones; streams that are still null were
        // never opened.
        if (DiagInfoLogFileStream != null)
          DiagInfoLogFileStream.Close();

        if (TargetWriteToDataFileStream != null)
        {
          TargetWriteToDataFileStream.Close();
        } // end if(TargetWriteToDataFileStream != null) ...
      }

    } // end BuildTimeRelativeDataFile_S3TRAW() */

    /// <summary>
    /// Converts an S3T readings file into one row per frame. Pass one scans from the first data
    /// line and collects distinct tag names, in order of first appearance, until five reference
    /// readings have been seen; that set fixes the output columns. Pass two gathers one reading per
    /// tag and writes a row when the reference reading arrives, logging invalid lines and
    /// unrecognised, unexpected, duplicate and missing tags. Finally it writes the log summary with
    /// per-tag statistics, a quoted tag list to .TAG, and a schema with one Single column per tag.
    /// </summary>
    public static bool BuildPhaseAlignedDataFile_S3T(string BPADFS3T_SourceDataFileFQP, string BPADFS3T_TargetPhaseAlignedDataFileFQP, string BPADFS3T_TargetSchemaINIFQP, out string[] BPADFS3T_FrameTagNameSet, out string BPADFS3T_ErrorText)
    //----------------------------------------------------------------
    //
    //----------------------------------------------------------------
    {
      string[] DataFile_Lines = new string[0];
      string LIB_ErrorText = "";


      StreamWriter TargetDataFileStream = null;
      StreamWriter DiagInfoLogFileStream = null;

      // Quoted tag names, shared by the .TAG file and the schema's column names.
      string[] FlatFile_TagFieldCol_List = null;

      BPADFS3T_ErrorText = "<Undefined>";

      BPADFS3T_FrameTagNameSet = new string[0];

      string BPADFS3T_TargetDataFilePath = Path.GetDirectoryName(BPADFS3T_TargetPhaseAlignedDataFileFQP);
      string BPADFS3T_TargetDataFileName = Path.GetFileNameWithoutExtension(BPADFS3T_TargetPhaseAlignedDataFileFQP);

      // Log and tag files share the target's folder and base name.
      string DiagInfoLogFileFQP = Path.Combine(BPADFS3T_TargetDataFilePath, BPADFS3T_TargetDataFileName) + ".LOG";
      string FrameTagNameSetFileFQP = Path.Combine(BPADFS3T_TargetDataFilePath, BPADFS3T_TargetDataFileName) + ".TAG";

      try
      {
        // The whole file is held in memory, and both passes index the same array.
        if (LIB_FileTools.ReadTextFileLines(BPADFS3T_SourceDataFileFQP, ref DataFile_Lines, out LIB_ErrorText) == false)
        {
          BPADFS3T_ErrorText = LIB_ErrorText;

          return (false);

        } // end if(LIB_FileTools.ReadTextFileLines() == false) ...

        // create target file stream

        try
        {
          TargetDataFileStream = new StreamWriter(BPADFS3T_TargetPhaseAlignedDataFileFQP, false);
        }
        catch (Exception e)
        {
          BPADFS3T_ErrorText = e.Message;

          return (false);
        }

        try
        {
          DiagInfoLogFileStream = new StreamWriter(DiagInfoLogFileFQP, false);
        }
        catch (Exception e)
        {
          BPADFS3T_ErrorText = e.Message;

          return (false);
        }

        // Pipe-delimited set of discovered tags, searched as '|name|' so that one name cannot
        // match inside another.
        string AccumDataFileTagNameSet_Search = "|";

        //
        // Step 1: create list of frame tags containing tag names...
        //

        int Pass_Offs = 0, Pass_Count = 5 /* 5 phases, or 4 gauges & 1 reference */;

        // Pass one's scan window starts after the header line. Pass_Offs counts the reference
        // readings seen, and the scan stops when it reaches Pass_Count.
        int DataFile_Lines_GenFileOffs = 1 /* skip header line */, DataFile_Lines_GenFileBounds = DataFile_Lines.Length;

        string[] DataFile_Lines_Parsed;
        int DataFile_LineEntry_FieldCount;

        DBGT.ODSNi(".Gather tag names pass " + Pass_Offs.ToString() + "...");
        // Lines after the fifth reference reading are not scanned, so a tag that first appears
        // later is treated as unexpected in pass two and skipped.
        for (; Pass_Offs < Pass_Count && DataFile_Lines_GenFileOffs < DataFile_Lines_GenFileBounds; DataFile_Lines_GenFileOffs++)
        {
          string S3T_DataFileLine = DataFile_Lines[DataFile_Lines_GenFileOffs];

          DataFile_LineEntry_FieldCount = LIB_GenTools.ParseString(S3T_DataFileLine, ";", out DataFile_Lines_Parsed, false);

          // Pass one is strict: a malformed line inside the scan window aborts the whole
          // conversion, while pass two only logs such lines.
          if (DataFile_LineEntry_FieldCount != 5) // must have 5 fields...
          {
            BPADFS3T_ErrorText = "Invalid S3T source data file line structure in line #" + (DataFile_Lines_GenFileOffs + 1).ToString() + " of '" + BPADFS3T_SourceDataFileFQP + "'..." + S3T_DataFileLine;

            return (false);

          } // end if(DataFile_LineEntry_FieldCount != 5) ...

          string S3T_GotTag = DataFile_Lines_Parsed[4];

          // Unrecognised tags never become columns.
          if (S3T_GotTag == _DataFileTools_UnrecognizedTagName)
          {
            DBGT.ODSNi(" > [" + _DataFileTools_UnrecognizedTagName + "] ignored");
          } // end if(S3T_GotTag == _DataFileTools_UnrecognizedTagName) ...
          else
          {
            if (AccumDataFileTagNameSet_Search.IndexOf("|" + S3T_GotTag + "|", 0) == -1)
            {
              DBGT.ODSNi(" > " + S3T_GotTag);
              AccumDataFileTagNameSet_Search += S3T_GotTag + "|";
            }

            // The reference tag is added to the set like any other tag, then counts as one
            // completed pass.
            if (S3T_GotTag == _DataFileTools_ReferenceTagName)
            {
              Pass_Offs++;
              DBGT.ODSNi(".Gather tag names pass " + Pass_Offs.ToString() + "...");
            }
          } // end else from if(S3T_GotTag == _DataFileTools_UnrecognizedTagName) ...

        } // end for(; Pass_Offs < Pass_Count && DataFile_Lines_GenFileOffs < DataFile_Lines_GenFileBounds; DataFile_Lines_GenFileOffs++) ...

        //
        // Any Missing REF tags? Then no frames can be built
        if (Pass_Offs == 0)
        {
          // fail...no frames found...
          BPADFS3T_ErrorText = "No " + _DataFileTools_ReferenceTagName + " entries found in '" + BPADFS3T_SourceDataFileFQP + "'";

          // With no reference reading in the scanned lines no frame could ever be closed, so the
          // conversion fails here.
          return (false);
        } // end if(Pass_Offs == 0) ...
        
        if (AccumDataFileTagNameSet_Search == "|")
        {
          BPADFS3T_ErrorText = "No tag name entries found in '" + BPADFS3T_SourceDataFileFQP + "'";

          return (false);
        } // end if(AccumDataFileTagNameSet_Search == "|") ...

        //
        // Step 2: accumulate readings into frame, and create emit target file...
        //

        // convert the discovered tags into a set of strings used directly to mold the
        // target data file.
        LIB_GenTools.ParseString(AccumDataFileTagNameSet_Search.Substring(1, AccumDataFileTagNameSet_Search.Length - 2), "|",
          out BPADFS3T_FrameTagNameSet, false);

        // per-frame-tag reading for frame...
        float[] FrameReadingSet = new float[BPADFS3T_FrameTagNameSet.Length];
        // These arrays, together with FrameReadingSet above, run parallel to the tag name set:
        // index i refers to tag i. These flags mark tags that received a second reading in the
        // current frame.
        bool[] DuplicateFrameReadingStateSet = new bool[BPADFS3T_FrameTagNameSet.Length];
        // Per-tag statistics for the summary, indexed like the tag name set.
        SRC_DataFileTools.TagStatInfoType[] TagStatInfoSet = new SRC_DataFileTools.TagStatInfoType[BPADFS3T_FrameTagNameSet.Length];

        // Track total statistics
        int TotalInvalidS3TSourceDataFileRecordCount = 0, TotalUnrecognizedTagNameCount = 0, TotalUnexpectedTagNameCount = 0, TotalDuplicateFrameReadingCount = 0;

        int TotalFrameTagNameIsMissingCount = 0, TotalMissingReferenceTagNameCount = 0, TotalFrameCount = 0;

        // Counts values written into frame rows, reference readings included; it is the
        // denominator of the per-reading percentages.
        int TotalValidReadingCount = 0;

        // EmptyFrame and ResetFrameReadingSet are raised after each written frame, so the next
        // line processed starts a clean frame; both start true for the first frame.
        bool EmptyFrame = true;
        bool ResetFrameReadingSet = true;

        //
        // Build and write target file fields...
        //
        string TrgDatSrc_SchemaINIFile_HeaderLine;

        // The third header column is named TESTTIME, but frame rows put the reference reading's
        // source time there.
        TrgDatSrc_SchemaINIFile_HeaderLine = SRC_DataFileTools._DataFileTools_S3T_DATE_Tag + ";";
        TrgDatSrc_SchemaINIFile_HeaderLine += SRC_DataFileTools._DataFileTools_S3T_TIME_Tag + ";";
        TrgDatSrc_SchemaINIFile_HeaderLine += SRC_DataFileTools._DataFileTools_CI_TESTTIME + ";";

        // One column per tag, in tag set order, with no trailing delimiter.
        for (int TargetFileHeaderLine_FieldOffs = 0; TargetFileHeaderLine_FieldOffs < BPADFS3T_FrameTagNameSet.Length; TargetFileHeaderLine_FieldOffs++)
        {
          TrgDatSrc_SchemaINIFile_HeaderLine += BPADFS3T_FrameTagNameSet[TargetFileHeaderLine_FieldOffs];

          if (TargetFileHeaderLine_FieldOffs < BPADFS3T_FrameTagNameSet.Length - 1)
            TrgDatSrc_SchemaINIFile_HeaderLine += ";";

        } // end for(int TargetFileHeaderLine_FieldOffs = 0; ...

        try
        {
          TargetDataFileStream.WriteLine(TrgDatSrc_SchemaINIFile_HeaderLine);
        }
        catch (Exception e)
        {
          BPADFS3T_ErrorText = e.Message;

          return (false);
        }

        DBGT.ODSNi(".Init per-tag stat info...");
        for (int TagStatInfoIter = 0, TagStatInfoIterUBound = TagStatInfoSet.Length; TagStatInfoIter < TagStatInfoIterUBound; TagStatInfoIter++)
        {
          SRC_DataFileTools.InitTagStatInfo(out TagStatInfoSet[TagStatInfoIter]);
        }

        // Process all data lines of 'raw' data file...
        DBGT.ODSNi(".Accumulate per-frame tag readings and emit in target file as consolidated frame records...");
        DBGT.ODSN("");
        for (DataFile_Lines_GenFileOffs = 1; DataFile_Lines_GenFileOffs < DataFile_Lines_GenFileBounds; DataFile_Lines_GenFileOffs++)
        {
          // float.MaxValue is the 'no reading yet' sentinel for each tag in the frame.
          if (ResetFrameReadingSet == true)
          {
            for (int ResetFrameReadingSet_Offs = 0; ResetFrameReadingSet_Offs < FrameReadingSet.Length; ResetFrameReadingSet_Offs++)
            {
              FrameReadingSet[ResetFrameReadingSet_Offs] = float.MaxValue;
            }
            ResetFrameReadingSet = false;
          }

          // Duplicate flags are cleared at the same point as the readings.
          if (EmptyFrame == true)
          {
            for (int InitDuplicateFrameReadingState_Offs = 0; InitDuplicateFrameReadingState_Offs < DuplicateFrameReadingStateSet.Length; InitDuplicateFrameReadingState_Offs++)
            {
              DuplicateFrameReadingStateSet[InitDuplicateFrameReadingState_Offs] = false;
            }
            EmptyFrame = false;

          } // end if(EmptyFrame == true) ...

          string S3T_DataFileLine = DataFile_Lines[DataFile_Lines_GenFileOffs];

          string[] S3T_DataFileLine_ParsedData;

          // A line with the wrong field count is logged, counted as invalid and skipped.
          if (LIB_GenTools.ParseString(S3T_DataFileLine, ";", out S3T_DataFileLine_ParsedData, false) != 5)
          {
            if (WriteDiagInfoLine(DiagInfoLogFileStream, " # Line " + (DataFile_Lines_GenFileOffs + 1).ToString("0000") + "...INVALID SOURCE RECORD STRUCTURE..." + S3T_DataFileLine, out BPADFS3T_ErrorText, true) != true)
            {
              return (false);
            }
            TotalInvalidS3TSourceDataFileRecordCount++;

            continue;

          } // end if(LIB_GenTools.ParseString() != 5 ...

          // S3T_Day;S3T_Time;S3T_OrgTime;S3T_RawTemp;S3T_GotTag

          string S3T_Day = S3T_DataFileLine_ParsedData[0];
          string S3T_Time = S3T_DataFileLine_ParsedData[1];
          string S3T_OrgTime = S3T_DataFileLine_ParsedData[2];
          string S3T_GotTag = S3T_DataFileLine_ParsedData[4];

          // Unrecognised tags are logged and skipped before the column lookup.
          if (S3T_GotTag == _DataFileTools_UnrecognizedTagName)
          {
            if (WriteDiagInfoLine(DiagInfoLogFileStream, " # Line " + (DataFile_Lines_GenFileOffs + 1).ToString("0000") + "...UNRECOGNIZED TAG -> " + S3T_GotTag + "..." + S3T_DataFileLine, out BPADFS3T_ErrorText, true) != true)
            {
              return (false);
            } // end if(WriteDiagInfoLine() != true) ...

            TotalUnrecognizedTagNameCount++;

            continue;

          } // if(S3T_GotTag == _DataFileTools_UnrecognizedTagName) ...

          // Tags outside the pass-one set have no column and are logged as unexpected.
          int S3T_GotTag_AccumTagNameSetIndex = LIB_GenTools.FindStringInSet(BPADFS3T_FrameTagNameSet, S3T_GotTag);
          if (S3T_GotTag_AccumTagNameSetIndex == -1)
          {
            if (WriteDiagInfoLine(DiagInfoLogFileStream, " # Line " + (DataFile_Lines_GenFileOffs + 1).ToString("0000") + "...UNEXPECTED TAG NAME -> " + S3T_GotTag + "..." + S3T_DataFileLine, out BPADFS3T_ErrorText, true) != true)
            {
              return (false);
            } // end if(WriteDiagInfoLine() != true) ...

            TotalUnexpectedTagNameCount++;

            continue;

          } // end if(S3T_GotTag_AccumTagNameSetIndex == -1) ...

          //
          // Record per-tag total for per-frame statistics
          //
          TagStatInfoSet[S3T_GotTag_AccumTagNameSetIndex].TagStatTagCount++;

          // The tag's count above is taken before the numeric and duplicate checks, so its
          // Readings figure includes lines rejected below.
          string S3T_TagTemp = S3T_DataFileLine_ParsedData[3];

          float S3T_TagTemp_Val;

          // A reading that is empty or not a number in the current culture is logged like a line
          // of the wrong structure and skipped.
          if (float.TryParse(S3T_TagTemp, out S3T_TagTemp_Val) != true)
          {
            if (WriteDiagInfoLine(DiagInfoLogFileStream, " # Line " + (DataFile_Lines_GenFileOffs + 1).ToString("0000") + "...INVALID SOURCE RECORD STRUCTURE..." + S3T_DataFileLine, out BPADFS3T_ErrorText, true) != true)
            {
              return (false);
            }
            TotalInvalidS3TSourceDataFileRecordCount++;

            continue;

          } // end if(float.TryParse() != true) ...

          // A second reading for a tag in the same frame is logged and dropped. The first reading
          // is kept, and the tag is flagged as duplicated for this frame.
          if (FrameReadingSet[S3T_GotTag_AccumTagNameSetIndex] != float.MaxValue)
          {
            if (WriteDiagInfoLine(DiagInfoLogFileStream, " # Line " + (DataFile_Lines_GenFileOffs + 1).ToString("0000") + "...DUPLICATE TAG NAME -> " + S3T_GotTag + "..." + S3T_DataFileLine, out BPADFS3T_ErrorText, true) != true)
            {
              return (false);
            } // end if(WriteDiagInfoLine() != true) ...
            TotalDuplicateFrameReadingCount++;
            DuplicateFrameReadingStateSet[S3T_GotTag_AccumTagNameSetIndex] = true;

            TagStatInfoSet[S3T_GotTag_AccumTagNameSetIndex].TagStatDuplicateCount++;

            continue;
          } // end if(FrameReadingSet[S3T_GotTag_AccumTagNameSetIndex] != float.MaxValue) ...
          else
          {
            // First reading of this tag in the frame.
            FrameReadingSet[S3T_GotTag_AccumTagNameSetIndex] = S3T_TagTemp_Val;
          } // end else from if(FrameReadingSet[S3T_GotTag_AccumTagNameSetIndex] != float.MaxValue) ...

          // The reference reading closes the frame, and its own line supplies date, time and
          // source time for the row.
          if (S3T_GotTag == _DataFileTools_ReferenceTagName)
          {
            // Write complete frame record...start on line

            string TargetDataFileFrameRecordLine = "";
            TargetDataFileFrameRecordLine += S3T_Day;
            TargetDataFileFrameRecordLine += ";";

            TargetDataFileFrameRecordLine += S3T_Time;
            TargetDataFileFrameRecordLine += ";";

            TargetDataFileFrameRecordLine += S3T_OrgTime;

            int FrameReadingSetIndex = 0, FrameTagNameSet_TagCount = FrameReadingSet.Length;

            // Stays true unless some non-reference tag has a reading and no duplicate flag.
            // Example with tags T1, T2, REFTAG: T1 missing and T2 flagged as duplicate leave it
            // true, so the frame is logged as missing its reference.
            bool FrameRecordIsAllDuplicates = true;

            for (; FrameReadingSetIndex < FrameTagNameSet_TagCount; FrameReadingSetIndex++)
            {
              TargetDataFileFrameRecordLine += ";";

              // Present readings are written with four decimals in the current culture's format.
              // Missing ones leave an empty field between delimiters and are logged per tag.
              if (FrameReadingSet[FrameReadingSetIndex] != float.MaxValue)
              {
                TargetDataFileFrameRecordLine += FrameReadingSet[FrameReadingSetIndex].ToString("0.0000");
                TotalValidReadingCount++;
                if (((BPADFS3T_FrameTagNameSet[FrameReadingSetIndex] != _DataFileTools_ReferenceTagName) && (DuplicateFrameReadingStateSet[FrameReadingSetIndex] != true)) == true)
                {
                  FrameRecordIsAllDuplicates = false;

                } // end if((BPADFS3T_FrameTagNameSet[FrameReadingSetIndex] != _DataFileTools_ReferenceTagName) && (DuplicateFrameReadingStateSet[FrameReadingSetIndex] != true)) ...
              }
              else
              {
                if (WriteDiagInfoLine(DiagInfoLogFileStream, " # Line " + (DataFile_Lines_GenFileOffs + 1).ToString("0000") + "...MISSING TAG NAME -> " + BPADFS3T_FrameTagNameSet[FrameReadingSetIndex] + "..." + S3T_DataFileLine, out BPADFS3T_ErrorText, true) != true)
                {
                  return (false);
                } // end if(WriteDiagInfoLine() != true) ...

                // Missing tags are counted both overall and per tag.
                TotalFrameTagNameIsMissingCount++;
                TagStatInfoSet[FrameReadingSetIndex].TagStatMissingCount++;

              } // end if(FrameReadingSet[FrameReadingSetIndex] != float.MaxValue)...

            } // end for(; FrameReadingSetIndex < FrameTagNameSet_TagCount; FrameReadingSetIndex++) ...

            // check emitted line for "all ref tags only/all duplicate tags"...
            if (FrameRecordIsAllDuplicates == true)
            {
              if (WriteDiagInfoLine(DiagInfoLogFileStream, " # Line " + (DataFile_Lines_GenFileOffs + 1).ToString("0000") + "...MISSING REF TAG -> " + _DataFileTools_ReferenceTagName + "..." + S3T_DataFileLine, out BPADFS3T_ErrorText, true) != true)
              {
                return (false);
              } // end if(WriteDiagInfoLine() != true) ...

              TotalMissingReferenceTagNameCount++;
            } // end if(FrameRecordIsAllDuplicates == true) ...

            // write the line to target file...
            try
            {
              TargetDataFileStream.WriteLine(TargetDataFileFrameRecordLine);
            }
            catch (Exception e)
            {
              BPADFS3T_ErrorText = e.Message;

              return (false);
            }
            // The frame is counted after its row has been written.
            TotalFrameCount++;

            // Raising both flags makes the next line start a fresh frame.
            EmptyFrame = true;
            ResetFrameReadingSet = true;
          } // end if(S3T_GotTag == _DataFileTools_ReferenceTagName) ...

        } // end for(DataFile_Lines_GenFileOffs = 1; ...

        // Check for a bad exit...
        if ((ResetFrameReadingSet == false) && (WriteDiagInfoLine(DiagInfoLogFileStream, " # LAST FRAME INCOMPLETE", out BPADFS3T_ErrorText, true) != true))
        {
          // ResetFrameReadingSet is false when any line followed the last reference reading, even
          // a skipped one. Readings gathered after that reference are dropped, and only this note
          // is logged.
          return (false);
        }

        //
        // Write diagnostic information now that it has been accumulated...
        //
        string[] DiagInfoLogStringSet = new string[] {
          "",
          ".Results summary for '" + BPADFS3T_SourceDataFileFQP + "'..." + DateTime.Now.ToString(),
          "",
          " > Total 'Invalid Source Record Structure' anomalies..." + TotalInvalidS3TSourceDataFileRecordCount.ToString(),
          " > Total 'Unrecognized Tag Name [" + _DataFileTools_UnrecognizedTagName + "]' anomalies...." + TotalUnrecognizedTagNameCount.ToString(),
          " > Total 'Unexpected Tag Name' anomalies..............." + TotalUnexpectedTagNameCount.ToString(),
          " > Total 'Duplicate Tag Name' anomalies................" + TotalDuplicateFrameReadingCount.ToString(),
          " > Total 'Missing Tag Name' anomalies.................." + TotalFrameTagNameIsMissingCount.ToString() +
              "..." + ((float)TotalFrameTagNameIsMissingCount / (float)TotalFrameCount * 100.00f).ToString() +
              "% of frames..." + ((float)TotalFrameTagNameIsMissingCount / (float)TotalValidReadingCount * 100.00f).ToString() + "% of readings",
          " > Total 'Missing Ref Tag' anomalies..................." + TotalMissingReferenceTagNameCount.ToString() +
              "..." + ((float)TotalMissingReferenceTagNameCount / (float)TotalFrameCount * 100.00f).ToString() +
              "% of frames..." + ((float)TotalMissingReferenceTagNameCount / (float)TotalValidReadingCount * 100.00f).ToString() + "% of readings",
          " > Total frame count..................................." + TotalFrameCount.ToString(),
          " > Total valid reading count..........................." + TotalValidReadingCount.ToString(),
          "",
          ".Per tag statistics...",
          ""
        };

        // The summary continues after the fixed lines; Len is the tag count.
        int DiagInfoLogStringSetIndex = 0, DiagInfoLogStringSetLen = TagStatInfoSet.Length, DiagInfoLogStringSetOffs = DiagInfoLogStringSet.Length;
        string CurTagName;

        // REALLOCATE...
        Array.Resize(ref DiagInfoLogStringSet, DiagInfoLogStringSet.Length + ((DiagInfoLogStringSetLen - 1) * 4));

        // The array was grown by four lines for every tag but one. That one is the reference tag,
        // which pass one guarantees appears in the set exactly once and which this loop skips, so
        // the four lines per remaining tag fill the array exactly.
        for (; DiagInfoLogStringSetIndex < DiagInfoLogStringSetLen; DiagInfoLogStringSetIndex++)
        {
          CurTagName = BPADFS3T_FrameTagNameSet[DiagInfoLogStringSetIndex];

          if (CurTagName == _DataFileTools_ReferenceTagName)
            continue;

          DiagInfoLogStringSet[DiagInfoLogStringSetOffs] = " > --- " + CurTagName + " --------------------------------------------------------------";
          DiagInfoLogStringSetOffs++;
          // Percentages use float division, so zero frames or zero readings print NaN or Infinity.
          DiagInfoLogStringSet[DiagInfoLogStringSetOffs] = "   Readings=" + TagStatInfoSet[DiagInfoLogStringSetIndex].TagStatTagCount.ToString("000") + "...." +
            ((float)TagStatInfoSet[DiagInfoLogStringSetIndex].TagStatTagCount / (float)TotalFrameCount * 100.0f).ToString("0.000") +
            "% of frames..." + ((float)TagStatInfoSet[DiagInfoLogStringSetIndex].TagStatTagCount / (float)TotalValidReadingCount * 100.0f).ToString("0.000") + "% of readings";
          DiagInfoLogStringSetOffs++;
          DiagInfoLogStringSet[DiagInfoLogStringSetOffs] = "   Missing=" + TagStatInfoSet[DiagInfoLogStringSetIndex].TagStatMissingCount.ToString("000") + "....." +
            ((float)TagStatInfoSet[DiagInfoLogStringSetIndex].TagStatMissingCount / (float)TotalFrameCount * 100.0f).ToString("0.000") + "% of frames";
          DiagInfoLogStringSetOffs++;
          int DiagInfoLogStringSetTmp = (TagStatInfoSet[DiagInfoLogStringSetIndex].TagStatDuplicateCount - TotalMissingReferenceTagNameCount);
          DiagInfoLogStringSet[DiagInfoLogStringSetOffs] = "   Duplicate=" + DiagInfoLogStringSetTmp.ToString("000") + "..." +
            ((float)DiagInfoLogStringSetTmp / (float)TotalFrameCount * 100.0f).ToString("0.000") + "% of frames";
          DiagInfoLogStringSetOffs++;

        } // end for(;DiagInfoLogStringSetIndex < DiagInfoLogStringSetLen; DiagInfoLogStringSetIndex++) ...

        // Summary and per-tag lines are written in one pass; a failed write ends the conversion.
        for (int DiagInfoLogStringSet_Index = 0, DiagInfoLogStringSet_Count = DiagInfoLogStringSet.Length; DiagInfoLogStringSet_Index < DiagInfoLogStringSet_Count; DiagInfoLogStringSet_Index++)
        {
          if (WriteDiagInfoLine(DiagInfoLogFileStream, DiagInfoLogStringSet[DiagInfoLogStringSet_Index], out BPADFS3T_ErrorText, true) != true)
            return (false);
        }

        //
        // Write frame tag name set to .TAG file...
        //
        DBGT.ODSi(".Write frame tag name set to .TAG file...");

        FlatFile_TagFieldCol_List = new string[BPADFS3T_FrameTagNameSet.Length];
        for (int FlatFile_TagFieldSet_ElemOffs = 0; FlatFile_TagFieldSet_ElemOffs < BPADFS3T_FrameTagNameSet.Length; FlatFile_TagFieldSet_ElemOffs++)
        {
          // Each name is wrapped in double quotes, so T1 becomes "T1".
          FlatFile_TagFieldCol_List[FlatFile_TagFieldSet_ElemOffs] = "\"" + BPADFS3T_FrameTagNameSet[FlatFile_TagFieldSet_ElemOffs] + "\"";
        } // end for(int FlatFile_TagFieldSet_ElemOffs = 0; ...

        // The .TAG file holds the quoted names, one per line.
        if (LIB_FileTools.WriteTextFileLines(FrameTagNameSetFileFQP, FlatFile_TagFieldCol_List, out LIB_ErrorText) != true)
        {
          BPADFS3T_ErrorText = LIB_ErrorText;

          return (false);
        } // end if(LIB_FileTools.WriteTextFileLines() != true) ...
        DBGT.ODSN("OK");
        DBGT.ODSN("");

        //
        // Build and emit target data schema .INI
        //
        int TrgDatSrc_SchemaINIFileTagField_Index = 0, TrgDatSrc_SchemaINIFileTagField_Count = BPADFS3T_FrameTagNameSet.Length;
        int TrgDatSrc_SchemaINIFileBaseLineSet_Count = _DataFileTools_SchemaINIFileBaseLineSet.Length;

        // Exact size: eight base lines plus one line per tag.
        string[] TrgDatSrc_SchemaINIFile_DataColList = new string[TrgDatSrc_SchemaINIFileBaseLineSet_Count + TrgDatSrc_SchemaINIFileTagField_Count /* exact size */ ];

        // copy base lines to target
        _DataFileTools_SchemaINIFileBaseLineSet.CopyTo(TrgDatSrc_SchemaINIFile_DataColList, 0 /* dest offset */);

        // add tag lines after the base lines, Col4 first...
        for (; TrgDatSrc_SchemaINIFileTagField_Index < TrgDatSrc_SchemaINIFileTagField_Count; TrgDatSrc_SchemaINIFileTagField_Index++)
        {
          // Tag i goes to slot 8 + i as column 4 + i, so the first tag T1 becomes 'Col4="T1"
          // Single'.
          TrgDatSrc_SchemaINIFile_DataColList[TrgDatSrc_SchemaINIFileTagField_Index + TrgDatSrc_SchemaINIFileBaseLineSet_Count] = 
            "Col" + (TrgDatSrc_SchemaINIFileTagField_Index + SRC_DataFileTools._DataFileTools_SchemaINIFileStartColNum).ToString() + "=" + FlatFile_TagFieldCol_List[TrgDatSrc_SchemaINIFileTagField_Index] + 
            _DataFileTools_SchemaINIFile_ALL_FieldNameFieldTypeSep + _DataFileTools_SchemaINIFile_ALL_ReadingDataType;
        } // end for(; TrgDatSrc_SchemaINIFileTagField_Index < TrgDatSrc_SchemaINIFileTagField_Count; ...

        DBGT.ODSN("");
        DBGT.ODSNi("Tailored SCHEMA.INI..." + BPADFS3T_TargetSchemaINIFQP + "...");
        DBGT.ODStrSet(TrgDatSrc_SchemaINIFile_DataColList, true, 0);

        // emit the target
        if (LIB_FileTools.WriteTextFileLines(BPADFS3T_TargetSchemaINIFQP, TrgDatSrc_SchemaINIFile_DataColList, out LIB_ErrorText) != true)
        {
          BPADFS3T_ErrorText = LIB_ErrorText;

          return (false);
        } // end if(LIB_FileTools.WriteTextFileLines() != true) ...

        // An empty error text here also keeps the finally block from clearing the tag set.
        BPADFS3T_ErrorText = "";

        return (true);
      }
      finally
      {
        if (DiagInfoLogFileStream != null)
          DiagInfoLogFileStream.Close();

        if (TargetDataFileStream != null)
        {
          TargetDataFileStream.Close();
        } // end if(TargetDataFileStream != null) ...

        // On any return with a non-empty error text the tag set is replaced by null, so callers
        // must not read it after a failure.
        if (BPADFS3T_ErrorText != "")
        {
          BPADFS3T_FrameTagNameSet = null;
        } // end if(BPADFS3T_ErrorText != "") ...
      }

    } // end BuildPhaseAlignedDataFile_S3T() */

    /// <summary>
    /// Stores a palette choice for a content type. The named file must exist in the application
    /// folder; its name, not the full path, is written under the type's enum name in the palette
    /// section, where LoadPreferredColorPalatte will read it.
    /// </summary>
    public static bool SetDataFileContentPreferredColorPalatte(DataFileContentType SDFCPCP_DataFileContentID, string SDFCPCP_DataFileContentPreferredPalatteFileName, out string SDFCPCP_ErrorText)
    {
 
      string CPTools_ErrorText;

      string SDFCPCP_DataFileContentPreferredPalatteFQP;

      SDFCPCP_DataFileContentPreferredPalatteFQP = Path.Combine(_InSight_Globals.InSight_AppPath, SDFCPCP_DataFileContentPreferredPalatteFileName);

      SDFCPCP_ErrorText = "<Undefined>";

      if (File.Exists(SDFCPCP_DataFileContentPreferredPalatteFQP) == false)
      {
        SDFCPCP_ErrorText = "Palatte file '" + SDFCPCP_DataFileContentPreferredPalatteFileName + "' not found";
      } // end if(File.Exists() == false) ...
      else if (LIB_INITools.WriteINIKeyInfo(_InSight_Globals.InSight_AppINIFileFQP,
      _DataFileTools_INIFile_SEC_ColorPalatteFiles,
      Enum.GetName(typeof(DataFileContentType), SDFCPCP_DataFileContentID),
      SDFCPCP_DataFileContentPreferredPalatteFileName,
      out CPTools_ErrorText) != true)
      {
        SDFCPCP_ErrorText = CPTools_ErrorText;

      } // end if(LIB_INITools.WriteINIKeyInfo() ...
      else
      {
        SDFCPCP_ErrorText = "";

      } // end else from if(LIB_INITools.WriteINIKeyInfo() ...

      // Success means the file existed and the INI write reported success.
      return (SDFCPCP_ErrorText == "");

    } // end SetDataFileContentPreferredColorPalatte() */

    /// <summary>
    /// Graphs a Xenotest file in the same way as the readings path, but the columns come from
    /// BuildXenotestFlatDataFile as DisplayFields. GetFieldToGraphInfo supplies each group's
    /// translated name, axis, dash style and initial visibility, and colours come from the palette
    /// in column order.
    /// </summary>
    public static bool GraphDataFile_Xenotest(int TargetGrafContextHandle, string DataFileFQP, out string ErrorText, int TemplateGrafContextHandle = -1 /* opt parm */, string FullLegendTitleText = "" /* opt parm */, bool UpdateTargetGrafContextGrafNav = true /* opt parm */, bool RevealTargetGrafContext = true /* opt parm */)
    {
      DBGT.ODSN("");
      DBGT.ODSNi("GraphDataFile_Xenotest() BEGIN");
      DBGT.ODSN("");
      DBGT.ODIndentPlus(2);

      // Init return values.
      ErrorText = "<Undefined>";

      string GTrac_ErrorText;

      Color[] colorPalatte = new Color[0];
      // The palette status is ignored; an empty palette makes every group gray.
      LoadPreferredColorPalatte(DataFileContentType.FileContent_Xenotest, "WXView_XenotestData.COL", ref colorPalatte);

      if (GrafTrac.API.GrafTrac_ClearDataSourceFieldGroupInfoAndCheckboxes(TargetGrafContextHandle, out GTrac_ErrorText) != true)
      {
        //
        // Error clearing field group info
        //
        ErrorText = GTrac_ErrorText;
      }
      else
      {
        //
        // Generate flat data file.
        //
        string ChStudy_XenotestDataFileFQP = DataFileFQP;

        string ChStudy_XenotestDataFileAsFlatFileFQP = Path.Combine(_InSight_Globals.InSight_TempFilePath, "f" + Path.GetExtension(ChStudy_XenotestDataFileFQP));

        // The schema goes to the application folder under the shared name, replacing any earlier
        // one.
        string ChStudy_XenotestDataFileAsFlatFile_SchemaINIFQP = Path.Combine(_InSight_Globals.InSight_AppPath, SRC_DataFileTools._DataFileTools_SchemaINIFileName);

        //
        // Generate intermediate data file AND data source info
        //
        DisplayFields[] GraphFieldInfoSet;

        // Exceptions thrown by the converter are not caught here and reach the caller.
        if (SRC_DataFileTools.BuildXenotestFlatDataFile(ChStudy_XenotestDataFileFQP,
          ChStudy_XenotestDataFileAsFlatFileFQP,
          ChStudy_XenotestDataFileAsFlatFile_SchemaINIFQP,
          out GraphFieldInfoSet,
          out GTrac_ErrorText) != true)
        {
          //
          // Error generating intermediate file
          //
          ErrorText = GTrac_ErrorText;

        } // end if(SRC_DataFileTools.BuildXenotestFlatDataFile() != true) ...
        else
        {
          //
          // Connect data info to GrafContext...it'll clean up after itself if need be
          //
          GrafTrac.API.DBToolsDataSourceAddressInfoType GTrac_DataSourceAddressInfoObj;

          if (GrafTrac.API.GrafTrac_BuildDataSourceAddressInfo_DELIMTEXT(ChStudy_XenotestDataFileAsFlatFileFQP, "", Int32.MaxValue, Int32.MaxValue, out GTrac_DataSourceAddressInfoObj, out GTrac_ErrorText) != true)
          {
            //
            // Error building GrafTrac data source address info for intermediate file
            //
            ErrorText = GTrac_ErrorText;

          } // end if(GrafTrac.API.GrafTrac_BuildDataSourceAddressInfo_DELIMTEXT() != true) ...
          else
          {
            if (GrafTrac.API.GrafTrac_ConnectDataSourceToGrafContext(TargetGrafContextHandle, GTrac_DataSourceAddressInfoObj, out GTrac_ErrorText) != true)
            {
              //
              // Error connecting GrafTrac data source to graph context
              //
              ErrorText = GTrac_ErrorText;

            } // end if(GrafTrac.API.GrafTrac_ConnectDataSourceToGrafContext() != true) ...
            else
            {
              //
              // Populate GrafContext to indicate data source field groups...
              //
              ErrorText = "";

              // -1 is the no-template sentinel, as in the other graph methods.
              if (TemplateGrafContextHandle == -1)
              {
                //
                // GraphFieldInfoSet is used to populate the graphing data source,
                // ignoring the test time field.
                //
                GrafTrac.API.GraphFieldGroupInfoType GrafFieldGroupInfoObj;
                DisplayFields TheDisplayField;
                string DescriptorInUILanguage;
                GrafTrac.API.GraphYAxisIDType YAxisAssociation;
                bool InitiallyDisplayed;
                bool DashedLine;
                Color ColorToUse;

                int colorPaletteOffs = 0;

                for (int FieldNameSetOffs = 0; FieldNameSetOffs < GraphFieldInfoSet.Length; FieldNameSetOffs++)
                {
                  // fixed axis list fields...
                  TheDisplayField = GraphFieldInfoSet[FieldNameSetOffs];

                  // TestTime columns get no field group.
                  if (TheDisplayField != DisplayFields.TestTime)
                  {
                    // A column without graph info stops the loop with a 'not supported' error.
                    if (GetFieldToGraphInfo(TheDisplayField, out DescriptorInUILanguage, out YAxisAssociation, out InitiallyDisplayed, out DashedLine) != true)
                    {
                      ErrorText = "Field '" + TheDisplayField + "' is not supported";
                      break;
                    }

                    if (colorPaletteOffs < colorPalatte.Length)
                    {
                      ColorToUse = colorPalatte[colorPaletteOffs];
                    }
                    else
                    {
                      ColorToUse = Color.Gray;
                    }
                    // The palette index advances once per graphed field, so colour order follows
                    // column order.
                    colorPaletteOffs++;

                    if (GrafTrac.API.GrafTrac_PopulateDataSourceFieldGroup(InSight.Translation.GetTranslation(DescriptorInUILanguage), TheDisplayField.ToString(), ColorToUse, YAxisAssociation, DashedLine, out GrafFieldGroupInfoObj, out GTrac_ErrorText) != true)
                    {
                      // there was an error populating data source field group
                      ErrorText = GTrac_ErrorText;
                      break;

                    } // end if(GrafTrac.API.GrafTrac_PopulateDataSourceFieldInfo() ...

                    // Visibility is set after population, from the GetFieldToGraphInfo flag, so
                    // control columns start hidden.
                    GrafFieldGroupInfoObj.GroupActive = InitiallyDisplayed;

                    if (GrafTrac.API.GrafTrac_AddDataSourceFieldGroupToGrafTracContext(TargetGrafContextHandle, GrafFieldGroupInfoObj, out GTrac_ErrorText) != true)
                    {
                      // there was an error populating data source field group
                      ErrorText = GTrac_ErrorText;
                      break;

                    } // end ese if(GrafTrac.API.GrafTrac_AddDataSourceFieldInfo())...
                  }

                } // end for() ...

                if (ErrorText == "")
                {
                  //
                  // Define GrafNav settings...
                  if (GrafTrac.API.GrafTrac_SetGrafNavScopeLimits(TargetGrafContextHandle, 1.0, 100.0 /* 100 hours */, out GTrac_ErrorText) != true)
                  {
                    ErrorText = GTrac_ErrorText;

                  } // end if(GrafTrac.API.GrafTrac_SetGrafNavScopeLimits())...
                  else if (GrafTrac.API.GrafTrac_SetGrafNavScopeFine(TargetGrafContextHandle, 10.0 /* 10 hours */, out GTrac_ErrorText) != true)
                  {
                    ErrorText = GTrac_ErrorText;

                  } // end else if(GrafTrac.API.GrafTrac_SetGrafNavScopeFine())...
                  else if (GrafTrac.API.GrafTrac_SetGrafNavPositionFine(TargetGrafContextHandle, 100.0 /* 100 hours */, out GTrac_ErrorText) != true)
                  {
                    ErrorText = GTrac_ErrorText;
                  }

                } // end if(ErrorText == "") ...
              } // end if(TemplateGrafContextHandle == -1) ...
              else
              {
                // use an existing graphic display context as a template for the new one...
                if (GrafTrac.API.GrafTrac_CopyGrafContextState(TemplateGrafContextHandle, TargetGrafContextHandle, true, true, out GTrac_ErrorText) != true)
                {
                  ErrorText = GTrac_ErrorText;

                } // end if(GrafTrac.API.GrafTrac_CopyGrafContext() ...
                else if (GrafTrac.API.GrafTrac_SetGrafContextFullLegendTitleInfo(TargetGrafContextHandle, FullLegendTitleText, "", 0f, out GTrac_ErrorText) != true)
                {
                  ErrorText = GTrac_ErrorText;
                }

              } // end else from if(TemplateGrafContextHandle == -1) ...

              //
              // Setup data source cell checkboxes if all else above is OK
              if (ErrorText != "")
              {
                // There was an error linking the file.
              }
              else if (GrafTrac.API.GrafTrac_SetupDataSourceFieldGroupCheckboxes(TargetGrafContextHandle, 6 /* 6 *.70 = ~4; 333 *.6 = 200; */, "Arial", 10.0f /* 12.0 *.70 = ~8.4; */, out GTrac_ErrorText) != true)
              {
                ErrorText = GTrac_ErrorText;

              } // end if(GrafTrac.API.GrafTrac_SetupDataSourceFieldGroupCheckboxes() ...
              //
              // Finally, update GrafContext and reveal if all else above is OK
              else if (GrafTrac.API.GrafTrac_UpdateGrafContext(TargetGrafContextHandle, UpdateTargetGrafContextGrafNav, true, RevealTargetGrafContext, out GTrac_ErrorText) != true)
              {
                ErrorText = GTrac_ErrorText;

              } // end if(GrafTrac.API.GrafTrac_UpdateGrafContext() ...
              else
              {
                // All Good
                ErrorText = "";

              } // end else from if(GrafTrac.API.GrafTrac_UpdateGrafContext() ...

            } // end else from if(GrafTrac.API.GrafTrac_ConnectDataSourceToGrafContext() ...

          } // end else from if(GrafTrac.API.GrafTrac_BuildDataSourceAddressInfo_DELIMTEXT() ...

        } // end else from if(SRC_DataFileTools.BuildXenotestFlatDataFile() ...

      } // end else from if(GrafTrac.API.GrafTrac_ClearDataSourceFieldGroupInfoAndCheckboxes() ...

      //
      // All done.
      //
      bool ReturnVal = (ErrorText == "");

      DBGT.ODIndentMinus(2);
      DBGT.ODSN("");

      DBGT.ODSiOpt("GraphDataFile_Xenotest() END", ReturnVal, "", "..." + ErrorText);
      DBGT.ODSN("");
      DBGT.ODSN("");

      return (ReturnVal);
    }

    /// <summary>
    /// Graphs a Ci file, panel-PC or legacy according to the last parameter. That flag selects the
    /// palette key, the default palette file and the layout rules BuildCISeriesFlatDataFile
    /// applies. The rest follows the Xenotest path, with the TestTime column, which the Ci field
    /// set does contain, given no group.
    /// </summary>
    public static bool GraphDataFile_CISeries(int GDFCIS_TargetGrafContextHandle, string GDFCIS_CIDataFileFQP, out string GDFCIS_ErrorText, int GDFCIS_TemplateGrafContextHandle = -1 /* opt parm */, string GDFCIS_FullLegendTitleText = "" /* opt parm */, bool GDFCIS_UpdateTargetGrafContextGrafNav = true /* opt parm */, bool GDFCIS_RevealTargetGrafContext = true /* opt parm */, bool GDFCIS_IsLegacyFile = false)
    {
      string GTrac_ErrorText;

      GrafTrac.API.DBToolsDataSourceAddressInfoType GTrac_DataSourceAddressInfoObj;
      Color[] colorPalatte = new Color[0];

      DBGT.ODSN("");
      DBGT.ODSNi("GraphDataFile_CISeries() BEGIN");
      DBGT.ODSN("");
      DBGT.ODIndentPlus(2);

      // Init return values.
      GDFCIS_ErrorText = "<Undefined>";

      DataFileContentType DataFileContentID;
      string DefaultColPaletteFileName;

      if (GDFCIS_IsLegacyFile == true)
      {
        DataFileContentID = DataFileContentType.FileContent_CISeries_Legacy;
        DefaultColPaletteFileName = "WXView_CiLegacyData.COL";
      }
      else
      {
        // default value
        DataFileContentID = DataFileContentType.FileContent_CISeries_PanelPC;
        DefaultColPaletteFileName = "WXView_CiPanelPCData.COL";
      } // end else from if(GDFCIS_IsLegacyFile == true) ...

      // The palette status is ignored, as in the other graph methods.
      LoadPreferredColorPalatte(DataFileContentID, DefaultColPaletteFileName, ref colorPalatte);
 
      if (GrafTrac.API.GrafTrac_ClearDataSourceFieldGroupInfoAndCheckboxes(GDFCIS_TargetGrafContextHandle, out GTrac_ErrorText) != true)
      {
        //
        // Error clearing field group info
        //
        GDFCIS_ErrorText = GTrac_ErrorText;
      }
      else
      {
        //
        // Generate flat data file.
        //
        string ChStudy_CIDataFileFQP = GDFCIS_CIDataFileFQP;

        string ChStudy_CiDataFileName = Path.GetFileName(ChStudy_CIDataFileFQP);

        // Same temp naming as elsewhere; taking the file name first does not change the extension.
        string ChStudy_CIDataFileAsFlatFileFQP = Path.Combine(_InSight_Globals.InSight_TempFilePath, "f" + Path.GetExtension(ChStudy_CiDataFileName));

        string ChStudy_CIDataFileAsFlatFile_SchemaINIFQP = Path.Combine(_InSight_Globals.InSight_AppPath, SRC_DataFileTools._DataFileTools_SchemaINIFileName);

        //
        // Generate intermediate data file AND data source info
        //
        DisplayFields[] GraphFieldInfoSet;

        // Besides the flat file, the converter writes a log and a .FLD list named after the source
        // file into the temp folder.
        if (SRC_DataFileTools.BuildCISeriesFlatDataFile(ChStudy_CIDataFileFQP,
          ChStudy_CIDataFileAsFlatFileFQP,
          ChStudy_CIDataFileAsFlatFile_SchemaINIFQP,
          out GraphFieldInfoSet,
          out GTrac_ErrorText,
          GDFCIS_IsLegacyFile) != true)
        {
          //
          // Error generating intermediate file
          //
          GDFCIS_ErrorText = GTrac_ErrorText;

        } // end if(SRC_DataFileTools.BuildCISeriesFlatDataFile() != true) ...
        else
        {
          //
          // Connect data info to GrafContext...it'll clean up after itself if need be
          //
          if (GrafTrac.API.GrafTrac_BuildDataSourceAddressInfo_DELIMTEXT(ChStudy_CIDataFileAsFlatFileFQP, "", Int32.MaxValue, Int32.MaxValue, out GTrac_DataSourceAddressInfoObj, out GTrac_ErrorText) != true)
          {
            //
            // Error building GrafTrac data source address info for intermediate file
            //
            GDFCIS_ErrorText = GTrac_ErrorText;

          } // end if(GrafTrac.API.GrafTrac_BuildDataSourceAddressInfo_DELIMTEXT() != true) ...
          else
          {
            if (GrafTrac.API.GrafTrac_ConnectDataSourceToGrafContext(GDFCIS_TargetGrafContextHandle, GTrac_DataSourceAddressInfoObj, out GTrac_ErrorText) != true)
            {
              //
              // Error connecting GrafTrac data source to graph context
              //
              GDFCIS_ErrorText = GTrac_ErrorText;

            } // end if(GrafTrac.API.GrafTrac_ConnectDataSourceToGrafContext() != true) ...
            else
            {
              //
              // Populate GrafContext to indicate data source field groups...
              //
              GDFCIS_ErrorText = "";

              // -1 again means groups are built here rather than copied from a template.
              if (GDFCIS_TemplateGrafContextHandle == -1)
              {
                //
                // GraphFieldInfoSet is used to populate the graphing data source,
                // ignoring the test time field.
                //
                GrafTrac.API.GraphFieldGroupInfoType GrafFieldGroupInfoObj;
                DisplayFields TheDisplayField;
                string DescriptorInUILanguage;
                GrafTrac.API.GraphYAxisIDType YAxisAssociation;
                bool InitiallyDisplayed;
                bool DashedLine;
                Color ColorToUse;

                int colorPaletteOffs = 0;

                // Walks the forwarded columns in flat-file order; the first one, TestTime, is
                // skipped by the check below.
                for (int FieldNameSetOffs = 0; FieldNameSetOffs < GraphFieldInfoSet.Length; FieldNameSetOffs++)
                {
                  TheDisplayField = GraphFieldInfoSet[FieldNameSetOffs];

                  //  this handles fixed fields...
                  if (TheDisplayField != DisplayFields.TestTime)
                  {
                    if (GetFieldToGraphInfo(TheDisplayField, out DescriptorInUILanguage, out YAxisAssociation, out InitiallyDisplayed, out DashedLine) != true)
                    {
                      GDFCIS_ErrorText = "Field '" + TheDisplayField + "' is not supported";
                      break;
                    }

                    if (colorPaletteOffs < colorPalatte.Length)
                    {
                      ColorToUse = colorPalatte[colorPaletteOffs];
                    }
                    else
                    {
                      ColorToUse = Color.Gray;
                    }
                    colorPaletteOffs++;

                    if (GrafTrac.API.GrafTrac_PopulateDataSourceFieldGroup(InSight.Translation.GetTranslation(DescriptorInUILanguage), TheDisplayField.ToString(), ColorToUse, YAxisAssociation, DashedLine, out GrafFieldGroupInfoObj, out GTrac_ErrorText) != true)
                    {
                      // there was an error populating data source field group
                      GDFCIS_ErrorText = GTrac_ErrorText;
                      break;

                    } // end if(GrafTrac.API.GrafTrac_PopulateDataSourceFieldInfo() ...

                    GrafFieldGroupInfoObj.GroupActive = InitiallyDisplayed;

                    if (GrafTrac.API.GrafTrac_AddDataSourceFieldGroupToGrafTracContext(GDFCIS_TargetGrafContextHandle, GrafFieldGroupInfoObj, out GTrac_ErrorText) != true)
                    {
                      // there was an error populating data source field group
                      GDFCIS_ErrorText = GTrac_ErrorText;
                      break;

                    } // end ese if(GrafTrac.API.GrafTrac_AddDataSourceFieldInfo())...
                  }

                } // end for() ...

                if (GDFCIS_ErrorText == "")
                {
                  //
                  // Define GrafNav settings...
                  if (GrafTrac.API.GrafTrac_SetGrafNavScopeLimits(GDFCIS_TargetGrafContextHandle, 1.0, 100.0 /* 100 hours */, out GTrac_ErrorText) != true)
                  {
                    GDFCIS_ErrorText = GTrac_ErrorText;

                  } // end if(GrafTrac.API.GrafTrac_SetGrafNavScopeLimits())...
                  else if (GrafTrac.API.GrafTrac_SetGrafNavScopeFine(GDFCIS_TargetGrafContextHandle, 10.0 /* 10 hours */, out GTrac_ErrorText) != true)
                  {
                    GDFCIS_ErrorText = GTrac_ErrorText;

                  } // end else if(GrafTrac.API.GrafTrac_SetGrafNavScopeFine())...
                  else if (GrafTrac.API.GrafTrac_SetGrafNavPositionFine(GDFCIS_TargetGrafContextHandle, 100.0 /* 100 hours */, out GTrac_ErrorText) != true)
                  {
                    GDFCIS_ErrorText = GTrac_ErrorText;
                  }

                } // end if(GDFCIS_ErrorText == "") ...
              } // end if(GDFCIS_TemplateGrafContextHandle == -1) ...
              else
              {
                // use an existing graphic display context as a template for the new one...
                if (GrafTrac.API.GrafTrac_CopyGrafContextState(GDFCIS_TemplateGrafContextHandle, GDFCIS_TargetGrafContextHandle, true, true, out GTrac_ErrorText) != true)
                {
                  GDFCIS_ErrorText = GTrac_ErrorText;

                } // end if(GrafTrac.API.GrafTrac_CopyGrafContext() ...
                else if (GrafTrac.API.GrafTrac_SetGrafContextFullLegendTitleInfo(GDFCIS_TargetGrafContextHandle, GDFCIS_FullLegendTitleText, "", 0f, out GTrac_ErrorText) != true)
                {
                  GDFCIS_ErrorText = GTrac_ErrorText;
                }

              } // end else from if(GDFCIS_TemplateGrafContextHandle == -1) ...

              //
              // Setup data source cell checkboxes if all else above is OK
              //
              if (GDFCIS_ErrorText != "")
              {
                // There was an error linking the file.
              }
              else if (GrafTrac.API.GrafTrac_SetupDataSourceFieldGroupCheckboxes(GDFCIS_TargetGrafContextHandle, 6 /* 6 *.70 = ~4; 333 *.6 = 200; */, "Arial", 10.0f /* 12.0 *.70 = ~8.4; */, out GTrac_ErrorText) != true)
              {
                GDFCIS_ErrorText = GTrac_ErrorText;

              } // end if(GrafTrac.API.GrafTrac_SetupDataSourceFieldGroupCheckboxes() ...
              //
              // Finally, update GrafContext and reveal if all else above is OK
              else if (GrafTrac.API.GrafTrac_UpdateGrafContext(GDFCIS_TargetGrafContextHandle, GDFCIS_UpdateTargetGrafContextGrafNav, true, GDFCIS_RevealTargetGrafContext, out GTrac_ErrorText) != true)
              {
                GDFCIS_ErrorText = GTrac_ErrorText;

              } // end if(GrafTrac.API.GrafTrac_UpdateGrafContext() ...
              else
              {
                // All Good
                GDFCIS_ErrorText = "";

              } // end else from if(GrafTrac.API.GrafTrac_UpdateGrafContext() ...

            } // end else from if(GrafTrac.API.GrafTrac_ConnectDataSourceToGrafContext() ...

          } // end else from if(GrafTrac.API.GrafTrac_BuildDataSourceAddressInfo_DELIMTEXT() ...

        } // end else from if(SRC_DataFileTools.BuildCISeriesFlatDataFile() ...

      } // end else from if(GrafTrac.API.GrafTrac_ClearDataSourceFieldGroupInfoAndCheckboxes() ...

      //
      // All done.
      //
      bool ReturnVal = (GDFCIS_ErrorText == "");

      DBGT.ODIndentMinus(2);
      DBGT.ODSN("");

      DBGT.ODSiOpt("GraphDataFile_CISeries() END", ReturnVal, "", "..." + GDFCIS_ErrorText);
      DBGT.ODSN("");
      DBGT.ODSN("");

      return (ReturnVal);

    } // end GraphDataFile_CISeries() */

    /// <summary>
    /// Maps a Ci header text, matched exactly and case-sensitively, to a flat-file column. Every
    /// mapped name is numeric. Anything else, including Date, Time, the dose and phase columns, an
    /// 'Empty' irradiance slot and Messages, returns false with Unknown and is not forwarded.
    /// </summary>
    private static bool GetCIFieldToForwardInfo(string GCISFTFI_HeaderFieldID, out DisplayFields GCISFTFI_FieldSchemaName, out bool GCISFTFI_FieldRequiresNumericFilter)
    //----------------------------------------------------------------
    //
    //----------------------------------------------------------------
    {
      bool ReturnVal = true;

      // CI-Series field mapping...
      switch (GCISFTFI_HeaderFieldID)
      {
          // LEGACY & PANEL-PC
        case "Test time [h]":

          // Test time becomes the TestTime column of the flat file.
          GCISFTFI_FieldSchemaName = DisplayFields.TestTime;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        // LEGACY & PANEL-PC
        case "340nm":

          GCISFTFI_FieldSchemaName = DisplayFields.Irr_340nm;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "420nm":

          GCISFTFI_FieldSchemaName = DisplayFields.Irr_420nm;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "300-400nm":

          GCISFTFI_FieldSchemaName = DisplayFields.Irr_300_400nm;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "Lux":

          GCISFTFI_FieldSchemaName = DisplayFields.Irr_Lux;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        // LEGACY
        case "CHT":

          // Chamber and rack option temperature columns map to their own members.
          GCISFTFI_FieldSchemaName = DisplayFields.CHT;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "BPT":

          GCISFTFI_FieldSchemaName = DisplayFields.BPT;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "BST":

          GCISFTFI_FieldSchemaName = DisplayFields.BST;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        // PANEL-PC
        case "WPT":

          GCISFTFI_FieldSchemaName = DisplayFields.WPT;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "WST":

          GCISFTFI_FieldSchemaName = DisplayFields.WST;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        // LEGACY & PANEL-PC
        case "Rh":

          GCISFTFI_FieldSchemaName = DisplayFields.RH;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "Lamp power":

          GCISFTFI_FieldSchemaName = DisplayFields.LampPower;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "Damper ctrl":

          GCISFTFI_FieldSchemaName = DisplayFields.DamperControl;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "Heater ctrl":

          GCISFTFI_FieldSchemaName = DisplayFields.HeaterControl;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "Rh ctrl":

          GCISFTFI_FieldSchemaName = DisplayFields.RHControl;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "Lamp ctrl":

          GCISFTFI_FieldSchemaName = DisplayFields.LampControl;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "Fan ctrl":

          GCISFTFI_FieldSchemaName = DisplayFields.FanControl;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

          // ETC-PLM
        case "Water temp.":

          // Water temperature appears among the extended trailing columns.
          GCISFTFI_FieldSchemaName = DisplayFields.WaterTemp;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        // Anything not defined above is not forwarded...
        default:

          GCISFTFI_FieldSchemaName = DisplayFields.Unknown;
          GCISFTFI_FieldRequiresNumericFilter = false;
          ReturnVal = false;
         
          break;
      } // end switch(GCISFTFI_HeaderFieldID)

      return (ReturnVal);

    } // end GetCIFieldToForwardInfo() 

    /// <summary>
    /// Appends one forwarded column to two parallel arrays, growing each by one element, so index i
    /// of the info set and of the name set describe the same column. An unmapped header returns
    /// false and leaves both arrays unchanged; later offsets are unaffected, because the caller
    /// supplies every offset itself.
    /// </summary>
    private static bool AddCIFieldToForwardInfoToSet(string ACIFTFITS_OrigHeaderID, int ACIFTFITS_OffsInDataCompSet, ref FieldToForwardInfoType[] ACIFTFITS_FieldToForwardInfoSet, ref DisplayFields[] ACIFTFITS_FieldToForwardNameSet)
    //----------------------------------------------------------------
    //
    //----------------------------------------------------------------
    {
  
      bool ReturnVal = false;

      DisplayFields GCISFTFI_FieldSchemaName;

      bool GCISFTFI_FieldRequiresNumericFilter;

      if (GetCIFieldToForwardInfo(ACIFTFITS_OrigHeaderID, out GCISFTFI_FieldSchemaName, out GCISFTFI_FieldRequiresNumericFilter) == true)
      {
        try
        {
          // Both arrays are resized together so they keep the same length.
          Array.Resize(ref ACIFTFITS_FieldToForwardInfoSet, ACIFTFITS_FieldToForwardInfoSet.Length + 1);
          Array.Resize(ref ACIFTFITS_FieldToForwardNameSet, ACIFTFITS_FieldToForwardNameSet.Length + 1);

          int FieldToForwardInfoSet_ElemOffs = (ACIFTFITS_FieldToForwardInfoSet.Length - 1);

          ACIFTFITS_FieldToForwardInfoSet[FieldToForwardInfoSet_ElemOffs].FieldOrigHeaderID = ACIFTFITS_OrigHeaderID;
          ACIFTFITS_FieldToForwardInfoSet[FieldToForwardInfoSet_ElemOffs].FieldOffsInDataCompSet = ACIFTFITS_OffsInDataCompSet;
          ACIFTFITS_FieldToForwardInfoSet[FieldToForwardInfoSet_ElemOffs].FieldRequiresNumericFilter = GCISFTFI_FieldRequiresNumericFilter;
          ACIFTFITS_FieldToForwardNameSet[FieldToForwardInfoSet_ElemOffs] = GCISFTFI_FieldSchemaName;

          ReturnVal = true;
        } // end try 
        catch (Exception e)
        {
          // On a failed resize the method logs and returns false.
          DBGT.ODSNi(".Add CI field info to field-to-forward set -> ALLOCATION FAILURE..." + e.Message);
        }

      } // end if(GetCIFieldToForwardInfo(ACIFTFITS_OrigHeaderID, out GCISFTFI_FieldSchemaName, out GCISFTFI_FieldRequiresNumericFilter) == true) ...

      return (ReturnVal);
    }

    /// <summary>
    /// Converts a Ci file into a flat file of mapped numeric columns. It derives the rack option
    /// count from the machine type, finds the field header within the first 100 lines, and picks
    /// the standard or extended layout by field count. It then validates each expected header slot,
    /// fills placeholders with the file's names and drops empty rack slots. Forward offsets are
    /// positions in that compacted layout, which data lines are checked against; matching lines are
    /// written with mapped fields only, commas turned into dots. A log, a .FLD list and a schema of
    /// Single columns are written too, and the finally block closes the streams.
    /// </summary>
    private static bool BuildCISeriesFlatDataFile(string BCISFDS_SourceCIDataFileFQP, string BCISFDS_TargetCIFlatFileFQP, string BCISFDS_TargetCIFlatFileSchemaINIFQP, out DisplayFields[] BCISFDS_FlatFileFieldNameSet, out string BCISFDS_ErrorText, bool BCISFDS_IsLegacyFile = false)
    //----------------------------------------------------------------
    // 
    //----------------------------------------------------------------
    {
      string LIB_ErrorText;

      string[] CiDataStreamLineSet_Parsed;

      string BCISFDS_TargetDataFilePath = Path.GetDirectoryName(BCISFDS_TargetCIFlatFileFQP);
      string BCISFDS_SourceDataFileName = Path.GetFileNameWithoutExtension(BCISFDS_SourceCIDataFileFQP);

      // Log and field-list files use the source base name in the target folder: source run7.csv
      // gives run7.LOG and run7.FLD beside the flat file, whereas the S3T converters name them
      // after the target.
      string DiagInfoLogFileFQP = Path.Combine(BCISFDS_TargetDataFilePath, BCISFDS_SourceDataFileName) + ".LOG";
      string FieldNameSetFileFQP = Path.Combine(BCISFDS_TargetDataFilePath, BCISFDS_SourceDataFileName) + ".FLD";

      string[] CiDataStreamLineSet = new string[0];

      bool FieldHeaderLineIsExtended;

      int DataFieldHeaderLineIndex;

      StreamWriter CIFlatDataFileStreamWriter = null;
      StreamWriter DiagInfoLogFileStream = null;

      // Field layout helpers
      const int DataFileTools_Ci_MinimumExpectedFieldCount = 14;
      // Layout constants. The header has the 14 fixed fields above plus the rack options, of which
      // at most four exist. The dose name sits at position 3, the two irradiance names at 8 and 9,
      // and rack options start at 11. Non-legacy data lines have one field fewer than the computed
      // layout.
      const int DataFileTools_Ci_FixedContentMaxRackOptIDCount = 4;
      const int DataFileTools_Ci_Fixed_DoseTime_FieldIndex = 3;
      const int DataFileTools_Ci_Fixed_Irr_Index_First = 8;
      const int DataFileTools_Ci_Fixed_Irr_Index_Last = 9;
      const int DataFileTools_Ci_PreFixedFieldsAdjOffs = 11;
      const int DataFileTools_Ci_NonLegacyFieldCountAdj = 1;
      const string DataFileTools_Ci_DoseNameToken = "Dose";
      // Allowed names for the irradiance slots and the rack option slots, bar-delimited so that
      // IndexOf on '|name|' matches whole names only.
      const string DataFileTools_Ci_Fixed_Irr_FieldNameSet = "|340nm|420nm|300-400nm|Lux|Empty|";
      const string DataFileTools_Ci_Fixed_XtraRackIDOptFieldNameSet = "|BPT|BST|WPT|WST|";

      // These are the columns we want to see in their original order...
      string[] DataDiscreteFrameHeaderSetPreFixedFieldsSet =
      {
        /* 00 */  "Date",
        /* 01 */  "Time",
        /* 02 */  "Test time [h]",
        /* 03 */  "<DOSE>",           // name contains "Dose"
        /* 04 */  "Phase nr",
        /* 05 */  "Spray",
        /* 06 */  "Phase value",
        /* 07 */  "Phase type",
        /* 08 */  "<IRR1>",           // one of the irradiance field names
        /* 09 */  "<IRR2>",           // one of the irradiance field names
        /* 10 */  "CHT",
        /* 11 */  "<RACKOPT1>",       // rack option fields: BPT, BST, WPT, WST or empty
        /* 12 */  "<RACKOPT2>",
        /* 13 */  "<RACKOPT3>",
        /* 14 */  "<RACKOPT4>",       // only present for Ci5000 panel-PC files
        /* 15 */  "Rh",
        /* 16 */  "Lamp power"
      }; // end DataDiscreteFrameHeaderSetPreFixedFieldsSet{} -> ... 


      // Extended frames have these columns after the fixed ones...
      string[] DataDiscreteFrameHeaderSetPostFixedFieldsSet =
      {
        "Damper ctrl",
        "Heater ctrl",
        "Rh ctrl",
        "Lamp ctrl",
        "Fan ctrl",
        "Water temp."
      }; // end DataDiscreteFrameHeaderSetPostFixedFieldsSet{} -> ... 

      // Trailing field present in both layouts. It is passed to the forward set but maps to
      // nothing, so Messages is not forwarded.
      string[] DataDiscreteFrameHeaderSetFinalFieldsSet =
      {
        /* 0 */ "Messages"
      };

      // Grows by one element per mapped header through AddCIFieldToForwardInfoToSet.
      FieldToForwardInfoType[] FieldToForwardInfoSet = new FieldToForwardInfoType[0];

      BCISFDS_ErrorText = "<Undefined>";

      BCISFDS_FlatFileFieldNameSet = new DisplayFields[0];

      try
      {
        if (LIB_FileTools.ReadTextFileLines(BCISFDS_SourceCIDataFileFQP, ref CiDataStreamLineSet, out LIB_ErrorText) == false)
        {
          BCISFDS_ErrorText = LIB_ErrorText;

          return (false);
        }

        // An empty file is rejected before any output is opened.
        if (CiDataStreamLineSet.Length == 0)
        {
          BCISFDS_ErrorText = "Data file empty";

          return (false);
        }

        //
        // Initiate flat data file
        //
        try
        {
          CIFlatDataFileStreamWriter = new StreamWriter(BCISFDS_TargetCIFlatFileFQP, false);
        } // end try 
        catch (Exception e)
        {
          BCISFDS_ErrorText = e.Message;

          return (false);
        }

        //
        // Initiate DiagInfoLog file
        //
        try
        {
          DiagInfoLogFileStream = new StreamWriter(DiagInfoLogFileFQP, false);
        } // end try 
        catch (Exception e)
        {
          BCISFDS_ErrorText = e.Message;

          return (false);
        }

        // The first log line names the source file; false skips the DBGT echo.
        if (WriteDiagInfoLine(DiagInfoLogFileStream, BCISFDS_SourceCIDataFileFQP, out BCISFDS_ErrorText, false) != true)
        {
          return (false);
        }

        // Determine the rack option count from the machine type. Only Ci5000 panel-PC
        // files carry the fourth rack option.
        int RackOptCountReCalc;

        // Four rack options only for Ci5000 files that are not in legacy mode; otherwise three.
        if ((CiDataStreamLineSet[0].Contains("Ci5000")) && !BCISFDS_IsLegacyFile)
        {
          RackOptCountReCalc = DataFileTools_Ci_FixedContentMaxRackOptIDCount;
        } // end if((CiDataStreamLineSet[0].Contains("Ci5000")) && !BCISFDS_IsLegacyFile) ... 
        else
        {
          // Removes the fourth rack slot from the template by shifting the later entries down.
          // With three options the loop runs for indexes 15 and 16, moving Rh to 14 and Lamp power
          // to 15, and the resize cuts the array from 17 entries to 16.
          RackOptCountReCalc = 3;
          // Strip the extra rack option.
          for (int DataDiscreteFrameHeaderSetPreFixedFieldsSetLBound = DataFileTools_Ci_PreFixedFieldsAdjOffs + RackOptCountReCalc + 1, DataDiscreteFrameHeaderSetPreFixedFieldsSetUBound = DataDiscreteFrameHeaderSetPreFixedFieldsSet.Length; 
            DataDiscreteFrameHeaderSetPreFixedFieldsSetLBound < DataDiscreteFrameHeaderSetPreFixedFieldsSetUBound; DataDiscreteFrameHeaderSetPreFixedFieldsSetLBound++)
          {
            DataDiscreteFrameHeaderSetPreFixedFieldsSet[DataDiscreteFrameHeaderSetPreFixedFieldsSetLBound - 1] = DataDiscreteFrameHeaderSetPreFixedFieldsSet[DataDiscreteFrameHeaderSetPreFixedFieldsSetLBound];
          } // end for(...) ...

          Array.Resize(ref DataDiscreteFrameHeaderSetPreFixedFieldsSet, DataDiscreteFrameHeaderSetPreFixedFieldsSet.Length - (DataFileTools_Ci_FixedContentMaxRackOptIDCount - RackOptCountReCalc));
        } // end else from if((CiDataStreamLineSet[0].Contains("Ci5000")) && !BCISFDS_IsLegacyFile) ... 

        if (WriteDiagInfoLine(DiagInfoLogFileStream, ".Determine rack option count from machine type..." + RackOptCountReCalc.ToString(), out BCISFDS_ErrorText, true) != true)
        {
          return (false);
        }

        DBGT.ODIndentPlus(3);
        DBGT.ODStrSet(DataDiscreteFrameHeaderSetPreFixedFieldsSet, true, 0);
        DBGT.ODIndentMinus(3);

        DBGT.ODSNi(".Find field info header line...");
        // The header line must lie within the first 100 lines.
        if (FindCISeriesDataFieldHeaderLine(CiDataStreamLineSet, out DataFieldHeaderLineIndex, 100) != true)
        {
          BCISFDS_ErrorText = "Field info header line not found in data file";

          return (false);
        } // end if(FindCISeriesDataFieldHeaderLine() != true) ...

        string FieldHeaderLine;

        FieldHeaderLine = CiDataStreamLineSet[DataFieldHeaderLineIndex];

        if (WriteDiagInfoLine(DiagInfoLogFileStream, ".Field info header line -> Offs=" + DataFieldHeaderLineIndex.ToString() + " ... " + FieldHeaderLine, out BCISFDS_ErrorText, true) != true)
        {
          return (false);
        }

        //
        // check count of header fields in file to see if it contains extended fields...
        //

        DBGT.ODSi(".Parse and validate field info header line...");

        // Expected header field counts: standard is 14 plus the rack options, so 17 for three and
        // 18 for four; extended adds the six trailing control columns, giving 23 or 24.
        int Reqd_MaxUpperLimit = DataFileTools_Ci_MinimumExpectedFieldCount + RackOptCountReCalc;
        int Extd_MaxUpperLimit = Reqd_MaxUpperLimit + DataDiscreteFrameHeaderSetPostFixedFieldsSet.Length;

        // The header is split on semicolons, and its field count selects the layout.
        int FieldHeaderLineElemCount = LIB_GenTools.ParseString(FieldHeaderLine, ";", out CiDataStreamLineSet_Parsed, false);

        DBGT.ODS(FieldHeaderLineElemCount.ToString() + "...");

        if (FieldHeaderLineElemCount == Reqd_MaxUpperLimit)
        {
          DBGT.ODSN("STANDARD");

          FieldHeaderLineIsExtended = false;

        } // end if(FieldHeaderLineElemCount == Reqd_MaxUpperLimit) ...
        else if (FieldHeaderLineElemCount == Extd_MaxUpperLimit)
        {
          // Extended layout: the six extra names must follow the fixed fields exactly and in
          // order.
          bool ExpectedFieldTags_Match = true;
          int ExpectedFieldTags_UBound = DataDiscreteFrameHeaderSetPostFixedFieldsSet.Length;
          int ExpectedFieldTags_LBound = 0;
          string FieldNameExpectedExtdField = "<Undefined>";
          string FieldNameFoundExtdField = "<Undefined>";

          // Extended names start right after the fixed template, at index 16 when there are three
          // rack options.
          int FieldExtdParseIndex = DataDiscreteFrameHeaderSetPreFixedFieldsSet.Length;

          DBGT.ODSN("EXTENDED");

          // The extended fields follow the fixed ones, so walk the set that contains
          // them and check each field in the file.

          while ((ExpectedFieldTags_LBound < ExpectedFieldTags_UBound) && (ExpectedFieldTags_Match != false))
          {
            FieldNameExpectedExtdField = DataDiscreteFrameHeaderSetPostFixedFieldsSet[ExpectedFieldTags_LBound];
            FieldNameFoundExtdField = CiDataStreamLineSet_Parsed[FieldExtdParseIndex];

            DBGT.ODSi(" > Extended Field -> " + FieldNameExpectedExtdField + "...");

            // Exact, case-sensitive comparison.
            if (FieldNameExpectedExtdField == FieldNameFoundExtdField)
            {
              DBGT.ODSN("MATCH");
              FieldExtdParseIndex++;
              ExpectedFieldTags_LBound++;
            } // end if(FieldNameExpectedExtdField == FieldNameFoundExtdField) ...
            else
            {
              DBGT.ODSN("MISMATCH..." + FieldNameFoundExtdField);
              ExpectedFieldTags_Match = false;

            } // end else from if(FieldNameExpectedExtdField == FieldNameFoundExtdField) ...

          } // end while(...) ...

          if (ExpectedFieldTags_Match != true)
          {
            // Found something wrong with the field info header line...
            BCISFDS_ErrorText = "Invalid field name found in field name info header line..."
              + "Expected '" + FieldNameExpectedExtdField + "', Found '" + FieldNameFoundExtdField + "'";

            return (false);
          } // end if(ExpectedFieldTags_Match != true) ...

          FieldHeaderLineIsExtended = true;

        } // end else if(FieldHeaderLineElemCount == Extd_MaxUpperLimit) ...
        else
        {
          // Any other count means the layout cannot be determined, so the conversion fails.
          DBGT.ODSN("INVALID");

          // Cannot tell the layout in this case...
          BCISFDS_ErrorText = "Invalid field info header line..." + FieldHeaderLine;

          return (false);

        } // end else from if(FieldHeaderLineElemCount == Extd_MaxUpperLimit) ...

        //
        // Check to see that fields line up...in each case standard or extended
        //
        int DataFileFieldCheckIter = 0, DataFileFieldCheckIterUBound = DataDiscreteFrameHeaderSetPreFixedFieldsSet.Length;

        string FileFieldNameToCheck_AgainstExpectedName = "<Undefined>";
        string FileFieldNameToCheck = "<Undefined>";

        // Walks the fixed template against the header. Placeholder slots accept a range of names
        // and store the file's name in place of the placeholder; other slots need an exact match.
        // A mismatch breaks out early and leaves the index below the bound.
        for (; DataFileFieldCheckIter < DataFileFieldCheckIterUBound; DataFileFieldCheckIter++)
        {
          FileFieldNameToCheck_AgainstExpectedName = DataDiscreteFrameHeaderSetPreFixedFieldsSet[DataFileFieldCheckIter];
          FileFieldNameToCheck = CiDataStreamLineSet_Parsed[DataFileFieldCheckIter];
                  
          DBGT.ODSi(" > Standard Field -> " + FileFieldNameToCheck_AgainstExpectedName + "...");

          // Dose slot: any name containing 'Dose' is accepted and kept.
          if (DataFileFieldCheckIter == DataFileTools_Ci_Fixed_DoseTime_FieldIndex)
          {
            // dose field name varies, but must contain the dose token
            if (FileFieldNameToCheck.Contains(DataFileTools_Ci_DoseNameToken) != true)
              break;

            DataDiscreteFrameHeaderSetPreFixedFieldsSet[DataFileFieldCheckIter] = FileFieldNameToCheck;

            DBGT.ODS(FileFieldNameToCheck + "...");
          }
          else if ((DataFileFieldCheckIter >= DataFileTools_Ci_Fixed_Irr_Index_First) &&
            (DataFileFieldCheckIter <= DataFileTools_Ci_Fixed_Irr_Index_Last))
          {
            // irradiance field must be one of the known names
            if (DataFileTools_Ci_Fixed_Irr_FieldNameSet.IndexOf("|" + FileFieldNameToCheck + "|") == -1)
              break;

            // Irradiance slot: the file's name, one of the allowed set, replaces the placeholder.
            DataDiscreteFrameHeaderSetPreFixedFieldsSet[DataFileFieldCheckIter] = FileFieldNameToCheck;

            DBGT.ODS(FileFieldNameToCheck + "...");
          }
          else if ((DataFileFieldCheckIter >= DataFileTools_Ci_PreFixedFieldsAdjOffs) && (DataFileFieldCheckIter < DataFileTools_Ci_PreFixedFieldsAdjOffs + RackOptCountReCalc))
          {
            // rack option field must be empty or one of the known names
            if ((FileFieldNameToCheck != "") && (DataFileTools_Ci_Fixed_XtraRackIDOptFieldNameSet.IndexOf("|" + FileFieldNameToCheck + "|") == -1))
              break;

            // Rack slot: an empty name is stored as empty so the compaction below can drop it.
            DataDiscreteFrameHeaderSetPreFixedFieldsSet[DataFileFieldCheckIter] = FileFieldNameToCheck;

            DBGT.ODS(FileFieldNameToCheck + "...");
          }
          else if (FileFieldNameToCheck_AgainstExpectedName != FileFieldNameToCheck)
          {
            // no match
            break;
          }

          DBGT.ODSN("MATCH");

        } // end for() ...

        // After an early break, the error names the last compared pair.
        if (DataFileFieldCheckIter < DataFileFieldCheckIterUBound)
        {
          // we bailed
          BCISFDS_ErrorText = "Invalid field name found in field name info header line..."
            + "Expected '" + FileFieldNameToCheck_AgainstExpectedName + "', Found '" + FileFieldNameToCheck + "'";

          return (false);
        }

        //
        // Remove empty rack option entries from the fixed field set
        //
        int FixedFieldCompact_Offs = 0, FixedFieldCompact_Bds = DataDiscreteFrameHeaderSetPreFixedFieldsSet.Length, FixedFieldCompact_Adj = 0;

        // Compaction copies non-empty names forward, with Adj counting the empty ones skipped.
        // Example with racks BPT, '', '': the 16-entry template becomes 14 entries, and Rh moves
        // from 14 to 12.
        string[] FixedFieldCompact_Tmp = new string[FixedFieldCompact_Bds];

        for (; FixedFieldCompact_Offs < FixedFieldCompact_Bds; FixedFieldCompact_Offs++)
        {
          if (DataDiscreteFrameHeaderSetPreFixedFieldsSet[FixedFieldCompact_Offs] != "")
          {
            FixedFieldCompact_Tmp[FixedFieldCompact_Offs - FixedFieldCompact_Adj] = DataDiscreteFrameHeaderSetPreFixedFieldsSet[FixedFieldCompact_Offs];
            continue;
          }
          FixedFieldCompact_Adj++;
        } // end for() ...

        // Resizes to the compacted length and copies the kept names back.
        Array.Resize(ref DataDiscreteFrameHeaderSetPreFixedFieldsSet, FixedFieldCompact_Bds - FixedFieldCompact_Adj);
        Array.Copy(FixedFieldCompact_Tmp, 0, DataDiscreteFrameHeaderSetPreFixedFieldsSet, 0, DataDiscreteFrameHeaderSetPreFixedFieldsSet.Length);

        //
        // Emit diagnostics 
        //
        DBGT.ODIndentPlus(3);

        int DataDiscreteFrameHeaderSetPreFixedFieldsSetElemOffs = 0, DataDiscreteFrameHeaderSetPreFixedFieldsSetElemBounds = DataDiscreteFrameHeaderSetPreFixedFieldsSet.Length;
        // Offset of each template entry within a data line. It counts every compacted entry,
        // mapped or not, so forwarded columns keep their real positions.
        int ForwardFieldDataOffs = 0;

        if (WriteDiagInfoLine(DiagInfoLogFileStream, "", out BCISFDS_ErrorText, true) != true)
        {
          return (false);
        }
        if (WriteDiagInfoLine(DiagInfoLogFileStream, "Derived Sample Data Line Field Structure", out BCISFDS_ErrorText, true) != true)
        {
          return (false);
        }
        if (WriteDiagInfoLine(DiagInfoLogFileStream, "", out BCISFDS_ErrorText, true) != true)
        {
          return (false);
        }

        string WriteDiagInfoLine_Parm;

        for (; DataDiscreteFrameHeaderSetPreFixedFieldsSetElemOffs < DataDiscreteFrameHeaderSetPreFixedFieldsSetElemBounds; DataDiscreteFrameHeaderSetPreFixedFieldsSetElemOffs++)
        {
          WriteDiagInfoLine_Parm = DataDiscreteFrameHeaderSetPreFixedFieldsSet[DataDiscreteFrameHeaderSetPreFixedFieldsSetElemOffs];

          // Unmapped names are skipped by the helper but still take an offset.
          AddCIFieldToForwardInfoToSet(WriteDiagInfoLine_Parm, ForwardFieldDataOffs, ref FieldToForwardInfoSet, ref BCISFDS_FlatFileFieldNameSet);

          string WorkStr = ForwardFieldDataOffs.ToString("000") + ": " + WriteDiagInfoLine_Parm;

          if (WriteDiagInfoLine(DiagInfoLogFileStream, WorkStr, out BCISFDS_ErrorText, true) != true)
          {
            return (false);
          }
          ForwardFieldDataOffs++; // tracks fwd data fields
        } // end for(DataDiscreteFrameHeaderSetPreFixedFieldsSetElemOffs = 0, ...

        // Extended names continue the offsets after the fixed ones.
        if (FieldHeaderLineIsExtended == true)
        {
          //
          // write extended to forward info set...
          //
          DataDiscreteFrameHeaderSetPreFixedFieldsSetElemOffs = 0;
          DataDiscreteFrameHeaderSetPreFixedFieldsSetElemBounds = DataDiscreteFrameHeaderSetPostFixedFieldsSet.Length;

          for (; DataDiscreteFrameHeaderSetPreFixedFieldsSetElemOffs < DataDiscreteFrameHeaderSetPreFixedFieldsSetElemBounds; DataDiscreteFrameHeaderSetPreFixedFieldsSetElemOffs++)
          {
            WriteDiagInfoLine_Parm = DataDiscreteFrameHeaderSetPostFixedFieldsSet[DataDiscreteFrameHeaderSetPreFixedFieldsSetElemOffs];

            AddCIFieldToForwardInfoToSet(WriteDiagInfoLine_Parm, ForwardFieldDataOffs, ref FieldToForwardInfoSet, ref BCISFDS_FlatFileFieldNameSet);

            string WorkStr = ForwardFieldDataOffs.ToString("000") + ": " + WriteDiagInfoLine_Parm;

            if (WriteDiagInfoLine(DiagInfoLogFileStream, WorkStr, out BCISFDS_ErrorText, true) != true)
            {
              return (false);
            }
            ForwardFieldDataOffs++; // tracks fwd data fields
          } // end for(DataDiscreteFrameHeaderSetPreFixedFieldsSetElemOffs = 0, ...
        } // end if(FieldHeaderLineIsExtended == true) ...


        //
        // write trailer fields to forward info set...this must happen regardless of the size of
        // the field set.
        //
        DataDiscreteFrameHeaderSetPreFixedFieldsSetElemOffs = 0;
        // Messages takes the offset after all the others; it maps to nothing, so no column is
        // forwarded for it.
        DataDiscreteFrameHeaderSetPreFixedFieldsSetElemBounds = DataDiscreteFrameHeaderSetFinalFieldsSet.Length;

        for (; DataDiscreteFrameHeaderSetPreFixedFieldsSetElemOffs < DataDiscreteFrameHeaderSetPreFixedFieldsSetElemBounds; DataDiscreteFrameHeaderSetPreFixedFieldsSetElemOffs++)
        {
          WriteDiagInfoLine_Parm = DataDiscreteFrameHeaderSetFinalFieldsSet[DataDiscreteFrameHeaderSetPreFixedFieldsSetElemOffs];

          AddCIFieldToForwardInfoToSet(WriteDiagInfoLine_Parm, ForwardFieldDataOffs, ref FieldToForwardInfoSet, ref BCISFDS_FlatFileFieldNameSet);

          string WorkStr = ForwardFieldDataOffs.ToString("000") + ": " + WriteDiagInfoLine_Parm;

          if (WriteDiagInfoLine(DiagInfoLogFileStream, WorkStr, out BCISFDS_ErrorText, true) != true)
          {
            return (false);
          }
          ForwardFieldDataOffs++; // tracks fwd data fields
        } // end for(DataDiscreteFrameHeaderSetPreFixedFieldsSetElemOffs = 0, ...

        DBGT.ODIndentMinus(3);

        //
        // List the fields to forward
        //
        int DiscreteFrameHeaderSetFieldToForwardInfoSetElemOffs = 0, DiscreteFrameHeaderSetFieldToForwardInfoSetElemBounds = FieldToForwardInfoSet.Length;

        DBGT.ODIndentPlus(3);

        if (WriteDiagInfoLine(DiagInfoLogFileStream, "", out BCISFDS_ErrorText, true) != true)
        {
          return (false);
        }
        if (WriteDiagInfoLine(DiagInfoLogFileStream, "Fields To Forward", out BCISFDS_ErrorText, true) != true)
        {
          return (false);
        }
        if (WriteDiagInfoLine(DiagInfoLogFileStream, "", out BCISFDS_ErrorText, true) != true)
        {
          return (false);
        }

        // The log lists the forwarded columns with their data-line offsets.
        for (; DiscreteFrameHeaderSetFieldToForwardInfoSetElemOffs < DiscreteFrameHeaderSetFieldToForwardInfoSetElemBounds; DiscreteFrameHeaderSetFieldToForwardInfoSetElemOffs++)
        {
          if (WriteDiagInfoLine(DiagInfoLogFileStream,
            FieldToForwardInfoSet[DiscreteFrameHeaderSetFieldToForwardInfoSetElemOffs].FieldOffsInDataCompSet.ToString("000") + ": " +
            FieldToForwardInfoSet[DiscreteFrameHeaderSetFieldToForwardInfoSetElemOffs].FieldOrigHeaderID, out BCISFDS_ErrorText, true) != true)
          {
            return (false);
          }
        } // end for(DiscreteFrameHeaderSetFieldToForwardInfoSetElemOffs = 0, ... 

        if (WriteDiagInfoLine(DiagInfoLogFileStream, "", out BCISFDS_ErrorText, true) != true)
        {
          return (false);
        }
        DBGT.ODIndentMinus(3);

        //
        // now process all data file lines after header field info line...
        //
        int DataLine_StartOffs = DataFieldHeaderLineIndex + 1 /* start after data field info... */, DataLine_BoundsOffs = CiDataStreamLineSet.Length;

        // Data lines begin right after the field header line.
        int DataFileLinesParsedCount;

        int BadDataLinesCount = 0, FwdDataLinesCount = 0;

        // Index of the last forwarded column, used to decide where delimiters go.
        int FieldToForwardInfoSet_LastIndex = FieldToForwardInfoSet.Length - 1;

        // Expected data field count: the compacted fixed fields, plus six if extended, plus
        // Messages, minus one for non-legacy files. Example: a legacy standard file with racks
        // BPT, BST and one empty gives 15 + 1 = 16; a Ci5000 panel-PC extended file with four
        // named racks gives 17 + 6 + 1 - 1 = 23.
        int ReqdFieldCountCK;

        // determine expected data component count...
        ReqdFieldCountCK = DataDiscreteFrameHeaderSetPreFixedFieldsSet.Length;

        if (FieldHeaderLineIsExtended == true)
          ReqdFieldCountCK += DataDiscreteFrameHeaderSetPostFixedFieldsSet.Length;

        ReqdFieldCountCK += DataDiscreteFrameHeaderSetFinalFieldsSet.Length;

        if (BCISFDS_IsLegacyFile != true)
          ReqdFieldCountCK -= DataFileTools_Ci_NonLegacyFieldCountAdj;

        // write flat field name header line to new data source file...

        string AdjFlatFileDataLine = "";
        int FieldToForwardInfoSet_Index;

        // Flat header: the DisplayFields names of the forwarded columns, separated by semicolons.
        for (FieldToForwardInfoSet_Index = 0; FieldToForwardInfoSet_Index <= FieldToForwardInfoSet_LastIndex; FieldToForwardInfoSet_Index++)
        {
          AdjFlatFileDataLine += BCISFDS_FlatFileFieldNameSet[FieldToForwardInfoSet_Index].ToString();

          if (FieldToForwardInfoSet_Index < FieldToForwardInfoSet_LastIndex)
            AdjFlatFileDataLine += ";";
        } // end for(FieldToForwardInfoSet_Index = 0; ...

        try
        {
          CIFlatDataFileStreamWriter.WriteLine(AdjFlatFileDataLine);
        } // end try 
        catch (Exception e)
        {
          BCISFDS_ErrorText = e.Message;

          return (false);
        }

        string[] CiDataStreamLineParsed;

        string AdjFlatFileDataFileField;

        // write per-line forwarded fields to new data source file...
        for (; DataLine_StartOffs < DataLine_BoundsOffs; DataLine_StartOffs++)
        {
          string FlatFileDataFileLine = CiDataStreamLineSet[DataLine_StartOffs];

          // Legacy lines ending with a semicolon get a '.' appended before splitting, so the line
          // no longer ends in a delimiter.
          if (BCISFDS_IsLegacyFile == true)
          {
            int FlatFileDataFileLineLength = FlatFileDataFileLine.Length;

            if ((FlatFileDataFileLineLength > 0) && (FlatFileDataFileLine[FlatFileDataFileLineLength - 1] == ';'))
              FlatFileDataFileLine += ".";
          }

          DataFileLinesParsedCount = LIB_GenTools.ParseString(FlatFileDataFileLine, ";", out CiDataStreamLineParsed, true);

          // Lines of the wrong length are logged with their 1-based line number and skipped.
          if (DataFileLinesParsedCount != ReqdFieldCountCK)
          {
            BadDataLinesCount++;

            string EmitBadDataLine =
              "Line " + (DataLine_StartOffs + 1).ToString("000000") + ": Invalid line component count [Expected=" + ReqdFieldCountCK.ToString() + "/Actual=" + DataFileLinesParsedCount.ToString() + "] ... " + FlatFileDataFileLine;

            if (WriteDiagInfoLine(DiagInfoLogFileStream, EmitBadDataLine, out BCISFDS_ErrorText, true) != true)
            {
              return (false);
            } // end if(WriteDiagInfoLine() != true) ...
          } // end if(DataFileLinesParsedCount != ReqdFieldCountCK) ...
          else
          {
            AdjFlatFileDataLine = "";

            for (FieldToForwardInfoSet_Index = 0; FieldToForwardInfoSet_Index <= FieldToForwardInfoSet_LastIndex; FieldToForwardInfoSet_Index++)
            {
              // Forwarded values are picked by their offset in the parsed line.
              AdjFlatFileDataFileField = CiDataStreamLineParsed[FieldToForwardInfoSet[FieldToForwardInfoSet_Index].FieldOffsInDataCompSet];

              // Numeric fields have decimal commas turned into dots, so '23,5' is written as
              // '23.5'.
              if (FieldToForwardInfoSet[FieldToForwardInfoSet_Index].FieldRequiresNumericFilter == true)
                AdjFlatFileDataFileField = AdjFlatFileDataFileField.Replace(',', '.');

              AdjFlatFileDataLine += AdjFlatFileDataFileField;

              if (FieldToForwardInfoSet_Index < FieldToForwardInfoSet_LastIndex)
                AdjFlatFileDataLine += ";";
            } // end for(FieldToForwardInfoSet_Index = 0; ...

            try
            {
              CIFlatDataFileStreamWriter.WriteLine(AdjFlatFileDataLine);
            } // end try 
            catch (Exception e)
            {
              BCISFDS_ErrorText = e.Message;

              return (false);
            }

            // Counts written data lines for the summary.
            FwdDataLinesCount++;
          } // end else from if(DataFileLinesParsedCount != ReqdFieldCountCK) ...

        } // end for(; DataLine_StartOffs < DataLine_BoundsOffs; ...

        //
        // Write diagnostic information now that it has been accumulated...
        //
        string[] DiagInfoLogStringSet = new string[] {
                ".Results summary for '" + BCISFDS_SourceCIDataFileFQP + "'..." + DateTime.Now.ToString(),
                "",
                " > Total 'Invalid Line Structure' anomalies..." + BadDataLinesCount.ToString(),
                " > Total valid reading count.................." + FwdDataLinesCount.ToString()
        };

        for (int DiagInfoLogStringSet_Index = 0, DiagInfoLogStringSet_Count = DiagInfoLogStringSet.Length; DiagInfoLogStringSet_Index < DiagInfoLogStringSet_Count; DiagInfoLogStringSet_Index++)
        {
          if (WriteDiagInfoLine(DiagInfoLogFileStream, DiagInfoLogStringSet[DiagInfoLogStringSet_Index], out BCISFDS_ErrorText, true) != true)
            return (false);
        }

        //
        // Write flat field set to .FLD file...
        //

        DBGT.ODSN("");
        DBGT.ODSi(".Write tailored Ci-series field name set to .FLD file...");

        // The .FLD file holds one DisplayFields name per line, in the same order as the flat
        // header.
        string[] FlatFile_FieldCol_List = new string[BCISFDS_FlatFileFieldNameSet.Length];

        for (int FlatFile_FieldCol_List_Index = 0; FlatFile_FieldCol_List_Index < BCISFDS_FlatFileFieldNameSet.Length; FlatFile_FieldCol_List_Index++)
        {
          FlatFile_FieldCol_List[FlatFile_FieldCol_List_Index] = BCISFDS_FlatFileFieldNameSet[FlatFile_FieldCol_List_Index].ToString();
        } // end for(int FlatFile_FieldCol_List_Index = 0; ...

        if (LIB_FileTools.WriteTextFileLines(FieldNameSetFileFQP, FlatFile_FieldCol_List, out LIB_ErrorText) != true)
        {
          BCISFDS_ErrorText = LIB_ErrorText;

          return (false);
        } // end if(LIB_FileTools.WriteTextFileLines() != true) ...
        DBGT.ODSN("OK");

        //
        // Write the schema .INI that tells the data engine the name and data format of the
        // fields in the new flat file.
        //
        string TrgDatSrc_SchemaINIFile_Format_Ctl;

        TrgDatSrc_SchemaINIFile_Format_Ctl = "Single";


        // The Ci flat file has no fixed schema columns, so column numbering starts at Col1.
        string[] FlatFile_SchemaINIFile_ExpFieldCol_List =
        {
            "Format=Delimited(" + _DataFileTools_SchemaINIFileDelim + ")",
            "CharacterSet=ANSI",
            "ColNameHeader=True",
            "MaxScanRows=0",
            ""
        };

        int FlatFile_SchemaINIFile_BaseFieldColSetLBound = FlatFile_SchemaINIFile_ExpFieldCol_List.Length, FlatFile_SchemaINIFile_FieldIndex = 0, FlatFile_SchemaINIFile_FieldIndexUBound = BCISFDS_FlatFileFieldNameSet.Length;
                  
        // Grown by one line per forwarded column.
        Array.Resize(ref FlatFile_SchemaINIFile_ExpFieldCol_List, FlatFile_SchemaINIFile_ExpFieldCol_List.Length + FlatFile_SchemaINIFile_FieldIndexUBound);

        for (; FlatFile_SchemaINIFile_FieldIndex < FlatFile_SchemaINIFile_FieldIndexUBound; FlatFile_SchemaINIFile_FieldIndex++)
        {
          // Forwarded column i becomes 'Col(i+1)=Name   Single'; TestTime, the first forwarded
          // column, is Col1.
          FlatFile_SchemaINIFile_ExpFieldCol_List[FlatFile_SchemaINIFile_BaseFieldColSetLBound + FlatFile_SchemaINIFile_FieldIndex] = "Col" + (FlatFile_SchemaINIFile_FieldIndex + 1).ToString() +
            "=" + BCISFDS_FlatFileFieldNameSet[FlatFile_SchemaINIFile_FieldIndex] + "   " + TrgDatSrc_SchemaINIFile_Format_Ctl;
        } // end for(; FlatFile_SchemaINIFile_FieldIndex < FlatFile_SchemaINIFile_FieldIndexUBound; ...

        if (LIB_FileTools.WriteTextFileLines(BCISFDS_TargetCIFlatFileSchemaINIFQP, FlatFile_SchemaINIFile_ExpFieldCol_List, out LIB_ErrorText) != true)
        {
          BCISFDS_ErrorText = LIB_ErrorText;

          return (false);
        } // end if(LIB_FileTools.WriteTextFileLines() != true) ...

        BCISFDS_ErrorText = ""; // All is well...

        return (true);
      }
      finally
      {
        // Streams are closed on every exit, including the early failures.
        if (DiagInfoLogFileStream != null)
          DiagInfoLogFileStream.Close();

        if (CIFlatDataFileStreamWriter != null)
          CIFlatDataFileStreamWriter.Close();
      }

    } // end BuildCISeriesFlatDataFile() */

    /// <summary>
    /// Returns the translated display name, Y axis, initial visibility and dash style for a graphed
    /// column. Irradiance members use the radiation axis and the others the temperature axis;
    /// control columns start hidden and are drawn dashed. The default case covers TestTime and
    /// Unknown and returns false, which makes the graph methods stop with an error.
    /// </summary>
    private static bool GetFieldToGraphInfo(DisplayFields TheDisplayField, out string Descriptor, out GrafTrac.API.GraphYAxisIDType Axis, out bool InitiallyDisplayed, out bool DashedLine)
    {
      bool ReturnVal = true;

      // Default descriptor; each case below assigns its own.
      Descriptor = InSight.Translation.GetTranslation(TheDisplayField.ToString());

      switch (TheDisplayField)
      {
        case DisplayFields.Irr:
          Descriptor = InSight.Translation.GetTranslation("Irr");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_RadiationIntensity650nm;
          InitiallyDisplayed = true;
          DashedLine = false;
          break;

        case DisplayFields.Irr_340nm:
          Descriptor = InSight.Translation.GetTranslation("Irr 340nm");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_RadiationIntensity650nm;
          InitiallyDisplayed = true;
          DashedLine = false;
          break;

        case DisplayFields.Irr_420nm:
          Descriptor = InSight.Translation.GetTranslation("Irr 420nm");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_RadiationIntensity650nm;
          InitiallyDisplayed = true;
          DashedLine = false;
          break;

        case DisplayFields.Irr_300_400nm:
          Descriptor = InSight.Translation.GetTranslation("Irr 300-400nm");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_RadiationIntensity650nm;
          InitiallyDisplayed = true;
          DashedLine = false;
          break;

        case DisplayFields.Irr_300_800nm:
          Descriptor = InSight.Translation.GetTranslation("Irr 300-800nm");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_RadiationIntensity650nm;
          InitiallyDisplayed = true;
          DashedLine = false;
          break;

        case DisplayFields.Irr_Lux:
          Descriptor = InSight.Translation.GetTranslation("Irr Lux");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_RadiationIntensity650nm;
          InitiallyDisplayed = true;
          DashedLine = false;
          break;

        case DisplayFields.Irr_kLux:
          Descriptor = InSight.Translation.GetTranslation("Irr kLux");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_RadiationIntensity650nm;
          InitiallyDisplayed = true;
          DashedLine = false;
          break;

        case DisplayFields.CHT:
          Descriptor = InSight.Translation.GetTranslation("Chamber Temp");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_Temperature;
          InitiallyDisplayed = true;
          DashedLine = false;
          break;

        // Panel temperature members translate their own member names.
        case DisplayFields.BPT:
        case DisplayFields.BST:
        case DisplayFields.WPT:
        case DisplayFields.WST:
          Descriptor = InSight.Translation.GetTranslation(TheDisplayField.ToString());
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_Temperature;
          InitiallyDisplayed = true;
          DashedLine = false;
          break;

        case DisplayFields.RH:
          Descriptor = InSight.Translation.GetTranslation("RH %");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_Temperature;
          InitiallyDisplayed = true;
          DashedLine = false;
          break;

        case DisplayFields.LampPower:
          Descriptor = InSight.Translation.GetTranslation("Lamp Power");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_Temperature;
          InitiallyDisplayed = true;
          DashedLine = false;
          break;

        // Damper and the control members start hidden and are drawn dashed; Flap, fan speed and
        // the later extras start hidden but are drawn solid.
        case DisplayFields.Damper:
          Descriptor = InSight.Translation.GetTranslation("Damper");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_Temperature;
          InitiallyDisplayed = false;
          DashedLine = true;
          break;

        case DisplayFields.Flap:
          Descriptor = InSight.Translation.GetTranslation("Flap");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_Temperature;
          InitiallyDisplayed = false;
          DashedLine = false;
          break;

        case DisplayFields.DamperControl:
          Descriptor = InSight.Translation.GetTranslation("Damper Ctrl");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_Temperature;
          InitiallyDisplayed = false;
          DashedLine = true;
          break;

        case DisplayFields.HeaterControl:
          Descriptor = InSight.Translation.GetTranslation("Heater Ctrl");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_Temperature;
          InitiallyDisplayed = false;
          DashedLine = true;
          break;

        case DisplayFields.RHControl:
          Descriptor = InSight.Translation.GetTranslation("RH Ctrl");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_Temperature;
          InitiallyDisplayed = false;
          DashedLine = true;
          break;

        case DisplayFields.LampControl:
          Descriptor = InSight.Translation.GetTranslation("Lamp Ctrl");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_Temperature;
          InitiallyDisplayed = false;
          DashedLine = true;
          break;

        case DisplayFields.FanControl:
          Descriptor = InSight.Translation.GetTranslation("Fan Ctrl");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_Temperature;
          InitiallyDisplayed = false;
          DashedLine = true;
          break;

        case DisplayFields.FanSpeed:
          Descriptor = InSight.Translation.GetTranslation("Fan Speed");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_Temperature;
          InitiallyDisplayed = false;
          DashedLine = false;
          break;

        case DisplayFields.WaterTemp:
          Descriptor = InSight.Translation.GetTranslation("Water Temp");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_Temperature;
          InitiallyDisplayed = false;
          DashedLine = false;
          break;

        case DisplayFields.CoolingUnit:
          Descriptor = InSight.Translation.GetTranslation("Cooling");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_Temperature;
          InitiallyDisplayed = false;
          DashedLine = false;
          break;

        case DisplayFields.BSTStatic:
          Descriptor = InSight.Translation.GetTranslation("BST Static");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_Temperature;
          InitiallyDisplayed = false;
          DashedLine = false;
          break;

        // The extra irradiance sensors share the radiation axis but start hidden.
        case DisplayFields.Irr34Left:
          Descriptor = InSight.Translation.GetTranslation("Irr 34 Left");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_RadiationIntensity650nm;
          InitiallyDisplayed = false;
          DashedLine = false;
          break;

        case DisplayFields.Irr34Center:
          Descriptor = InSight.Translation.GetTranslation("Irr 34 Center");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_RadiationIntensity650nm;
          InitiallyDisplayed = false;
          DashedLine = false;
          break;

        case DisplayFields.Irr34Right:
          Descriptor = InSight.Translation.GetTranslation("Irr 34 Right");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_RadiationIntensity650nm;
          InitiallyDisplayed = false;
          DashedLine = false;
          break;

        case DisplayFields.Irr42Left:
          Descriptor = InSight.Translation.GetTranslation("Irr 42 Left");
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_RadiationIntensity650nm;
          InitiallyDisplayed = false;
          DashedLine = false;
          break;
      
        default:
          // unsupported field
          Descriptor = "UNKNOWN";
		  Axis = GrafTrac.API.GraphYAxisIDType.GraphYAxisID_RadiationIntensity650nm;
          InitiallyDisplayed = false;
          DashedLine = false;
          ReturnVal = false;
          break;


      } // end switch(TheDisplayField) ...

      return (ReturnVal);

    }

    /// <summary>
    /// Same append logic as AddCIFieldToForwardInfoToSet, using the Xenotest header map.
    /// </summary>
    private static bool AddXenotestFieldToForwardInfoToSet(string ACIFTFITS_OrigHeaderID, int ACIFTFITS_OffsInDataCompSet, ref FieldToForwardInfoType[] ACIFTFITS_FieldToForwardInfoSet, ref DisplayFields[] ACIFTFITS_FieldToForwardNameSet)
    {
      //----------------------------------------------------------------
      //
      //----------------------------------------------------------------
      bool ReturnVal = false;

      DisplayFields GCISFTFI_FieldSchemaName;

      bool GCISFTFI_FieldRequiresNumericFilter;
      
      if (GetXenotestFieldToForwardInfo(ACIFTFITS_OrigHeaderID, out GCISFTFI_FieldSchemaName, out GCISFTFI_FieldRequiresNumericFilter) == true)
      {
        try
        {
          Array.Resize(ref ACIFTFITS_FieldToForwardInfoSet, ACIFTFITS_FieldToForwardInfoSet.Length + 1);
          Array.Resize(ref ACIFTFITS_FieldToForwardNameSet, ACIFTFITS_FieldToForwardNameSet.Length + 1);

          int FieldToForwardInfoSet_ElemOffs = (ACIFTFITS_FieldToForwardInfoSet.Length - 1);

          ACIFTFITS_FieldToForwardInfoSet[FieldToForwardInfoSet_ElemOffs].FieldOrigHeaderID = ACIFTFITS_OrigHeaderID;
          ACIFTFITS_FieldToForwardInfoSet[FieldToForwardInfoSet_ElemOffs].FieldOffsInDataCompSet = ACIFTFITS_OffsInDataCompSet;
          ACIFTFITS_FieldToForwardInfoSet[FieldToForwardInfoSet_ElemOffs].FieldRequiresNumericFilter = GCISFTFI_FieldRequiresNumericFilter;
          ACIFTFITS_FieldToForwardNameSet[FieldToForwardInfoSet_ElemOffs] = GCISFTFI_FieldSchemaName;

          ReturnVal = true;
        } // end try 
        catch (Exception e)
        {
          DBGT.ODSNi(".Add Xenotest field info to field-to-forward set -> ALLOCATION FAILURE..." + e.Message);
        }

      } // end if(GetXenotestFieldToForwardInfo() == true) ...

      return (ReturnVal);

    }
    /// <summary>
    /// Maps Xenotest header texts, matched exactly and case-sensitively, to flat-file columns;
    /// every mapped name is numeric. An empty name maps to TestTime.
    /// </summary>
    private static bool GetXenotestFieldToForwardInfo(string GCISFTFI_HeaderFieldID, out DisplayFields GCISFTFI_FieldSchemaName, out bool GCISFTFI_FieldRequiresNumericFilter)
    //----------------------------------------------------------------
    //
    //----------------------------------------------------------------
    {
      bool ReturnVal = true;

      // Xenotest actions...
      switch (GCISFTFI_HeaderFieldID)
      {
        case "":

          GCISFTFI_FieldSchemaName = DisplayFields.TestTime;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "CHT":

          GCISFTFI_FieldSchemaName = DisplayFields.CHT;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "BPT":

          GCISFTFI_FieldSchemaName = DisplayFields.BPT;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "BST":

          GCISFTFI_FieldSchemaName = DisplayFields.BST;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        // 'r.H.' is the humidity column.
        case "r.H.":

          GCISFTFI_FieldSchemaName = DisplayFields.RH;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "Irr":

          GCISFTFI_FieldSchemaName = DisplayFields.Irr;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "340 nm":

          GCISFTFI_FieldSchemaName = DisplayFields.Irr_340nm;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "420 nm":

          GCISFTFI_FieldSchemaName = DisplayFields.Irr_420nm;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "300-400 nm":

          GCISFTFI_FieldSchemaName = DisplayFields.Irr_300_400nm;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;
        case "300-800 nm":

          GCISFTFI_FieldSchemaName = DisplayFields.Irr_300_800nm;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "Lux":

          GCISFTFI_FieldSchemaName = DisplayFields.Irr_Lux;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "kLux":

          GCISFTFI_FieldSchemaName = DisplayFields.Irr_kLux;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "Flap":

          GCISFTFI_FieldSchemaName = DisplayFields.Flap;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        // Heater, Humidifier and Lamp map onto the control and power members shared with the Ci
        // layout.
        case "Heater":

          GCISFTFI_FieldSchemaName = DisplayFields.HeaterControl;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "Humidifier":

          GCISFTFI_FieldSchemaName = DisplayFields.RHControl;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "Lamp":

          GCISFTFI_FieldSchemaName = DisplayFields.LampPower;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "Fanspeed":

          GCISFTFI_FieldSchemaName = DisplayFields.FanSpeed;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "Fan control":

          GCISFTFI_FieldSchemaName = DisplayFields.FanControl;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "34 Left":

          GCISFTFI_FieldSchemaName = DisplayFields.Irr34Left;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "34 Center":

          GCISFTFI_FieldSchemaName = DisplayFields.Irr34Center;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "34 Right":

          GCISFTFI_FieldSchemaName = DisplayFields.Irr34Right;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "42 Left":

          GCISFTFI_FieldSchemaName = DisplayFields.Irr42Left;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;
        case "BST static":

          GCISFTFI_FieldSchemaName = DisplayFields.BSTStatic;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        case "Cooling unit":

          GCISFTFI_FieldSchemaName = DisplayFields.CoolingUnit;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

          // ETC-PLM
        case "Water temp.":

          GCISFTFI_FieldSchemaName = DisplayFields.WaterTemp;
          GCISFTFI_FieldRequiresNumericFilter = true;
          break;

        // Anything not defined above is not forwarded...
        default:

          GCISFTFI_FieldSchemaName = DisplayFields.Unknown;
          GCISFTFI_FieldRequiresNumericFilter = false;
          ReturnVal = false;

          break;
      } // end switch(GCISFTFI_HeaderFieldID)

      return (ReturnVal);

    } // end GetXenotestFieldToForwardInfo() */

    /// <summary>
    /// Converts a Xenotest file. It reads the whole text, removes carriage returns, finds the
    /// header with a pattern that names the varying columns, and cuts away everything up to and
    /// including the header. A row pattern built from the columns present then extracts each data
    /// row. Test time accumulates from date and time differences, all-zero rows at interval changes
    /// are skipped, and decimal commas become dots. A schema with TESTTIME as Col1 follows. No log
    /// file is written; a missing header shows a message box and returns false, while read and
    /// date-parse errors are thrown.
    /// </summary>
    private static bool BuildXenotestFlatDataFile(string SourceDataFileFQP, string TargetFlatFileFQP, string TargetFlatFileSchemaINIFQP, out DisplayFields[] FlatFileFieldNameSet, out string ErrorText)
    {
      ErrorText = "<Undefined>";

      FlatFileFieldNameSet = new DisplayFields[0];

      FieldToForwardInfoType[] FieldToForwardInfoSet = new FieldToForwardInfoType[0];

      // Read the whole thing for convenience
      string XenotestSourceDataFileAsString = "";
      // Removing carriage returns lets both patterns rely on the newline character alone as the
      // line end.
      using (StreamReader XenotestSourceFileReader = new StreamReader(SourceDataFileFQP))
      {
        XenotestSourceDataFileAsString = XenotestSourceFileReader.ReadToEnd();
        XenotestSourceDataFileAsString = XenotestSourceDataFileAsString.Replace("\r", "");
      }
  
        // The Xenotest data files seem to have inconsistent header lines, so we have to test to see which columns we have and handle it accordingly.
        Regex XenotestDataFileFieldNameSetLineRegEx = new Regex(@"Date;Time;Phase nr;Water;Phase value;Phase type;CHT;(?<panel>(BPT|BST));r\.H\.;(?<irr>(Irr|340 nm|420 nm|300-400 nm|300-800 nm|Lux));Flap;Heater;Humidifier;Lamp;Fanspeed;Fan control(?:;(?<irr34left>34 Left))?(?:;(?<irr34center>34 Center))?(?:;(?<irr34right>34 Right))?(?:;(?<irr42left>42 Left))?(?:;(?<opt>(BST static|Cooling unit|Water temp\.)))?(?:;(?<messages>Messages))?,*\n",RegexOptions.CultureInvariant);
        // Unlike IsXenotestDataFileLeader's pattern, this one names the panel, irradiance and
        // optional columns and requires a newline after the header, so a header on the file's last
        // line without a trailing newline is not found.
        Match XenotestDataFileFieldNameSetLineMatch = XenotestDataFileFieldNameSetLineRegEx.Match(XenotestSourceDataFileAsString);

        if (XenotestDataFileFieldNameSetLineMatch.Success == false)
        {
          ErrorText = "Unable to find header line in: " + SourceDataFileFQP;
          // The failure is shown to the user directly, in addition to the error text.
          MessageBox.Show(ErrorText);
          return false;
        }
        // Group values are read before the text is cut. An optional column missing from the header
        // yields an empty string, which the code below treats as 'not present'. The header line,
        // through its newline, is then removed so the row pattern only sees data.
        string XenotestDataFileFieldNameSetLineRegExPanelString = XenotestDataFileFieldNameSetLineMatch.Groups["panel"].Value;
        string XenotestDataFileFieldNameSetLineRegExIrrString = XenotestDataFileFieldNameSetLineMatch.Groups["irr"].Value;
        string XenotestDataFileFieldNameSetLineRegExIrr34LeftString = XenotestDataFileFieldNameSetLineMatch.Groups["irr34left"].Value;
        string XenotestDataFileFieldNameSetLineRegExIrr34CenterString = XenotestDataFileFieldNameSetLineMatch.Groups["irr34center"].Value;
        string XenotestDataFileFieldNameSetLineRegExIrr34RightString = XenotestDataFileFieldNameSetLineMatch.Groups["irr34right"].Value;
        string XenotestDataFileFieldNameSetLineRegExIrr42LeftString = XenotestDataFileFieldNameSetLineMatch.Groups["irr42left"].Value;
        string XenotestDataFileFieldNameSetLineRegExOptString = XenotestDataFileFieldNameSetLineMatch.Groups["opt"].Value;
        string XenotestDataFileFieldNameSetLineRegExMessagesString = XenotestDataFileFieldNameSetLineMatch.Groups["messages"].Value;

        // chop off everything up to the DataFileFieldNameSetLineRegEx match string
        XenotestSourceDataFileAsString = XenotestSourceDataFileAsString.Remove(0, (XenotestDataFileFieldNameSetLineMatch.Index + XenotestDataFileFieldNameSetLineMatch.Length));

        // Fixed columns: CHT, Panel (BST or BPT), RH, IRR, Flap, Heater, Humidifier, Lamp, Fanspeed, Fan Control.
        // The panel and irradiance field names vary by model and are taken from the header line.
        AddXenotestFieldToForwardInfoToSet("CHT", 6, ref FieldToForwardInfoSet, ref FlatFileFieldNameSet);
        // Fixed forwarded columns sit at source positions 6 to 15, after date, time and four phase
        // columns. The panel and irradiance entries use the names found in the header, so they map
        // to the right members.
        AddXenotestFieldToForwardInfoToSet(XenotestDataFileFieldNameSetLineRegExPanelString, 7, ref FieldToForwardInfoSet, ref FlatFileFieldNameSet);
        AddXenotestFieldToForwardInfoToSet("r.H.", 8, ref FieldToForwardInfoSet, ref FlatFileFieldNameSet);
        AddXenotestFieldToForwardInfoToSet(XenotestDataFileFieldNameSetLineRegExIrrString, 9, ref FieldToForwardInfoSet, ref FlatFileFieldNameSet);
        AddXenotestFieldToForwardInfoToSet("Flap", 10, ref FieldToForwardInfoSet, ref FlatFileFieldNameSet);
        AddXenotestFieldToForwardInfoToSet("Heater", 11, ref FieldToForwardInfoSet, ref FlatFileFieldNameSet);
        AddXenotestFieldToForwardInfoToSet("Humidifier", 12, ref FieldToForwardInfoSet, ref FlatFileFieldNameSet);
        AddXenotestFieldToForwardInfoToSet("Lamp", 13, ref FieldToForwardInfoSet, ref FlatFileFieldNameSet);
        AddXenotestFieldToForwardInfoToSet("Fanspeed", 14, ref FieldToForwardInfoSet, ref FlatFileFieldNameSet);
        AddXenotestFieldToForwardInfoToSet("Fan control", 15, ref FieldToForwardInfoSet, ref FlatFileFieldNameSet);

        // Optional columns take consecutive positions from 16, in the order the header pattern
        // allows.
        int OptionalColumnOffset = 16;

        // Now walk the optional columns
        if (XenotestDataFileFieldNameSetLineRegExIrr34LeftString != "")
        {
          AddXenotestFieldToForwardInfoToSet(XenotestDataFileFieldNameSetLineRegExIrr34LeftString, OptionalColumnOffset, ref FieldToForwardInfoSet, ref FlatFileFieldNameSet);
          OptionalColumnOffset++;
        }
        if (XenotestDataFileFieldNameSetLineRegExIrr34CenterString != "")
        {
          AddXenotestFieldToForwardInfoToSet(XenotestDataFileFieldNameSetLineRegExIrr34CenterString, OptionalColumnOffset, ref FieldToForwardInfoSet, ref FlatFileFieldNameSet);
          OptionalColumnOffset++;
        }
        if (XenotestDataFileFieldNameSetLineRegExIrr34RightString != "")
        {
          AddXenotestFieldToForwardInfoToSet(XenotestDataFileFieldNameSetLineRegExIrr34RightString, OptionalColumnOffset, ref FieldToForwardInfoSet, ref FlatFileFieldNameSet);
          OptionalColumnOffset++;
        }
        if (XenotestDataFileFieldNameSetLineRegExIrr42LeftString != "")
        {
          AddXenotestFieldToForwardInfoToSet(XenotestDataFileFieldNameSetLineRegExIrr42LeftString, OptionalColumnOffset, ref FieldToForwardInfoSet, ref FlatFileFieldNameSet);
          OptionalColumnOffset++;
        }
        if (XenotestDataFileFieldNameSetLineRegExOptString != "")
        {
          AddXenotestFieldToForwardInfoToSet(XenotestDataFileFieldNameSetLineRegExOptString, OptionalColumnOffset, ref FieldToForwardInfoSet, ref FlatFileFieldNameSet);
          OptionalColumnOffset++;
        }

        // now frob it into a Ci-Series capable data file...
        string XenotestDataFileLineRegExString =
          @"(?<date>[^;]+);(?<time>[^;]+);[^;]*;[^;]*;[^;]*;[^;]*;(?<cht>[^;]+);(?<panel>[^;]+);(?<rh>[^;]+);(?<irr>[^;]+);(?<flap>[^;]+);(?<heater>[^;]+);(?<humidifier>[^;]+);(?<lamp>[^;]+);(?<fanspeed>[^;]+);(?<fancontrol>[^;\n]+)";
        // Row pattern: date and time are captured, four phase fields skipped and ten fixed values
        // captured, then one capture per optional column present in the header, in the same order.
        if (XenotestDataFileFieldNameSetLineRegExIrr34LeftString != "")
        {
          XenotestDataFileLineRegExString += ";(?<irr34left>[^;\n]+)";
        }
        if (XenotestDataFileFieldNameSetLineRegExIrr34CenterString != "")
        {
          XenotestDataFileLineRegExString += ";(?<irr34center>[^;\n]+)";
        }
        if (XenotestDataFileFieldNameSetLineRegExIrr34RightString != "")
        {
          XenotestDataFileLineRegExString += ";(?<irr34right>[^;\n]+)";
        }
        if (XenotestDataFileFieldNameSetLineRegExIrr42LeftString != "")
        {
          XenotestDataFileLineRegExString += ";(?<irr42left>[^;\n]+)";
        }
        if (XenotestDataFileFieldNameSetLineRegExOptString != "")
        {
          XenotestDataFileLineRegExString += ";(?<opt>[^;\n]+)";
        }
        if (XenotestDataFileFieldNameSetLineRegExMessagesString != "")
        {
          // The alternative with an empty branch lets rows without a Messages field still match.
          XenotestDataFileLineRegExString += "(;(?<messages>[^;\n]*)|)";
        }
        // Each row must end with a newline, so a last row without one produces no output.
        XenotestDataFileLineRegExString += @"\n";

        using (StreamWriter XenotestCiSeriesFlatFileStreamWriter = new StreamWriter(TargetFlatFileFQP))
        {
          
          // Write out the header line: test time followed by the forwarded fields
          string FlatFileHeaderLine = _DataFileTools_CI_TESTTIME;
          // Flat header: TESTTIME, then the forwarded DisplayFields names in list order, which is
          // also the order in which values are written below.
          foreach (DisplayFields ELEM in FlatFileFieldNameSet)
          {
            FlatFileHeaderLine += _DataFileTools_CISeries_FieldDelim + ELEM;
          }
          XenotestCiSeriesFlatFileStreamWriter.WriteLine(FlatFileHeaderLine);

          // Compiled once, before the loop over all rows.
          Regex XenotestDataFileLineRegEx = new Regex(XenotestDataFileLineRegExString, RegexOptions.Compiled | RegexOptions.CultureInvariant); // need these so loop is fast
          double TestTime = 0;
          // The start value is a placeholder; the first record overwrites it, so that record's
          // interval is zero.
          DateTime LastDateTime = DateTime.Now;
          DateTime CurDateTime = LastDateTime;
          TimeSpan TimeDiff = new TimeSpan();
          TimeSpan PrevTimeDiff = new TimeSpan();

          // Set when the current row is an all-zero row to skip; cleared at the end of each
          // iteration.
          bool HadInterudedZeroRecord = false;
          bool IsFirstRecord = true;

          // Rows that do not fit the pattern produce no match and are dropped without any log
          // entry.
          MatchCollection matches = XenotestDataFileLineRegEx.Matches(XenotestSourceDataFileAsString);

          foreach (Match match in matches)
          {
            // Date and time must parse as 'dd.MM.yyyy H:mm:ss' in the invariant culture; a row in
            // another format throws FormatException and ends the conversion.
            CurDateTime = DateTime.ParseExact(match.Groups["date"].Value + " " + match.Groups["time"].Value, "dd.MM.yyyy H:mm:ss", CultureInfo.InvariantCulture);
            if (IsFirstRecord)
            {
              LastDateTime = CurDateTime;
            }
            TimeDiff = CurDateTime.Subtract(LastDateTime);
            // The all-zero test runs only on the first row, or where the interval differs from the
            // previous one.
            if ((TimeDiff != PrevTimeDiff) || (IsFirstRecord))
            {
              // There is an interuption in the data record, data was recorded asynchronously.
              if ((match.Groups["cht"].Value.Trim() == "0,0") &&
                  (match.Groups["panel"].Value.Trim() == "0,0") &&
                  (match.Groups["rh"].Value.Trim() == "0,0") &&
                  (match.Groups["irr"].Value.Trim() == "0,0") &&
                  (match.Groups["flap"].Value.Trim() == "0") &&
                  (match.Groups["heater"].Value.Trim() == "0") &&
                  (match.Groups["humidifier"].Value.Trim() == "0") &&
                  (match.Groups["lamp"].Value.Trim() == "0,0") &&
                  (match.Groups["fanspeed"].Value.Trim() == "0") &&
                  (match.Groups["fancontrol"].Value.Trim() == "0,0")
                  )
              {
                // An interposed all-zero record, so we skip it
                HadInterudedZeroRecord = true;
              }
            }
            // Skipped rows add nothing to TestTime, yet still become LastDateTime below, so their
            // interval is lost. Example: rows at 10:00:00 and 10:01:00, a zero row at 10:01:30,
            // then 10:02:00 give TestTime 0, then 1/60 h, then a skip, then 1/60 h + 30 s = 0.025
            // h.
            if (!HadInterudedZeroRecord)
            {
              // Hours since the first record, summed from successive intervals.
              TestTime += TimeDiff.TotalHours;
              // TestTime uses default double formatting; the comma replacement below turns a
              // culture's decimal comma into a dot, as it does for the values.
              string FlatFileDataFileLine =
                TestTime + ";" + match.Groups["cht"].Value.Trim() + ";" + match.Groups["panel"].Value.Trim() + ";" + match.Groups["rh"].Value.Trim() + ";" + 
                match.Groups["irr"].Value.Trim() + ";" + match.Groups["flap"].Value.Trim() + ";" + match.Groups["heater"].Value.Trim() + ";" + match.Groups["humidifier"].Value.Trim() + ";" + 
                match.Groups["lamp"].Value.Trim() + ";" + match.Groups["fanspeed"].Value.Trim() + ";" + match.Groups["fancontrol"].Value.Trim();
              
              if (XenotestDataFileFieldNameSetLineRegExIrr34LeftString != "")
              {
                FlatFileDataFileLine += ";" + match.Groups["irr34left"].Value.Trim();
              }
              if (XenotestDataFileFieldNameSetLineRegExIrr34CenterString != "")
              {
                FlatFileDataFileLine += ";" + match.Groups["irr34center"].Value.Trim();
              }
              if (XenotestDataFileFieldNameSetLineRegExIrr34RightString != "")
              {
                FlatFileDataFileLine += ";" + match.Groups["irr34right"].Value.Trim();
              }
              if (XenotestDataFileFieldNameSetLineRegExIrr42LeftString != "")
              {
                FlatFileDataFileLine += ";" + match.Groups["irr42left"].Value.Trim();
              }
              if (XenotestDataFileFieldNameSetLineRegExOptString != "")
              {
                // Cooling unit states ON and OFF become 100 and 0 so the column stays numeric;
                // other values pass through unchanged.
                if (XenotestDataFileFieldNameSetLineRegExOptString == "Cooling unit")
                {
                  if (match.Groups["opt"].Value.Trim() == "ON")
                  {
                    FlatFileDataFileLine += ";100";
                  }
                  else if (match.Groups["opt"].Value.Trim() == "OFF")
                  {
                    FlatFileDataFileLine += ";0";
                  }
                  else
                  {
                    FlatFileDataFileLine += ";" + match.Groups["opt"].Value.Trim();
                  }
                }
                else
                {
                  FlatFileDataFileLine += ";" + match.Groups["opt"].Value.Trim();
                }
              }
              // Decimal commas become dots across the whole row, so '23,5' becomes '23.5'.
              XenotestCiSeriesFlatFileStreamWriter.WriteLine(FlatFileDataFileLine.Replace(",", "."));
            }
            // The interval bookkeeping updates for every matched row, skipped ones included.
            LastDateTime = CurDateTime;
            PrevTimeDiff = TimeDiff;
            if (IsFirstRecord)
            {
              IsFirstRecord = false;
            }
            if (HadInterudedZeroRecord)
            {
              HadInterudedZeroRecord = false;
            }
          }
        }

      // The schema goes to the application folder: Col1 is TESTTIME, and Col2 onward follow the
      // flat header order.
      using (StreamWriter TargetFlatFileSchemaINIFIleWriter = new StreamWriter(TargetFlatFileSchemaINIFQP))
      {
        //Create the schema ini file
        TargetFlatFileSchemaINIFIleWriter.WriteLine("Format=Delimited(" + _DataFileTools_SchemaINIFileDelim + ")");
        TargetFlatFileSchemaINIFIleWriter.WriteLine("CharacterSet=ANSI");
        TargetFlatFileSchemaINIFIleWriter.WriteLine("ColNameHeader=True");
        TargetFlatFileSchemaINIFIleWriter.WriteLine("MaxScanRows=0");
        TargetFlatFileSchemaINIFIleWriter.WriteLine("Col1=" + _DataFileTools_CI_TESTTIME + "   Single");

        string TargetFlatFile_SchemaINIFileFieldLine = "";
        int SourceDataFileFieldsOffs = 0;
        // Column numbers start at 2 because TESTTIME holds Col1.
        int TargetFlatFile_HeaderIndexLine = 2;

        while (SourceDataFileFieldsOffs < FlatFileFieldNameSet.Length && SourceDataFileFieldsOffs < FieldToForwardInfoSet.Length)
        {
          TargetFlatFile_SchemaINIFileFieldLine = "Col" + TargetFlatFile_HeaderIndexLine + "=" + FlatFileFieldNameSet[SourceDataFileFieldsOffs] + "   ";

          // Numeric forwarded columns are typed Single, others Text.
          if (FieldToForwardInfoSet[SourceDataFileFieldsOffs].FieldRequiresNumericFilter)
            TargetFlatFile_SchemaINIFileFieldLine += "Single";
          else
            TargetFlatFile_SchemaINIFileFieldLine += "Text";

          // write to .INI file
          TargetFlatFileSchemaINIFIleWriter.WriteLine(TargetFlatFile_SchemaINIFileFieldLine);

          // Bottom of the loop
          SourceDataFileFieldsOffs++;
          TargetFlatFile_HeaderIndexLine++;
        }
      }

      // Reached after both files were written.
      return (true);
    }
  } // end SRC_DataFileTools
