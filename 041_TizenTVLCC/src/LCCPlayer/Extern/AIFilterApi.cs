/*
 * Applies a style-transfer filter to an image file through AIFilterLib. The enum overload maps a
 * FilterType to the library's style name, falling back to "03" for values outside the enum. The
 * string overload initializes the module with the app's AIFilter resource folder, sets the style,
 * writes the result to a fixed PNG in the app data folder, and then destroys the module. It
 * returns the output path on success, or the input path if any of these steps throws.
 */
using System;
using Tizen.Applications;
using Tizen.TV.LCC.Common;

namespace Tizen.TV.LCC.LCCPlayer.Extern
{
    using Log = Tizen.TV.LCC.Common.Log;

    class AIFilterApi
    {
        private const string TAG = "LCC";
        private readonly string resPath = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "AIFilter/";
        /// <summary>
        /// Every run uses this same file, so each call overwrites the previous result; use or copy
        /// the result before filtering again.
        /// </summary>
        private readonly string aiFilterOutputPath = $"{Tizen.Applications.Application.Current.DirectoryInfo.Data}tempFilterFile.png";

        public enum FilterType
        {
            Style_03 = 0,
            Style_Gothic,
            Style_Line,
            Style_Summer,
            Style_The_Siesta,
            Style_Woman_With_Hat
        }

        public AIFilterApi()
        {

        }

        public string RunAIFilter(FilterType filterType, string path)
        {
            string style;
            switch (filterType)
            {
                case FilterType.Style_03:
                    style = "03";
                    break;
                case FilterType.Style_Gothic:
                    style = "gothic";
                    break;
                case FilterType.Style_Line:
                    style = "line";
                    break;
                case FilterType.Style_Summer:
                    style = "summer";
                    break;
                case FilterType.Style_The_Siesta:
                    style = "the_siesta";
                    break;
                case FilterType.Style_Woman_With_Hat:
                    style = "woman_with_hat";
                    break;
                // Reached only by a cast integer that matches no enum member.
                default:
                    style = "03";
                    break;
            }
            Log.E($"RunAIFilter{filterType} -> {style}", TAG);
            return RunAIFilter(style, path);
        }

        public string RunAIFilter(string style, string path)
        {
            try
            {
                Log.E("RunAIFilter[Start] : " + this.resPath, TAG);
                Log.E("RunAIFilter - ModuleInit", TAG);
                AIFilterLib.ModuleInit(resPath);
                Log.E("RunAIFilter - ModuleSetStyle(" + style + ")", TAG);
                AIFilterLib.ModuleSetStyle(style);
                Log.E("RunAIFilter - Run(" + path + ", " + this.aiFilterOutputPath, TAG);
                // The calls run in the order init, set style, run, destroy; if one throws, the
                // calls after it are skipped and the catch returns the input path unchanged.
                AIFilterLib.ModuleRunStyleTransfer(path, this.aiFilterOutputPath);
                Log.E("RunAIFilter - ModuleDestroy", TAG);
                AIFilterLib.ModuleDestroy();

                return this.aiFilterOutputPath;
            }
            catch (Exception e)
            {
                Log.E("RunAIFilter fail : " + e.ToString(), TAG);
                return path;
            }
        }
    }
}
