using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The program keeps static state (paths, descriptors, language, graph contexts).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InSight.Tests
{
  /// <summary>
  /// Sets the program up as Main does and writes small data files of each kind into a temp folder.
  /// </summary>
  public abstract class InSightTestBase : IDisposable
  {
    protected static readonly string Dir = Path.Combine(Path.GetTempPath(), "InSightTests");

    protected const string RdgHeader = "Date;Time;Test Time [h];Temperature;Tag Name";
    protected const string RawHeader = "Date;Time;Test Time [h];Raw Temperature;Tag Name";
    protected const string PanelHeader = "Date;Time;Test time [h];Dose 340nm [kJ/m2];Phase nr;Spray;Phase value;Phase type;340nm;Empty;CHT;BST;BPT;;;Rh;Lamp power;Messages";
    protected const string PanelLine = "01.02.2026;10:00:00;0,5;1,8;1;0;102;Light;0,51;0;38,2;63,1;55,0;;;50,2;80,1;";
    protected const string LegacyHeader = "Date;Time;Test time [h];Dose 340nm;Phase nr;Spray;Phase value;Phase type;340nm;420nm;CHT;BST;;;Rh;Lamp power;Damper ctrl;Heater ctrl;Rh ctrl;Lamp ctrl;Fan ctrl;Water temp.;Messages";
    protected const string LegacyLine = "01.02.2026;10:00:00;1,5;12;1;0;102;Light;0,55;1,2;38;63;;;50;80;10;20;30;40;50;25,5;";
    protected const string XenoHeader = "Date;Time;Phase nr;Water;Phase value;Phase type;CHT;BST;r.H.;340 nm;Flap;Heater;Humidifier;Lamp;Fanspeed;Fan control;Cooling unit;Messages";

    protected InSightTestBase()
    {
      Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
      string ErrorText;
      Assert.True(_InSight_Globals.InitGlobals_InSight(out ErrorText), ErrorText);
      SRC_ColorPalatteTools.InitGlobals_ColorPalatteTools();
      Directory.CreateDirectory(Dir);
      File.Delete(_InSight_Globals.InSight_AppINIFileFQP);
    }

    public virtual void Dispose()
    {
      File.Delete(_InSight_Globals.InSight_AppINIFileFQP);
    }

    protected static string WriteUtf16(string Name, params string[] Lines) => Write(Name, new UnicodeEncoding(false, true), Lines);

    protected static string WriteUtf8(string Name, params string[] Lines) => Write(Name, new UTF8Encoding(false), Lines);

    private static string Write(string Name, Encoding Enc, string[] Lines)
    {
      string FQP = Path.Combine(Dir, Name);
      File.WriteAllText(FQP, string.Join("\r\n", Lines) + "\r\n", Enc);
      return FQP;
    }

    /// <summary>One S3T reading line: Day;Time;OrgTime;Temp;Tag.</summary>
    protected static string S3T(int OrgTime, double Temp, string Tag) =>
      "01.02.2026;10:00:" + OrgTime.ToString("00") + ";" + OrgTime + ";" + Temp.ToString("0.0", CultureInfo.InvariantCulture) + ";" + Tag;

    /// <summary>Frames 1 to Count of T1, T2 and the closing REFTAG.</summary>
    protected static string RdgFile(string Name, int Count = 3) =>
      WriteUtf16(Name, new[] { RdgHeader }.Concat(Enumerable.Range(1, Count).SelectMany(F =>
        new[] { S3T(F, 40 + F, "T1"), S3T(F, 50 + F, "T2"), S3T(F, 30 + F, "REFTAG") })).ToArray());

    protected static string PanelFile(string Name, params string[] Lines) =>
      WriteUtf16(Name, new[] { "Ci5000 Weather-Ometer", PanelHeader }.Concat(Lines).ToArray());

    protected static string LegacyFile(string Name, string Header = LegacyHeader) =>
      WriteUtf8(Name, "Ci4000 data export", Header, LegacyLine, LegacyLine.Replace("10:00:00;1,5", "10:30:00;2,0"));

    protected static string XenoLine(string Time, string CHT, string Cooling) =>
      "01.02.2026;" + Time + ";1;0;60;Light;" + CHT + ";63,2;50,1;0,51;1;1;0;80,0;1500;60,0;" + Cooling;

    protected static int NewContext(out Panel Host)
    {
      Host = new Panel();
      int Handle;
      string ErrorText;
      Assert.True(GrafTrac.API.GrafTrac_CreateGrafContext(Host, out Handle, out ErrorText), ErrorText);
      return Handle;
    }

    protected static CheckBox[] Boxes(Panel Host) => Host.Controls.OfType<CheckBox>().ToArray();

    protected static string[] Texts(Panel Host) => Boxes(Host).Select(B => B.Text).ToArray();

    protected static string[] TempLines(string Name) => File.ReadAllLines(Path.Combine(_InSight_Globals.InSight_TempFilePath, Name));
  }
}
