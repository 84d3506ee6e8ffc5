/*
 * A JSON document kept in a file in the product's save folder under My Documents
 * (<My Documents>/<folder>/<fileName>, the place ScoreKeeper.ClearSavedData deletes). Its nodes are
 * read and written by key; flush writes the document to the file.
 */
using System;
using System.IO;
using SimpleJSON;

namespace SelbeRio.Data
{
    public class JSONSaveFile
    {
        /// <summary>
        /// The root object of the document.
        /// </summary>
        public JSONClass curSaveFile;

        /// <summary>
        /// True when nothing was stored yet, so the caller writes its defaults.
        /// </summary>
        public bool newSaveFile;

        private string path;

        public JSONSaveFile(string folder, string fileName) : this(folder, fileName, false, false)
        {
        }

        /// <summary>
        /// Opens the save file, or starts an empty one when there is none yet.
        /// SaveDataManager passes simulate on mobile and web player builds; ScoreKeeper always
        /// passes it, and clears its file from the same folder, so the file is kept there either way.
        /// </summary>
        public JSONSaveFile(string folder, string fileName, bool simulate, bool unused)
        {
            string documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify);
            path = documents + "/" + folder + "/" + fileName;
            newSaveFile = !File.Exists(path);
            curSaveFile = newSaveFile ? new JSONClass() : (JSONClass)JSONNode.Parse(File.ReadAllText(path));
        }

        public JSONNode this[string key]
        {
            get { return curSaveFile[key]; }
            set { curSaveFile[key] = value; }
        }

        public bool HasFlag(string key)
        {
            return curSaveFile.m_Dict.ContainsKey(key);
        }

        /// <summary>
        /// Writes the document to its file.
        /// </summary>
        public void flush()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, curSaveFile.ToString());
        }
    }
}
