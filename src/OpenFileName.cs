using System;
using System.Runtime.InteropServices;

/// <summary>
/// Win32 OPENFILENAME for the open and save dialogs. The fields nobody sets are there for the
/// native layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public class OpenFileName
{
    public int structSize;
    private IntPtr dlgOwner;
    private IntPtr instance;
    public string filter;
    private string customFilter;
    private int maxCustFilter;
    private int filterIndex;
    public string file;
    public int maxFile;
    public string fileTitle;
    public int maxFileTitle;
    public string initialDir;
    public string title;
    public int flags;
    private short fileOffset;
    private short fileExtension;
    public string defExt;
    private IntPtr custData;
    private IntPtr hook;
    private string templateName;
    private IntPtr reservedPtr;
    private int reservedInt;
    private int flagsEx;
}

/// <summary>
/// comdlg32 file dialogs. The DLL exists only on Windows; elsewhere a call throws
/// DllNotFoundException.
/// </summary>
public static class WindowsApi
{
    [DllImport("comdlg32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetOpenFileNameW")]
    public static extern bool OpenFileName([In, Out] OpenFileName ofn);

    [DllImport("comdlg32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetSaveFileNameW")]
    public static extern bool SaveFileName([In, Out] OpenFileName ofn);
}
