/*
 * Appends text lines to a log file in the app's persistent data folder, and formats collections
 * for those lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using UnityEngine;

namespace MITETOR.Unity.SushiSlap
{
    public static class Devlog
    {
        public static readonly string Filepath = "devlog.txt";

        public static void Append(string message)
        {
            string path = Path.Combine(Application.persistentDataPath.Trim (), Filepath);
            // The file is created if missing and closed after each line, so every call reopens it.
            using (StreamWriter sw = File.AppendText(path))
            {
                sw.WriteLine(message);
            }
        }



        public static string MakeStringFromEnumerable<T> (IEnumerable<T> enumerable)
        {
            // Example: {1, 2} gives "[ 1 2 ]", and an empty sequence gives "[ ]".
            StringBuilder sb = new StringBuilder("[ ");
            foreach (var element in enumerable)
            {
                sb.Append(element.ToString());
                sb.Append(" ");
            }
            sb.Append("]");
            return sb.ToString();
        }

    }
}
