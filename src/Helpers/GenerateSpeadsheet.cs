/*
 * Writes a list of objects into a named worksheet of an Excel file through EPPlus, either building
 * a new package and saving it to a path or reopening an existing file and saving it in place. Both
 * methods report failure by returning true and leave the reason in ErrorMessage, which a later
 * success does not clear.
 */
using System;
using System.IO;
using System.Collections.Generic;
using OfficeOpenXml;

namespace PTTracker.Helpers
{
    public class GenerateSpeadsheet
    {
        /// <summary>
        /// Why the last call failed: the exception's message and its inner message.
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Creates the speadsheet.
        /// </summary>
        /// <returns><c>true</c>, if an error occurred, <c>false</c> otherwise.</returns>
        /// <param name="filespec">Filespec.</param>
        /// <param name="worksheetName">Worksheet name.</param>
        /// <param name="exportData">Export data.</param>
        public bool CreateSpeadsheet<T>(string filespec, string worksheetName, IList<T> exportData)
        {
            try
            {
                using (ExcelPackage excelFile = new ExcelPackage())
                {
                    // Removes any same-named sheet first, so the Add below does not collide with
                    // it.
                    foreach (var item in excelFile.Workbook.Worksheets)
                    {
                        if (item.ToString() == worksheetName)
                        {
                            excelFile.Workbook.Worksheets.Delete(worksheetName);
                            // Stops right after Delete so enumeration does not continue over the
                            // collection it just changed.
                            break;
                        }
                    }

                    // LoadFromCollection with true writes a header row of member names at A1, so
                    // two items fill rows 1 to 3.
                    excelFile.Workbook.Worksheets.Add(worksheetName).Cells["a1"].LoadFromCollection(exportData, true);

                    FileInfo existingFile = new FileInfo(filespec);

                    excelFile.SaveAs(existingFile);
                }

                // False means the file was written.
                return false;
            }
            catch (Exception e)
            {
                var innerMessage = string.Empty;

                // The inner message is appended only when it has text.
                if (!string.IsNullOrEmpty(e.InnerException?.Message))
                {
                    innerMessage = e.InnerException.Message;
                }

                // With no inner message this ends in a trailing space, for example "Message ".
                ErrorMessage = e.Message + " " + innerMessage;
                return true;
            }
        }

        /// <summary>
        /// Modifies the spreadsheet.
        /// </summary>
        /// <returns><c>true</c>, if an error occurred, <c>false</c> otherwise.</returns>
        /// <param name="filespec">Filespec.</param>
        /// <param name="worksheetName">Worksheet name.</param>
        /// <param name="exportData">Export data.</param>
        public bool ModifySpreadsheet<T>(string filespec, string worksheetName, IList<T> exportData)
        {
            try
            {
                FileInfo existingFile = new FileInfo(filespec);

                // Opens the package from the file so its other sheets are kept when saved.
                using (ExcelPackage excelFile = new ExcelPackage(existingFile))
                {
                    foreach (var item in excelFile.Workbook.Worksheets)
                    {
                        if (item.ToString() == worksheetName)
                        {
                            excelFile.Workbook.Worksheets.Delete(worksheetName);
                            break;
                        }
                    }

                    excelFile.Workbook.Worksheets.Add(worksheetName).Cells["a1"].LoadFromCollection(exportData, true);

                    // Save writes back to the file the package was opened from.
                    excelFile.Save();
                }

                return false;
            }
            catch (Exception e)
            {
                // The null-conditional operator gives an empty inner part when there is no inner
                // exception.
                ErrorMessage = e.Message + " " + e.InnerException?.Message;
                return true;
            }
        }
    }
}
