/*
 * Keeps a list of strings that is parsed from a semicolon-separated string and can be read back
 * either as that string or, after a string has been assigned, as a list.
 */
using System.Collections.Generic;
using UnityEngine;



public class PF_List
{
    
    /// <summary>
    /// Set by the first parse, even of null; until then GetItems_List logs a warning and returns
    /// null.
    /// </summary>
    bool initialized = false;

    public string Items_string
    {
        // Rebuilds the text from the current list, ending every item with ';', so ["a","b"] gives
        // "a;b;"; the empty piece after the last ';' is skipped when the text is parsed again.
        get {
            string returnString = string.Empty;
            foreach (string item in Items_list)
	        {
                returnString += item + ";";
	        }
            return returnString;
        }
        set {
            items_string = value;
            FillItemListFromItemString();
        }
    }
    string items_string;


    List<string> Items_list = new List<string>();

    void FillItemListFromItemString()
    {
        Items_list.Clear();

        if (items_string != null)
        {
            string[] splitted = items_string.Split(';');
            foreach (string item in splitted)
            {
                if (item != string.Empty)
                {
                    Items_list.Add(item);
                }
            }
        }

        initialized = true;
    }

    public List<string> GetItems_List()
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


}
