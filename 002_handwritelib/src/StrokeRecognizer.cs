using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace handwritelib
{
    /// <summary>
    /// Recognises hand-written characters with the zinnia library (Debian libzinnia0) and its
    /// Simplified Chinese model (Debian tegaki-zinnia-simplified-chinese), called through P/Invoke.
    /// </summary>
    internal static class StrokeRecognizer
    {
        private const string Lib = "libzinnia.so.0";
        internal const string ModelFile = "/usr/share/tegaki/models/zinnia/handwriting-zh_CN.model";

        [DllImport(Lib)] private static extern IntPtr zinnia_recognizer_new();
        [DllImport(Lib)] private static extern int zinnia_recognizer_open(IntPtr recognizer, string filename);
        [DllImport(Lib)] private static extern IntPtr zinnia_recognizer_strerror(IntPtr recognizer);
        [DllImport(Lib)] private static extern IntPtr zinnia_recognizer_classify(IntPtr recognizer, IntPtr character, UIntPtr nbest);
        [DllImport(Lib)] private static extern IntPtr zinnia_character_new();
        [DllImport(Lib)] private static extern void zinnia_character_destroy(IntPtr character);
        [DllImport(Lib)] private static extern void zinnia_character_set_width(IntPtr character, UIntPtr width);
        [DllImport(Lib)] private static extern void zinnia_character_set_height(IntPtr character, UIntPtr height);
        [DllImport(Lib)] private static extern int zinnia_character_add(IntPtr character, UIntPtr id, int x, int y);
        [DllImport(Lib)] private static extern UIntPtr zinnia_result_size(IntPtr result);
        [DllImport(Lib)] private static extern IntPtr zinnia_result_value(IntPtr result, UIntPtr i);
        [DllImport(Lib)] private static extern void zinnia_result_destroy(IntPtr result);

        private static readonly object lockFlag = new object();
        private static IntPtr recognizer = IntPtr.Zero;

        /// <summary>
        /// The nbest likeliest characters for the strokes written on a pad of the given size, best first.
        /// </summary>
        internal static List<string> Classify(List<List<Point>> strokes, Size pad, int nbest)
        {
            List<string> values = new List<string>();
            if (strokes.Count == 0)
            {
                return values;
            }
            lock (lockFlag)
            {
                if (recognizer == IntPtr.Zero)
                {
                    IntPtr r = zinnia_recognizer_new();
                    if (zinnia_recognizer_open(r, ModelFile) == 0)
                    {
                        throw new InvalidOperationException(ModelFile + ": " + Utf8(zinnia_recognizer_strerror(r)));
                    }
                    recognizer = r;
                }
                IntPtr character = zinnia_character_new();
                try
                {
                    zinnia_character_set_width(character, (UIntPtr)pad.Width);
                    zinnia_character_set_height(character, (UIntPtr)pad.Height);
                    for (int i = 0; i < strokes.Count; i++)
                    {
                        foreach (Point p in strokes[i])
                        {
                            zinnia_character_add(character, (UIntPtr)i, p.X, p.Y);
                        }
                    }
                    IntPtr result = zinnia_recognizer_classify(recognizer, character, (UIntPtr)nbest);
                    if (result != IntPtr.Zero)
                    {
                        int size = (int)zinnia_result_size(result);
                        for (int i = 0; i < size; i++)
                        {
                            values.Add(Utf8(zinnia_result_value(result, (UIntPtr)i)));
                        }
                        zinnia_result_destroy(result);
                    }
                }
                finally
                {
                    zinnia_character_destroy(character);
                }
            }
            return values;
        }

        private static string Utf8(IntPtr text)
        {
            if (text == IntPtr.Zero)
            {
                return "";
            }
            int length = 0;
            while (Marshal.ReadByte(text, length) != 0)
            {
                length++;
            }
            byte[] bytes = new byte[length];
            Marshal.Copy(text, bytes, 0, length);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
