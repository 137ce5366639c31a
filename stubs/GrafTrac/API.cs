// STAND-IN for the GrafTrac graphing library, which no package registry serves. It holds only the
// calls that InSight makes, written from those calls, and draws plainly: each active field group
// as lines against the TESTTIME column, one scale per Y axis, with a checkbox per group.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace GrafTrac
{
  public static class API
  {
    public enum GraphYAxisIDType
    {
      GraphYAxisID_Temperature,
      GraphYAxisID_RadiationIntensity650nm
    }

    public struct GraphFieldGroupInfoType
    {
      public string GroupName;
      public string FieldList;
      public Color GroupColor;
      public GraphYAxisIDType YAxisID;
      public bool DashedLine;
      public bool GroupActive;
    }

    public struct DBToolsDataSourceAddressInfoType
    {
      public string FileFQP;
      public string TableName;
      public int MaxRows;
      public int MaxCols;
    }

    private const string _TimeColumnName = "TESTTIME";

    private class GrafContext
    {
      public Control Host;
      public Label Title;
      public string[] Columns = new string[0];
      public List<double?[]> Rows = new List<double?[]>();
      public List<GraphFieldGroupInfoType> Groups = new List<GraphFieldGroupInfoType>();
      public List<CheckBox> Checkboxes = new List<CheckBox>();
      public double NavMin, NavMax = double.MaxValue, NavScope, NavPosition;
    }

    private static Dictionary<int, GrafContext> _Contexts = new Dictionary<int, GrafContext>();
    private static int _LastHandle = 0;

    public static void GrafTrac_GetGrafTracVersionInfo(out byte Major, out byte Minor, out byte Rev, out string BuildStamp, out string DotNetStr)
    {
      Major = 1; Minor = 0; Rev = 0;
      BuildStamp = "stand-in";
      DotNetStr = "GrafTrac stand-in 1.0.0 (.NET " + Environment.Version + ")";
    }

    public static bool GrafTrac_CreateGrafContext(Control Host, out int Handle, out string ErrorText)
    {
      Handle = -1;
      if (Host == null)
      {
        ErrorText = "No host control for the graph context";
        return false;
      }
      GrafContext GC = new GrafContext { Host = Host, Title = new Label { AutoSize = true, Location = new Point(4, 2) } };
      Host.Controls.Add(GC.Title);
      Host.Paint += (s, e) => DrawGrafContext(GC, e.Graphics);
      Host.Resize += (s, e) => Host.Invalidate();
      Handle = ++_LastHandle;
      _Contexts[Handle] = GC;
      ErrorText = "";
      return true;
    }

    private static bool GetGrafContext(int Handle, out GrafContext GC, out string ErrorText)
    {
      ErrorText = _Contexts.TryGetValue(Handle, out GC) ? "" : "Invalid GrafTrac context handle " + Handle;
      return ErrorText == "";
    }

    public static bool GrafTrac_BuildDataSourceAddressInfo_DELIMTEXT(string FileFQP, string TableName, int MaxRows, int MaxCols, out DBToolsDataSourceAddressInfoType Info, out string ErrorText)
    {
      Info = new DBToolsDataSourceAddressInfoType { FileFQP = FileFQP, TableName = TableName, MaxRows = MaxRows, MaxCols = MaxCols };
      ErrorText = File.Exists(FileFQP) ? "" : "Data source file '" + FileFQP + "' not found";
      return ErrorText == "";
    }

    private static double? ParseCell(string Cell)
    {
      double Value;
      return double.TryParse(Cell, NumberStyles.Float, CultureInfo.InvariantCulture, out Value) ? Value : (double?)null;
    }

    public static bool GrafTrac_ConnectDataSourceToGrafContext(int Handle, DBToolsDataSourceAddressInfoType Info, out string ErrorText)
    {
      GrafContext GC;
      if (!GetGrafContext(Handle, out GC, out ErrorText)) return false;
      try
      {
        string[] Lines = File.ReadAllLines(Info.FileFQP);
        if (Lines.Length == 0)
        {
          ErrorText = "Data source file '" + Info.FileFQP + "' is empty";
          return false;
        }
        GC.Columns = Lines[0].Split(';').Take(Info.MaxCols).ToArray();
        GC.Rows = Lines.Skip(1).Take(Info.MaxRows).Select(L => L.Split(';').Take(Info.MaxCols).Select(ParseCell).ToArray()).ToList();
      }
      catch (Exception e)
      {
        ErrorText = e.Message;
      }
      return ErrorText == "";
    }

    private static void RemoveCheckboxes(GrafContext GC)
    {
      foreach (CheckBox CB in GC.Checkboxes)
      {
        GC.Host.Controls.Remove(CB);
        CB.Dispose();
      }
      GC.Checkboxes.Clear();
    }

    public static bool GrafTrac_ClearDataSourceFieldGroupInfoAndCheckboxes(int Handle, out string ErrorText)
    {
      GrafContext GC;
      if (!GetGrafContext(Handle, out GC, out ErrorText)) return false;
      GC.Groups.Clear();
      RemoveCheckboxes(GC);
      return true;
    }

    public static bool GrafTrac_PopulateDataSourceFieldGroup(string GroupName, string FieldList, Color GroupColor, GraphYAxisIDType YAxisID, bool DashedLine, out GraphFieldGroupInfoType Info, out string ErrorText)
    {
      Info = new GraphFieldGroupInfoType { GroupName = GroupName, FieldList = FieldList, GroupColor = GroupColor, YAxisID = YAxisID, DashedLine = DashedLine, GroupActive = true };
      if (string.IsNullOrEmpty(GroupName)) ErrorText = "Field group name is empty";
      else if (string.IsNullOrEmpty(FieldList)) ErrorText = "Field list of group '" + GroupName + "' is empty";
      else ErrorText = "";
      return ErrorText == "";
    }

    /// <summary>
    /// A field list with a trailing '%' or '*' names the columns that start with the rest; any
    /// other names one column exactly.
    /// </summary>
    private static int[] ResolveFieldList(GrafContext GC, string FieldList)
    {
      bool IsPrefix = FieldList.EndsWith("%") || FieldList.EndsWith("*");
      string Name = IsPrefix ? FieldList.Substring(0, FieldList.Length - 1) : FieldList;
      return Enumerable.Range(0, GC.Columns.Length)
        .Where(i => IsPrefix ? GC.Columns[i].StartsWith(Name, StringComparison.Ordinal) : GC.Columns[i] == Name).ToArray();
    }

    public static bool GrafTrac_AddDataSourceFieldGroupToGrafTracContext(int Handle, GraphFieldGroupInfoType Info, out string ErrorText)
    {
      GrafContext GC;
      if (!GetGrafContext(Handle, out GC, out ErrorText)) return false;
      if (ResolveFieldList(GC, Info.FieldList).Length == 0)
      {
        ErrorText = "Field '" + Info.FieldList + "' not found in the data source";
        return false;
      }
      GC.Groups.Add(Info);
      return true;
    }

    public static bool GrafTrac_SetGrafNavScopeLimits(int Handle, double Min, double Max, out string ErrorText)
    {
      GrafContext GC;
      if (!GetGrafContext(Handle, out GC, out ErrorText)) return false;
      if (Min > Max)
      {
        ErrorText = "Navigator scope limits " + Min + " > " + Max;
        return false;
      }
      GC.NavMin = Min;
      GC.NavMax = Max;
      return true;
    }

    private static bool CheckNavValue(GrafContext GC, string What, double Value, out string ErrorText)
    {
      ErrorText = (Value < GC.NavMin || Value > GC.NavMax) ? "Navigator " + What + " " + Value + " outside the limits " + GC.NavMin + " to " + GC.NavMax : "";
      return ErrorText == "";
    }

    public static bool GrafTrac_SetGrafNavScopeFine(int Handle, double Scope, out string ErrorText)
    {
      GrafContext GC;
      if (!GetGrafContext(Handle, out GC, out ErrorText) || !CheckNavValue(GC, "scope", Scope, out ErrorText)) return false;
      GC.NavScope = Scope;
      return true;
    }

    public static bool GrafTrac_SetGrafNavPositionFine(int Handle, double Position, out string ErrorText)
    {
      GrafContext GC;
      if (!GetGrafContext(Handle, out GC, out ErrorText) || !CheckNavValue(GC, "position", Position, out ErrorText)) return false;
      GC.NavPosition = Position;
      return true;
    }

    public static bool GrafTrac_CopyGrafContextState(int TemplateHandle, int TargetHandle, bool CopyGroups, bool CopyNav, out string ErrorText)
    {
      GrafContext Template, Target;
      if (!GetGrafContext(TemplateHandle, out Template, out ErrorText) || !GetGrafContext(TargetHandle, out Target, out ErrorText)) return false;
      if (CopyGroups) Target.Groups = new List<GraphFieldGroupInfoType>(Template.Groups);
      if (CopyNav)
      {
        Target.NavMin = Template.NavMin;
        Target.NavMax = Template.NavMax;
        Target.NavScope = Template.NavScope;
        Target.NavPosition = Template.NavPosition;
      }
      return true;
    }

    public static bool GrafTrac_SetGrafContextFullLegendTitleInfo(int Handle, string Title, string SubTitle, float Size, out string ErrorText)
    {
      GrafContext GC;
      if (!GetGrafContext(Handle, out GC, out ErrorText)) return false;
      GC.Title.Text = (SubTitle == "") ? Title : Title + " - " + SubTitle;
      if (Size > 0f) GC.Title.Font = new Font(GC.Title.Font.FontFamily, Size, FontStyle.Bold);
      else GC.Title.Font = new Font(GC.Title.Font, FontStyle.Bold);
      return true;
    }

    public static bool GrafTrac_SetupDataSourceFieldGroupCheckboxes(int Handle, int PerRow, string FontName, float FontSize, out string ErrorText)
    {
      GrafContext GC;
      if (!GetGrafContext(Handle, out GC, out ErrorText)) return false;
      RemoveCheckboxes(GC);
      Font CBFont = new Font(FontName, FontSize);
      int Top = GC.Title.Bottom + 2, Width = 150, Height = CBFont.Height + 6;
      for (int i = 0; i < GC.Groups.Count; i++)
      {
        int GroupIndex = i;
        CheckBox CB = new CheckBox
        {
          Text = GC.Groups[i].GroupName, ForeColor = GC.Groups[i].GroupColor, Checked = GC.Groups[i].GroupActive, Font = CBFont,
          Location = new Point(4 + (i % PerRow) * Width, Top + (i / PerRow) * Height), Size = new Size(Width - 4, Height)
        };
        CB.CheckedChanged += (s, e) =>
        {
          GraphFieldGroupInfoType Group = GC.Groups[GroupIndex];
          Group.GroupActive = CB.Checked;
          GC.Groups[GroupIndex] = Group;
          GC.Host.Invalidate();
        };
        GC.Checkboxes.Add(CB);
        GC.Host.Controls.Add(CB);
      }
      return true;
    }

    public static bool GrafTrac_UpdateGrafContext(int Handle, bool UpdateNav, bool Redraw, bool Reveal, out string ErrorText)
    {
      GrafContext GC;
      if (!GetGrafContext(Handle, out GC, out ErrorText)) return false;
      if (Reveal) GC.Host.Visible = true;
      if (Redraw) GC.Host.Invalidate();
      return true;
    }

    private static void DrawGrafContext(GrafContext GC, Graphics G)
    {
      int Top = GC.Checkboxes.Count > 0 ? GC.Checkboxes.Max(CB => CB.Bottom) : GC.Title.Bottom;
      Rectangle Plot = new Rectangle(60, Top + 12, GC.Host.ClientSize.Width - 120, GC.Host.ClientSize.Height - Top - 40);
      int TimeCol = Array.FindIndex(GC.Columns, C => string.Equals(C, _TimeColumnName, StringComparison.OrdinalIgnoreCase));
      if (Plot.Width < 20 || Plot.Height < 20) return;
      G.DrawRectangle(Pens.Black, Plot);

      double?[][] Rows = GC.Rows.Where(R => TimeCol >= 0 && TimeCol < R.Length && R[TimeCol].HasValue).ToArray();
      if (Rows.Length == 0) return;
      double XMin = Rows.Min(R => R[TimeCol].Value), XMax = Rows.Max(R => R[TimeCol].Value);
      if (XMax <= XMin) XMax = XMin + 1;
      G.DrawString(XMin.ToString("0.###"), SystemFonts.DefaultFont, Brushes.Black, Plot.Left, Plot.Bottom + 4);
      G.DrawString(XMax.ToString("0.###") + " [" + GC.Columns[TimeCol] + "]", SystemFonts.DefaultFont, Brushes.Black, Plot.Right - 80, Plot.Bottom + 4);

      foreach (GraphYAxisIDType Axis in Enum.GetValues(typeof(GraphYAxisIDType)))
      {
        var Lines = GC.Groups.Where(Grp => Grp.GroupActive && Grp.YAxisID == Axis)
          .SelectMany(Grp => ResolveFieldList(GC, Grp.FieldList).Select(Col => new { Grp, Col })).ToArray();
        double[] Values = Lines.SelectMany(L => Rows.Where(R => L.Col < R.Length && R[L.Col].HasValue).Select(R => R[L.Col].Value)).ToArray();
        if (Values.Length == 0) continue;
        double YMin = Values.Min(), YMax = Values.Max();
        if (YMax <= YMin) YMax = YMin + 1;

        // The first axis is scaled on the left, the second on the right.
        int LabelX = (Axis == GraphYAxisIDType.GraphYAxisID_Temperature) ? 2 : Plot.Right + 4;
        G.DrawString(YMax.ToString("0.##"), SystemFonts.DefaultFont, Brushes.Black, LabelX, Plot.Top);
        G.DrawString(YMin.ToString("0.##"), SystemFonts.DefaultFont, Brushes.Black, LabelX, Plot.Bottom - 14);

        foreach (var L in Lines)
        {
          PointF[] Points = Rows.Where(R => L.Col < R.Length && R[L.Col].HasValue)
            .Select(R => new PointF((float)(Plot.Left + (R[TimeCol].Value - XMin) / (XMax - XMin) * Plot.Width),
                                    (float)(Plot.Bottom - (R[L.Col].Value - YMin) / (YMax - YMin) * Plot.Height))).ToArray();
          if (Points.Length < 2) continue;
          using (Pen LinePen = new Pen(L.Grp.GroupColor, 1.5f))
          {
            if (L.Grp.DashedLine) LinePen.DashStyle = DashStyle.Dash;
            G.DrawLines(LinePen, Points);
          }
        }
      }
    }
  }
}
