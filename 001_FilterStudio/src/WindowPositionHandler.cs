/*
 * Stores a window's position, size and state as strings in the same HKCU key that App reads its
 * rendering flags from, and restores them on load. Load applies the five values only if every one
 * parses and the saved top-left corner lies on a current screen. Save writes them unless the
 * window is minimized.
 */
using System;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using System.Drawing;
using FilterStudio.Properties;

/// <summary>
/// Windowのポジションを各プロセスごとに保持する
/// </summary>
public static class WindowPositionHandler
{
    /// <summary>
    /// Registry value names shared by Load and Save.
    /// </summary>
    private static string State = "WindowState";
    private static string Left = "Left";
    private static string Top = "Top";
    private static string Width = "Width";
    private static string Height = "Height";

    /// <summary>
    /// ロードファイルの指定ウインドウに各データを適用し有る程度の例外は補足して処理しない
    /// </summary>
    /// <param name="target">適用対象</param>
    public static void Load(Window target)
    {
        RegistryKey regKey = Registry.CurrentUser.OpenSubKey(Resources.HKCU_AppKey + Resources.PE_UID, false);
        if (regKey != null)
        {
            try
            {
                System.Windows.WindowState state;
                // A missing value becomes null and int.Parse throws, so any absent or malformed
                // entry skips the whole restore through the empty catch, and the window keeps its
                // own bounds.
                int left = int.Parse(regKey.GetValue(Left) as string, System.Globalization.CultureInfo.InvariantCulture);
                int top = int.Parse(regKey.GetValue(Top) as string, System.Globalization.CultureInfo.InvariantCulture);
                int width = int.Parse(regKey.GetValue(Width) as string, System.Globalization.CultureInfo.InvariantCulture);
                int height = int.Parse(regKey.GetValue(Height) as string, System.Globalization.CultureInfo.InvariantCulture);
                state = (System.Windows.WindowState)System.Enum.Parse(typeof(System.Windows.WindowState), regKey.GetValue(State) as string);
                System.Drawing.Point point = new System.Drawing.Point(left, top);
                // Screen.FromPoint returns the nearest screen when the point lies on none, so the
                // Contains check decides. For example, a saved left of -2000 with no monitor there
                // fails it, and nothing is applied.
                System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromPoint(point);
                if (screen != null)
                {
                    if (screen.Bounds.Contains(point))
                    {
                        target.Left = left;
                        target.Top = top;
                        target.Width = width;
                        target.Height = height;
                        target.WindowState = state;
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // The key is closed in finally whether or not parsing succeeded.
                regKey.Close();
            }
        }
    }

    /// <summary>
    /// セーブファイルをウインドウごとに作成
    /// </summary>
    public static void Save(Window target)
    {
        // CreateSubKey opens the key or creates it if it is absent, so the first save works.
        RegistryKey regKey = Registry.CurrentUser.CreateSubKey(Resources.HKCU_AppKey + Resources.PE_UID);
        //ウインドウ最小化時は除外
        if (target.WindowState != System.Windows.WindowState.Minimized)
        {
            // The cast truncates toward zero; for example, a Left of 100.7 is saved as "100".
            regKey.SetValue(Left, ((int)target.Left).ToString());
            regKey.SetValue(Top, ((int)target.Top).ToString());
            regKey.SetValue(Width, ((int)target.Width).ToString());
            regKey.SetValue(Height, ((int)target.Height).ToString());
            regKey.SetValue(State, target.WindowState.ToString());
        }
        regKey.Close();
    }
}
