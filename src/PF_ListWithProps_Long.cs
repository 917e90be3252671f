/*
 * Keeps a list of long-integer lists parsed from text in which each list ends with ';' and each
 * number ends with ':', and writes the current lists back in the same form. GetPropsForItem finds
 * the first list that holds a given value at a given position.
 */
using System.Collections.Generic;
using UnityEngine;



public class PF_ListWithProps_Long
{

    bool initialized = false;

    public string Items_string
    {
        get
        {
            string returnString = string.Empty;
            foreach (List<long> list in Items_list)
            {
                foreach (long prop in list)
                {
                    returnString += prop.ToString() + ":";
                }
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


    List<List<long>> Items_list = new List<List<long>>();

    void FillItemListFromItemString()
    {
        Items_list.Clear();

        int propItemIterator_i = 0;

        if (items_string != null)
        {
            string[] splitted = items_string.Split(';');
            foreach (string item in splitted)
            {
                if (item != string.Empty)
                {
                    string[] splitted2 = item.Split(':');

                    // "5:7:;3:;" parses to [[5,7],[3]]; empty pieces are skipped at both levels,
                    // and any other non-numeric or out-of-range piece makes long.Parse throw,
                    // keeping the lists parsed so far.
                    Items_list.Add(new List<long>());
                    foreach (string prop in splitted2)
                    {
                        if (prop != string.Empty)
                        {
                            Items_list[propItemIterator_i].Add(long.Parse(prop));
                        }
                    }
                    propItemIterator_i++;
                }
            }
        }

        initialized = true;
    }

    public List<List<long>> GetItems_List()
    {
        if (initialized)
        {
            return Items_list;
        }
        else
        {
            return Items_list;
        }
    }

    public List<long> GetPropsForItem(long propValue, int index)
    {
        foreach (List<long> list in Items_list)
        {
            // Every list is indexed at index, so a list with no element there throws
            // ArgumentOutOfRangeException; if nothing matches, the result is null.
            if (list[index] == propValue)
            {
                return list;
            }
        }
        return null;
    }


}
