using UnityEngine;
using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>
/// Text helpers for NGUI labels: colour tags ("[RRGGBB]text[-]") and number formats.
/// </summary>
public class TT {

    public static string white(string inString) { return "[FFFFFF]" + inString + "[-]"; }
    public static string blue(string inString) { return "[66CCFF]" + inString + "[-]"; }
    public static string realBlue(string inString) { return "[3366FF]" + inString + "[-]"; }
    public static string green(string inString) { return "[66FF66]" + inString + "[-]"; }
    public static string yellow(string inString) { return "[FFFF44]" + inString + "[-]"; }
    public static string red(string inString) { return "[FF4444]" + inString + "[-]"; }

    public static string blue(int inVal) { return blue(inVal.ToString()); }
    public static string realBlue(int inVal) { return realBlue(inVal.ToString()); }
    public static string green(int inVal) { return green(inVal.ToString()); }

    /// <summary>
    /// A faded line: the colour tags are dropped and the whole text is shown in grey.
    /// </summary>
    public static string alpha(string inString) {
        if (string.IsNullOrEmpty(inString)) { return string.Empty; }
        return "[808080]" + Regex.Replace(inString, @"\[([0-9A-Fa-f]{6}|-)\]", string.Empty) + "[-]";
    }

    /// <summary>
    /// Whole seconds as m:ss, e.g. 75 gives "1:15". Below zero shows "0:00".
    /// </summary>
    public static string formatTime(float inSeconds) {
        int total = Mathf.Max(0, Mathf.FloorToInt(inSeconds));
        return (total / 60) + ":" + (total % 60).ToString("00");
    }

    /// <summary>
    /// Kilometres with two decimals, e.g. 12.345 gives "12.35".
    /// </summary>
    public static string newFormatDistance(float inKm) {
        return inKm.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
