/*
 * Writes .txt files under Application.dataPath. Both save methods build a path from a key and an
 * optional subfolder and replace any earlier content. GetFilePath makes sure the file exists and
 * returns its path, and EditorFile appends to a given path or overwrites it.
 */
using System.IO;
using UnityEngine;

public class ExcelTool
{
    private static string CREAT_PATH = "/Resources/FileData";

    public static void SaveAsLocalFile(string key, string text)
    {
        // Path is dataPath + "/Resources/FileData/" + key + ".txt". File.CreateText does not
        // create folders, so FileData must exist.
        string path = string.Format("{0}/{1}.txt", Application.dataPath + CREAT_PATH, key);
        string strData = text;

        if(!File.Exists(path))
        {
            StreamWriter sw = File.CreateText(path);
            sw.Write(strData);
            sw.Close();
        }
        else
        {
            // Clearing and then appending leaves the same content as overwriting the file with the
            // new text.
            File.WriteAllText(path, string.Empty);
            File.AppendAllText(path, strData);
        }
    }


    public static void SaveAsLocalFile(string key, string text ,string fileName)
    {
        // Key a with fileName b gives dataPath/Resources/FileData/b/a.txt, so folder b must exist.
        string path = string.Format("{0}/{1}.txt", Application.dataPath + "/Resources/FileData/"+fileName, key);                            
        string strData = text;

        if (!File.Exists(path))
        {
            StreamWriter sw = File.CreateText(path);
            sw.Write(strData);
            sw.Close();
        }
        else
        {
            File.WriteAllText(path, string.Empty);
            File.AppendAllText(path, strData);
        }
    }

    public static string GetFilePath(string path, string fileName)
    {
        // path is joined straight onto dataPath, so it needs a leading slash.
        string exPath = string.Format("{0}/{1}.txt", Application.dataPath + path, fileName);

        if (!File.Exists(exPath))
        {
            File.CreateText(exPath).Close();
            File.WriteAllText(exPath, string.Empty);
        }

        return exPath;
    }

    public static void EditorFile(string path, string text,bool isCleanFile = false)
    {
        // When isCleanFile is false, the text is added after the existing content.
        if(isCleanFile) File.WriteAllText(path, string.Empty);
        File.AppendAllText(path, text);
    }
}
