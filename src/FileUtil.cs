/*
 * Static file helpers. checkDirectory makes sure a folder exists. Write calls it, then replaces a
 * file's whole content with one line. FileControl copies, moves or deletes a file inside a folder
 * once checkFileExists confirms the source is there. Write serializes its writes on a private
 * lock. Errors in checkDirectory and Write are logged through Logger and reported as false rather
 * than thrown.
 */
using System;
using System.IO;


namespace SoftPhone
{
    public class FileUtil
    {
        /// <summary>
        /// Selects the operation in FileControl; any value other than move or dele falls to the
        /// copy branch.
        /// </summary>
        public enum CopyType
        {
            copy,
            move,
            dele
        }

        private static object lockThis = new object();

        /// <summary>
        /// Returns true when the path already exists or was just created. A null or empty path
        /// gives false, and so does a path that CreateDirectory rejects, after the error is logged.
        /// </summary>
        public static bool checkDirectory(string strPath)
        {
            bool ret = false;

            if (strPath != null && strPath.Length > 0)
            {
                if (!Directory.Exists(strPath))
                {
                    try
                    {
                        Directory.CreateDirectory(strPath);
                        ret = true;
                    }
                    catch (Exception e)
                    {
                        Logger.log(Logger.ERROR, e.Message);
                    }
                }
                else
                {
                    ret = true;
                }
            }

            return ret;
        }

        public static bool Write(string strFileName, string strPath, string strMsg)
        {
            bool ret = false;

            if (checkDirectory(strPath))
            {
                FileStream fs = null;
                StreamWriter vw = null;
                // The parts are joined by plain concatenation, so strPath must already end with a
                // separator, e.g. "C:\logs\" + "a.txt".
                String strFullPath = strPath + strFileName;
                lock (lockThis)
                {
                    try
                    {
                        // Both branches start from an empty file: Create truncates an existing one
                        // and CreateNew makes a missing one, so afterwards the file holds only
                        // strMsg and a line break.
                        if (File.Exists(strFullPath))
                        {
                            fs = new FileStream(strFullPath, FileMode.Create);
                        }
                        else
                        {
                            fs = new FileStream(strFullPath, FileMode.CreateNew);
                        }

                        using (fs)
                        {
                            vw = new StreamWriter(fs);

                            vw.WriteLine(strMsg);

                            vw.Flush();

                            vw.Close();
                            fs.Close();
                        }
                        ret = true;
                    }
                    catch (Exception e)
                    {
                        Logger.log(e.Message);
                    }
                }
            }

            return ret;
        }




        /// <summary>
        /// filePath and each name are joined with a backslash. Whenever the source exists, the
        /// change message naming both paths is returned, whatever cType was. An existing target
        /// makes File.Copy and File.Move throw, and nothing here catches that, so the exception
        /// reaches the caller.
        /// </summary>
        public static String FileControl(CopyType cType,  String filePath, String oldFile , String newFile)
        {
            oldFile = filePath + "\\" + oldFile;
            newFile = filePath + "\\" + newFile;
            if (checkFileExists(oldFile))
            {
                switch (cType)
                {
                    case CopyType.move:
                        File.Move(oldFile, newFile);
                        break;
                    case CopyType.dele:
                        File.Delete(oldFile);
                        break;
                    default:
                        File.Copy(oldFile, newFile);
                        break;
                }

                return "FILE Name Change " + oldFile + " >> " + newFile;
            }
            else
            {
                return "File Not Exists";
            }
        }



        public static bool checkFileExists(String fileName)
        {
            if (File.Exists(fileName))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
