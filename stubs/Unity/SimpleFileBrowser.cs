// Stand-in for the Unity asset Simple File Browser (namespace SimpleFileBrowser): a file dialog that
// waits, frame by frame, until it is answered with a path or cancelled; and the file helpers.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace SimpleFileBrowser
{
    public static class FileBrowser
    {
        public enum PickMode
        {
            Files
        }

        public class Filter
        {
            internal readonly string extension;

            public Filter(string name, string extension)
            {
                this.extension = extension;
            }
        }

        private static readonly List<Filter> filters = new List<Filter>();
        private static bool showAllFiles = true;
        private static string answer;
        private static bool answered;

        public static bool Success { get; private set; }
        public static string[] Result { get; private set; }

        public static bool IsOpen { get; private set; }
        // Not the asset's API: whether the open dialog loads (else saves).
        public static bool IsLoadDialog { get; private set; }

        internal static void Reset()
        {
            IsOpen = false;
            Success = false;
            Result = null;
        }

        public static void SetFilters(bool showAllFilesFilter, params Filter[] newFilters)
        {
            showAllFiles = showAllFilesFilter;
            filters.Clear();
            filters.AddRange(newFilters);
        }

        /// <summary>
        /// This stub ignores the default filter; in the asset it selects which filter a dialog
        /// opens with.
        /// </summary>
        public static void SetDefaultFilter(string defaultFilter)
        {
        }

        public static IEnumerator WaitForLoadDialog(PickMode pickMode, bool allowMultiSelection, string initialPath, string initialFilename, string title, string loadButtonText)
        {
            return Wait(true);
        }

        public static IEnumerator WaitForSaveDialog(PickMode pickMode, bool allowMultiSelection, string initialPath, string initialFilename, string title, string saveButtonText)
        {
            return Wait(false);
        }

        /// <summary>
        /// Only load or save is kept here; title, start folder, file name and multi-selection are
        /// ignored, so Result holds at most one path.
        /// </summary>
        private static IEnumerator Wait(bool load)
        {
            IsOpen = true;
            IsLoadDialog = load;
            answered = false;
            while (!answered)
            {
                yield return null;
            }
            IsOpen = false;
            Success = answer != null;
            Result = answer != null ? new string[] { answer } : null;
        }

        // Not the asset's API: the user picks a file. A load dialog takes only an existing file that
        // passes the filters; false when the file is refused and the dialog stays open.
        public static bool Pick(string path)
        {
            if (!IsOpen) return false;
            path = Path.GetFullPath(path);
            if (IsLoadDialog && (!File.Exists(path) || !Passes(path))) return false;
            answer = path;
            answered = true;
            return true;
        }

        // Not the asset's API: the user closes the dialog.
        public static bool Cancel()
        {
            if (!IsOpen) return false;
            answer = null;
            answered = true;
            return true;
        }

        private static bool Passes(string path)
        {
            if (showAllFiles || filters.Count == 0) return true;
            foreach (Filter filter in filters)
            {
                if (path.EndsWith(filter.extension, System.StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }
    }

    public static class FileBrowserHelpers
    {
        public static bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public static string ReadTextFromFile(string path)
        {
            return File.ReadAllText(path);
        }

        public static void WriteTextToFile(string path, string text)
        {
            File.WriteAllText(path, text);
        }

        public static void AppendTextToFile(string path, string text)
        {
            File.AppendAllText(path, text);
        }
    }
}
