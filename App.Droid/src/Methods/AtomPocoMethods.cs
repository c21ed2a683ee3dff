/*
 * Converts between lists of NamePoco-derived objects and the NameChecked rows used to pick them by
 * name. Name lookup never returns null: a miss yields a new placeholder copied from
 * AtomConst.NullPoco. IsNullNamePoco treats null, that constant and blank names as empty.
 */
using Services.Pcl.Poco;
using System.Collections.Generic;
using System.Linq;
using Base.Droid.Utils;
using Services.Pcl.Utils;
using App.Droid.Utils;

namespace App.Droid.Methods
{
    public static class AtomPocoMethods
    {
        /// <summary>
        /// Linear scan in which the first exact, case-sensitive Name match wins. A null list or no
        /// match returns a new T carrying NullPoco's Name and Status, which is a separate object
        /// from AtomConst.NullPoco.
        /// </summary>
        public static T GetPocobyName<T>(this List<T> pocoList, string name) where T : NamePoco, new()
        {
            if (pocoList != null)
            {
                foreach (var poco in pocoList)
                {
                    if (poco.Name == name)
                    {
                        return poco;
                    }
                }
            }

            var tt = new T();
            tt.Name = AtomConst.NullPoco.Name;
            tt.Status = AtomConst.NullPoco.Status;
            return tt;
        }

        public static bool IsNullNamePoco(this NamePoco poco)
        {
            if (poco == null || poco == AtomConst.NullPoco || string.IsNullOrWhiteSpace(poco.Name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each checked row adds one entry in row order, and a name missing from orginalList adds a
        /// placeholder. For example, rows A checked, B unchecked and C checked, with only A in the
        /// list, give [A, placeholder].
        /// </summary>
        public static List<T> GetNamePocosByNameChecks<T>(IList<NameChecked> fileItems, List<T> orginalList) where T : NamePoco, new()
        {
            var list = new List<T>();
            foreach (var filename in fileItems)
            {
                if (filename.Checked)
                {
                    list.Add(AtomPocoMethods.GetPocobyName(orginalList, filename.Name));
                }
            }
            return list;
        }

        /// <summary>
        /// Keeps checked names in row order, duplicates included.
        /// </summary>
        public static List<string> GetStringsByNameChecks(List<NameChecked> fileItems)
        {
            var list = new List<string>();
            foreach (var filename in fileItems)
            {
                if (filename.Checked)
                {
                    list.Add(filename.Name);
                }
            }
            return list;
        }

        /// <summary>
        /// Every row starts unchecked and gets the same isCheckeShown value. Rows keep input order,
        /// and a null list throws from Select.
        /// </summary>
        public static List<NameChecked> getNameChecksByNamePocos<T>(IList<T> list, bool isCheckeShown = true) where T : NamePoco
        {
            return list.Select((item) =>
            {
                return new NameChecked { Name = item.Name, Checked = false, IsCheckedShown = isCheckeShown };
            }).ToList<NameChecked>();
        }

        public static List<NameChecked> getNameChecksByStrings(List<string> list, bool isCheckeShown = true)
        {
            return list.Select((item) =>
            {
                return new NameChecked { Name = item, Checked = false, IsCheckedShown = isCheckeShown };
            }).ToList<NameChecked>();
        }
    }
}
