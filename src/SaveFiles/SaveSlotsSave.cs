/*
 * Holds save slot names and save dates as two string lists.
 */
using System.Collections.Generic;

namespace Saving.SaveFiles
{
    public class SaveSlotsSave
    {
        public List<string> SaveNames = new List<string>();
        public List<string> SaveDates = new List<string>();
    }
}
