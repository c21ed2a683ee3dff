/*
 * Joins a name and a MAC with a newline and splits them again, and makes the next name in a
 * sequence by incrementing trailing digits and letters with carry. NextNameWithNumber adds a
 * trailing 0 when needed and calls NextName. NextName walks backwards through LetterPlus until a
 * character stops carrying.
 */
using System;
using System.Text;
using Android.Content;

namespace Base.Droid.Methods
{
    public static class BaseTextMethods
    {
        public static string CombineNameMac(this string name, string mac)
        {
            return name + "\n" + mac;
        }

        public static string GetMacByFullName(this string fullName)
        {
            // Returns the text after the first newline; a string with no newline throws
            // IndexOutOfRangeException.
            return fullName.Split('\n')[1];
        }

        public static string GetNameByFullName(this string fullName)
        {
            return fullName.Split('\n')[0];
        }

        /// <summary>
        /// Example: "abc" becomes "abc0" and then "abc1"; "pt9" becomes "pt10". Null or empty input
        /// is returned unchanged.
        /// </summary>
        public static string NextNameWithNumber(this string name)
        {
            if (name != null && name.Length > 0)
            {
                int value = name.ToCharArray(name.Length - 1, 1)[0];
                if (value < '0' || value > '9')
                {
                    name = name + "0";
                }
                return NextName(name);
            }
            return name;
        }

        /// <summary>
        /// Examples: "abc" becomes "abd", "99" becomes "100", "z" becomes "1a", "a-" becomes "a-1"
        /// and "x-9" becomes "x-10". A character outside 0-9, a-z and A-Z stops the walk and keeps
        /// the carry from the character after it.
        /// </summary>
        public static string NextName(string name)
        {
            if (name != null && name.Length > 0)
            {
                StringBuilder sb = new StringBuilder();
                int pos = name.Length - 1;
                char letter;
                bool isAdvance = false;
                bool isLegal = true;
                bool lastLetterAdvance = false;
                do
                {
                    letter = name[pos];
                    isLegal = true;
                    isAdvance = LetterPlus(ref letter, ref isLegal);
                    if (!isLegal)
                    {
                        isAdvance = lastLetterAdvance;
                        break;
                    }
                    lastLetterAdvance = isAdvance;
                    // When a digit rolls over next to a letter, the digits grow instead of
                    // carrying into the letter: "a9" becomes "a10".
                    if (letter == '0' && isAdvance && pos - 1 >= 0)
                    {
                        if (name[pos - 1] >= 'a' && name[pos - 1] <= 'z' || name[pos - 1] >= 'A' && name[pos - 1] <= 'Z')
                        {
                            sb.Insert(0, letter);
                            sb.Insert(0, '1');
                            isAdvance = false;
                            pos--;
                            continue;
                        }
                    }
                    sb.Insert(0, letter);
                    pos--;
                } while (pos >= 0 && isAdvance);

                // If pos did not move, the last character was illegal, and "1" is appended.
                if (isAdvance || pos == name.Length - 1)
                {
                    sb.Insert(0, "1");
                }

                if (pos >= 0)
                {
                    sb.Insert(0, name.Substring(0, pos + 1));
                }
                return sb.ToString();
            }
            return name;
        }

        /// <summary>
        /// Increments one character within its own range. 9, z and Z wrap to 0, a and A and report
        /// a carry; any other character sets isLegal to false and is left unchanged.
        /// </summary>
        public static bool LetterPlus(ref char letter, ref bool isLegal)
        {
            bool isAdvance = false;
            isLegal = true;
            int letterInt = letter;
            if ((letterInt >= '0' && letterInt < '9') || (letterInt >= 'a' && letterInt < 'z') || (letterInt >= 'A' && letterInt < 'Z'))
            {
                letter = (char)(++letterInt);
            }
            else if (letterInt == '9')
            {
                letter = '0';
                isAdvance = true;
            }
            else if (letterInt == 'z')
            {
                letter = 'a';
                isAdvance = true;
            }
            else if (letterInt == 'Z')
            {
                letter = 'A';
                isAdvance = true;
            }
            else
            {
                isLegal = false;
            }
            return isAdvance;
        }
    }
}
