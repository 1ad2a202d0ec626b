/*
 * Clears the category file, inserts three rows and updates one of them. It then prints one row
 * looked up by ID, all rows sorted by name, and the rows left after a delete.
 */
using System;
using System.Data;
using DeskTopPrg.DAL;

// Keeps three categories in XML/Category.xml beside this program and prints what XMLCategory returns.
static class Program
{
    static void Print(DataView view)
    {
        foreach (DataRowView row in view)
            Console.WriteLine(string.Join(", ", row.Row.ItemArray));
    }

    static void Main()
    {
        XMLCategory.SelectAll();
        XMLCategory.DeleteAll();
        XMLCategory.Insert("Cat10", "Skull", "100", "110", "0", "0", "0");
        XMLCategory.Insert("Cat2", "Chest", "180", "190", "90", "45", "30");
        // This ID contains an apostrophe, and Select looks it up by that ID below.
        XMLCategory.Insert("O'Neil", "Knee", "100", "105", "10", "20", "15");
        XMLCategory.Update("Cat10", "Skull AP", "100", "115", "0", "5", "0");
        Console.WriteLine("Select: " + string.Join(", ", XMLCategory.Select("O'Neil").ItemArray));
        Console.WriteLine("Sort by name:");
        // Column index 1 holds the name, which is the second argument of Insert.
        Print(XMLCategory.Sort(1));
        XMLCategory.Delete("Cat2");
        Console.WriteLine("Left after deleting Cat2:");
        Print(XMLCategory.SelectAll());
    }
}
