/*
 * Holds a list of four-field records that is filled from, and written back to, a string in which
 * records end with ';' and fields end with ':'. Assigning Items_string replaces the list with
 * fresh Entry objects, while reading it serializes whatever the list holds at that moment.
 * AddEntry, RemoveEntry and ClearEntries change the list directly. Lookups by position or by the
 * numeric value of field A read it back. GetItems_List and GetEntry give the list only after a
 * string has been assigned or an entry added or removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class PF_ListWithObject
{

    /// <summary>
    /// Stores all four fields as strings; the int and long getters parse on every call, so they
    /// throw FormatException for an empty or non-numeric field and OverflowException when the
    /// number is out of range.
    /// </summary>
    public class Entry
    {
        string A;
        string B;
        string C;
        string D;

        public Entry()
        {
            A = string.Empty;
            B = string.Empty;
            C = string.Empty;
            D = string.Empty;
        }

        public Entry(int a, int b, int c, int d)
        {
            A = a.ToString();
            B = b.ToString();
            C = c.ToString();
            D = d.ToString();
        }

        public Entry(string a, string b, string c, string d)
        {
            A = a;
            B = b;
            C = c;
            D = d;
        }

        public long Get_A_long()
        {
            return long.Parse(A);
        }

        public int Get_A_int()
        {
            return int.Parse(A);
        }

        public string Get_A()
        {
            return A;
        }

        public void Set_A(string value)
        {
            A = value;
        }
        public void Set_A(int value)
        {
            A = value.ToString();
        }

        public void Set_A(long value)
        {
            A = value.ToString();
        }

        public long Get_B_long()
        {
            return long.Parse(B);
        }

        public string Get_B()
        {
            return B;
        }

        public int Get_B_int()
        {
            return int.Parse(B);
        }

        public void Set_B(string value)
        {
            B = value;
        }
        public void Set_B(int value)
        {
            B = value.ToString();
        }

        public void Set_B(long value)
        {
            B = value.ToString();
        }

        public long Get_C_long()
        {
            return long.Parse(C);
        }

        public string Get_C()
        {
            return C;
        }

        public int Get_C_int()
        {
            return int.Parse(C);
        }

        public void Set_C(string value)
        {
            C = value;
        }
        public void Set_C(int value)
        {
            C = value.ToString();
        }

        public void Set_C(long value)
        {
            C = value.ToString();
        }

        public long Get_D_long()
        {
            return long.Parse(D);
        }

        public string Get_D()
        {
            return D;
        }

        public int Get_D_int()
        {
            return int.Parse(D);
        }

        public void Set_D(string value)
        {
            D = value;
        }

        public void Set_D(int value)
        {
            D = value.ToString();
        }

        public void Set_D(long value)
        {
            D = value.ToString();
        }
    }

    bool initialized = false;

    public string Items_string
    {
        get
        {
            string returnString = string.Empty;
            // Each field gets its own trailing ':' before the record's ';', so an entry 1,2,3,4
            // becomes "1:2:3:4:;"; on reparse the fifth, empty piece falls past field D and is
            // dropped.
            foreach (Entry item in Items_list)
            {
                returnString += item.Get_A() + ":";
                returnString += item.Get_B() + ":";
                returnString += item.Get_C() + ":";
                returnString += item.Get_D() + ":";
                returnString += ";";
            }
            return returnString;
        }
        set
        {
            items_string = value;
            FillItemListFromItemString();
        }
    }
    string items_string;


    List<Entry> Items_list = new List<Entry>();

    void FillItemListFromItemString()
    {
        Items_list.Clear();

        int A_B_C_D_counter_i = 0; //from 0 to 3
        int entry_index_i = 0;
        if (items_string != null)
        {
            string[] splitted = items_string.Split(';');
            foreach (string item in splitted)
            {
                // Empty pieces, such as the one after the final ';', create no entry.
                if (item != string.Empty)
                {
                    A_B_C_D_counter_i = 0;
                    string[] splitted2 = item.Split(':');

                    // Each record starts as an empty Entry, so a record with fewer than four
                    // fields keeps empty strings in the rest and pieces past the fourth are
                    // ignored; "7:8" gives A=7, B=8, and C and D empty.
                    Items_list.Add(new Entry());

                    foreach (string item2 in splitted2)
                    {
                        if (A_B_C_D_counter_i == 0)
                        {
                            Items_list[entry_index_i].Set_A(item2);
                        }
                        else if (A_B_C_D_counter_i == 1)
                        {
                            Items_list[entry_index_i].Set_B(item2);
                        }
                        else if (A_B_C_D_counter_i == 2)
                        {
                            Items_list[entry_index_i].Set_C(item2);
                        }
                        else if (A_B_C_D_counter_i == 3)
                        {
                            Items_list[entry_index_i].Set_D(item2);
                        }
                        A_B_C_D_counter_i++;
                    }

                    // Counts only non-empty records, so it matches the index of the entry added in
                    // this pass.
                    entry_index_i++;
                }
            }
        }

        initialized = true;
    }

    public List<Entry> GetItems_List()
    {
        if (initialized)
        {
            return Items_list;
        }
        else
        {
            Debug.LogWarning("PF_ListParser: ItemList not initialized! Please first provide string from Playfab service then you can request List!");
            return null;
        }
    }

    public void AddEntry(Entry entry)
    {
        // Adding or removing marks the list as usable even if no string was ever assigned.
        initialized = true;
        Items_list.Add(entry);
    }

    public void RemoveEntry(Entry entry)
    {
        initialized = true;

        Items_list.Remove(entry);
    }

    /// <summary>
    /// Leaves the initialized flag as it is.
    /// </summary>
    public void ClearEntries()
    {
        Items_list.Clear();
    }

    public int EntriesCount()
    {
        return Items_list.Count;
    }

    public Entry GetEntry(int index)
    {
        // Goes through GetItems_List, so before initialization it indexes null and throws
        // NullReferenceException; an index outside the list throws ArgumentOutOfRangeException.
        return GetItems_List()[index];
    }

    public Entry GetEntryBy_A(int A_value)
    {
        // Returns the first entry whose A parses to the value, or null; an entry with a
        // non-numeric A throws before any later entry is checked.
        foreach (var item in Items_list)
        {
            if (item.Get_A_int() == A_value)
            {
                return item;
            }
        }
        return null;
    }

    public Entry GetEntryBy_A(long A_value)
    {
        foreach (var item in Items_list)
        {
            // Logs each parsed A value while searching.
            Debug.Log("long je: " + item.Get_A_long());
            if (item.Get_A_long() == A_value)
            {
                return item;
            }
        }
        return null;
    }
}
