using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace InSight.Tests
{
  /// <summary>
  /// The rules, branches and error paths that the jobs rest on.
  /// </summary>
  public class RuleTests : InSightTestBase
  {
    private static void AssertLogCount(string[] Log, string Anomaly, int Count) =>
      Assert.Contains(Log, L => Regex.IsMatch(L, "'" + Regex.Escape(Anomaly) + "' anomalies\\.+" + Count + "(\\.|$)"));

    [Fact]
    public void RdgLogCountsTheTagAnomalies()
    {
      string ErrorText;
      int Handle = NewContext(out _);
      string FQP = WriteUtf16("rules.rdg", RdgHeader,
        S3T(1, 41, "T1"), S3T(1, 51, "T2"), S3T(1, 31, "REFTAG"),
        S3T(2, 42, "T1"), S3T(2, 43, "T1"), S3T(2, 52, "T2"), S3T(2, 32, "REFTAG"),
        S3T(3, 44, "T1"), S3T(3, 49, "BADTAG"), S3T(3, 33, "REFTAG"),
        S3T(4, 45, "T1"), S3T(4, 54, "T2"), S3T(4, 34, "REFTAG"),
        S3T(5, 46, "T1"), "01.02.2026;10:00:05;5;;T2", S3T(5, 55, "T2"), S3T(5, 35, "REFTAG"),
        S3T(6, 47, "T1"), S3T(6, 56, "T9"), S3T(6, 57, "T2"), S3T(6, 36, "REFTAG"));

      Assert.True(SRC_DataFileTools.GraphDataFile_S3TRDG(Handle, FQP, out ErrorText), ErrorText);

      string[] Log = TempLines("f.LOG");
      AssertLogCount(Log, "Unrecognized Tag Name [BADTAG]", 1);
      AssertLogCount(Log, "Unexpected Tag Name", 1);
      AssertLogCount(Log, "Duplicate Tag Name", 1);
      AssertLogCount(Log, "Missing Tag Name", 1);
      AssertLogCount(Log, "Invalid Source Record Structure", 1);
      Assert.Contains(Log, L => L.Contains("MISSING TAG NAME -> T2"));
      Assert.Contains(Log, L => L.Contains("INVALID SOURCE RECORD STRUCTURE...01.02.2026;10:00:05;5;;T2"));
      Assert.Equal(7, TempLines("f.rdg").Length);
    }

    [Fact]
    public void RdgWithoutReferenceTagOrWithABadEarlyLineFails()
    {
      string ErrorText;
      int Handle = NewContext(out _);

      Assert.False(SRC_DataFileTools.GraphDataFile_S3TRDG(Handle, WriteUtf16("noref.rdg", RdgHeader, S3T(1, 41, "T1"), S3T(1, 51, "T2")), out ErrorText));
      Assert.StartsWith("No REFTAG entries found", ErrorText);

      Assert.False(SRC_DataFileTools.GraphDataFile_S3TRDG(Handle, WriteUtf16("badline.rdg", RdgHeader, S3T(1, 41, "T1"), "01.02.2026;10:00:01;1;51.0", S3T(1, 31, "REFTAG")), out ErrorText));
      Assert.StartsWith("Invalid S3T source data file line structure in line #3", ErrorText);
    }

    [Fact]
    public void RawLogCountsClumpAnomaliesAndBadRecords()
    {
      string ErrorText;
      int Handle = NewContext(out _);
      string FQP = WriteUtf16("rules.raw", new[] { RawHeader }
        .Concat(Enumerable.Range(0, 5).Select(i => S3T(1, 40 + i, i == 0 ? "REFTAG" : "")))
        .Concat(Enumerable.Range(0, 4).Select(i => S3T(2, 40 + i, i == 0 ? "REFTAG" : "")))
        .Concat(new[] { "01.02.2026;10:00:03;3" })
        .Concat(Enumerable.Range(0, 5).Select(i => S3T(3, 40 + i, i == 0 ? "REFTAG" : ""))).ToArray());

      Assert.True(SRC_DataFileTools.GraphDataFile_S3TRAW(Handle, FQP, out ErrorText), ErrorText);

      string[] Log = TempLines("f.LOG");
      Assert.Contains(Log, L => L.Contains("UNEXPECTED CLUMP READING COUNT...(Expected=5/Actual=4)"));
      AssertLogCount(Log, "Unexpected Clump Reading Count", 1);
      AssertLogCount(Log, "Invalid Source Record Structure", 1);
      Assert.Equal(15, TempLines("f.raw").Length);
    }

    [Fact]
    public void CISeriesHeaderAndLineErrors()
    {
      string ErrorText;
      int Handle = NewContext(out _);

      string ShortHeader = PanelHeader.Replace(";Spray", "");
      Assert.False(SRC_DataFileTools.GraphDataFile_CISeries(Handle, WriteUtf16("short.dat", "Ci5000 Weather-Ometer", ShortHeader, PanelLine), out ErrorText));
      Assert.Equal("Invalid field info header line..." + ShortHeader, ErrorText);

      Assert.False(SRC_DataFileTools.GraphDataFile_CISeries(Handle, LegacyFile("badext.dat", LegacyHeader.Replace("Rh ctrl", "Rh control")), out ErrorText, GDFCIS_IsLegacyFile: true));
      Assert.EndsWith("Expected 'Rh ctrl', Found 'Rh control'", ErrorText);

      Assert.True(SRC_DataFileTools.GraphDataFile_CISeries(Handle, PanelFile("badline.dat", PanelLine, PanelLine.Replace(";Light;", ";Light;7;"), PanelLine), out ErrorText), ErrorText);
      Assert.Equal(3, TempLines("f.dat").Length);
      string[] Log = TempLines("badline.LOG");
      Assert.Contains(Log, L => L.StartsWith("Line 000004: Invalid line component count [Expected=15/Actual=16]"));
      Assert.Contains(" > Total 'Invalid Line Structure' anomalies...1", Log);
    }

    [Fact]
    public void LoadColorSetLimitsAndLastRecord()
    {
      string ErrorText;
      Color[] Colors = new Color[0];
      string Big = Path.Combine(Dir, "big.COL");
      File.WriteAllBytes(Big, new byte[9000]);

      Assert.Equal(SRC_ColorPalatteTools.CPToolsBoolWithErrType.CPBoolWErr_FALSE, SRC_ColorPalatteTools.LoadColorSet(Big, true, ref Colors, out ErrorText));
      Assert.StartsWith("File size [9000] exceeds", ErrorText);
      Assert.Equal(Color.AliceBlue.ToArgb(), Colors[0].ToArgb());
      Assert.Equal(SRC_ColorPalatteTools.CPToolsBoolWithErrType.CPBoolWErr_ERROR, SRC_ColorPalatteTools.LoadColorSet(Big, false, ref Colors, out ErrorText));
      Assert.Empty(Colors);

      string Exact = Path.Combine(Dir, "exact.COL");
      File.WriteAllBytes(Exact, new byte[] { 9, 0, 5, 5, 0, 0, 0, 0, 3, 2, 1, 0, 5, 5, 0, 0, 0, 0, 6, 5, 4 });
      Assert.Equal(SRC_ColorPalatteTools.CPToolsBoolWithErrType.CPBoolWErr_TRUE, SRC_ColorPalatteTools.LoadColorSet(Exact, false, ref Colors, out ErrorText));
      Assert.Equal(new[] { Color.FromArgb(1, 2, 3), Color.FromArgb(4, 5, 6) }, Colors);

      // A palette that another reader holds open is read all the same.
      using (File.OpenRead(Exact))
      {
        Assert.Equal(SRC_ColorPalatteTools.CPToolsBoolWithErrType.CPBoolWErr_TRUE, SRC_ColorPalatteTools.LoadColorSet(Exact, false, ref Colors, out ErrorText));
      }
    }
  }
}
