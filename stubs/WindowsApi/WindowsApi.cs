// Stands in for Windows' open and save file dialogs (comdlg32's GetOpenFileNameW / GetSaveFileNameW and their
// OPENFILENAME structure): the host sets the path that the next dialog answers with.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public class OpenFileName
{
    public int structSize;
    public string filter;
    public string file;
    public int maxFile;
    public string fileTitle;
    public int maxFileTitle;
    public string initialDir;
    public string title;
    public int flags;
    public string defExt;
}

public static class WindowsApi
{
    /// <summary>The path the next file dialog answers with (as its OK does); null answers as Cancel. Used once.</summary>
    public static string NextFile;

    public static bool OpenFileName(OpenFileName ofn) { return Answer(ofn); }

    public static bool SaveFileName(OpenFileName ofn) { return Answer(ofn); }

    static bool Answer(OpenFileName ofn)
    {
        if (NextFile == null) return false;
        ofn.file = NextFile;
        NextFile = null;
        return true;
    }
}
