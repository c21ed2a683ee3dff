/*
 * A named item with a checked state and an optional change callback. ToString returns Name, so
 * views that show objects through ToString display the name. IsCheckedShown starts as true.
 */
using System;

namespace Base.Droid.Utils
{
	public class NameChecked
	{
		public string Name
		{
			get; set;
		}

		public bool Checked
		{
			get; set;
		}

		public bool IsCheckedShown = true;
		public Action<int, bool> OnCheckChanged;

        public NameChecked()
        {
        }

        public NameChecked(string name, bool isChecked)
        {
            Name = name;
            Checked = isChecked;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
