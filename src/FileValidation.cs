/*
 * Guards for the loaders and savers. Each check throws ApplicationException with a short message
 * on failure and returns silently otherwise, which is the exception type the model's LoadFile
 * catches and reports.
 */
using System;
using System.IO;

namespace ZXFileConverter
{
    class FileValidation
    {
        public static void CheckFileExtension(string filePath, string fileExtension)
        {
            // The extension is upper-cased before an exact comparison, so "game.dic" matches
            // ".DIC"; the expected value must include the dot.
            if (!Path.GetExtension(filePath).ToUpper().Equals(fileExtension))
            {
                throw new ApplicationException("Incorrect program extension");
            }
        }

        public static void CheckFileExtension(string filePath, string fileExtension1, string fileExtension2)
        {
            if (!Path.GetExtension(filePath).ToUpper().Equals(fileExtension1) && 
                !Path.GetExtension(filePath).ToUpper().Equals(fileExtension2))
            {
                throw new ApplicationException("Incorrect program extension");
            }
        }

        public static void CheckFileExists(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new ApplicationException("Program file not found");
            }
        }
    }
}
