/*
 * Each Test method resets the category file through Fresh, drives XMLCategory and then checks the
 * views or the file, and Check throws to signal a failure. All tests share one data file, so none
 * may rely on another's leftovers. Main finds the tests by reflection, reports each failure with
 * the message given to Check, and returns the failure count.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using DeskTopPrg.DAL;

// Runs each method of XMLCategory on the data file beside this program; ends with "N passed, N failed".
static class Tests
{
    static void Check(bool ok, string what)
    {
        if (!ok) throw new Exception(what);
    }

    /// <summary>
    /// Joins the first column of each row in view order, for example "Cat2,Cat10".
    /// </summary>
    static string Ids(DataView view)
    {
        return string.Join(",", view.Cast<DataRowView>().Select(r => r[0]));
    }

    /// <summary>
    /// Empties the file and inserts one row per ID, with name "n" plus the ID and fields 1 to 5.
    /// Called with no IDs, it leaves an empty table.
    /// </summary>
    static void Fresh(params string[] ids)
    {
        XMLCategory.SelectAll();
        XMLCategory.DeleteAll();
        foreach (string id in ids)
            XMLCategory.Insert(id, "n" + id, "1", "2", "3", "4", "5");
    }

    static void TestSelectAllReadsInNaturalOrderOnce()
    {
        Fresh("Cat10", "Cat2");
        XMLCategory.SelectAll();
        // The extra SelectAll above must not append the rows a second time. Cat2 comes first
        // because digit runs compare by value, whereas ordinal order would put Cat10 first.
        Check(Ids(XMLCategory.SelectAll()) == "Cat2,Cat10", "natural ID order, not doubled");
    }

    static void TestInsertSavesEachFieldInItsColumn()
    {
        Fresh();
        XMLCategory.Insert("C1", "Chest", "100", "180", "90", "45", "30");
        Check(string.Join(",", XMLCategory.SelectAll()[0].Row.ItemArray) == "C1,Chest,100,180,90,45,30", "row in the file");
    }

    static void TestSelectFindsQuotedIdAndNullForUnknown()
    {
        // O'Neil checks that an apostrophe in the ID does not break Select.
        Fresh("O'Neil", "Cat2");
        Check((string)XMLCategory.Select("O'Neil")[1] == "nO'Neil", "ID with a quote");
        Check(XMLCategory.Select("Nobody") == null, "null for an unknown ID");
    }

    static void TestUpdateChangesTheOtherFields()
    {
        Fresh("Cat1");
        XMLCategory.Update("Cat1", "Hand", "6", "7", "8", "9", "10");
        XMLCategory.SelectAll();
        Check(string.Join(",", XMLCategory.Select("Cat1").ItemArray) == "Cat1,Hand,6,7,8,9,10", "updated row in the file");
    }

    static void TestDeleteRemovesOnlyThatRow()
    {
        Fresh("O'Neil", "Cat2");
        XMLCategory.Delete("O'Neil");
        Check(Ids(XMLCategory.SelectAll()) == "Cat2", "only that row gone");
    }

    static void TestDeleteAllKeepsTheSchema()
    {
        Fresh("Cat1");
        XMLCategory.DeleteAll();
        var file = new DataSet();
        file.ReadXml(AppDomain.CurrentDomain.BaseDirectory + "XML/Category.xml");
        Check(file.Tables[0].Columns.Count == 7 && XMLCategory.SelectAll().Count == 0, "no rows, but the schema");
    }

    static void TestSortOrdersEachColumnNaturally()
    {
        Fresh();
        // Each column holds x10 in one row and x2 in the other, so natural order puts x2 first in
        // every column, whereas ordinal order would pick x10.
        XMLCategory.Insert("x10", "x2", "x10", "x2", "x10", "x2", "x10");
        XMLCategory.Insert("x2", "x10", "x2", "x10", "x2", "x10", "x2");
        for (int column = 0; column <= 6; column++)
            Check((string)XMLCategory.Sort(column)[0][column] == "x2", "column " + column + " in natural order");
        DataView current = XMLCategory.Sort(6);
        // Index 7 is past the seven columns, so the test expects the same view object that Sort(6)
        // returned.
        Check(XMLCategory.Sort(7) == current, "current view for another index");
    }

    static void TestSaveKeepsAnEditMadeThroughTheView()
    {
        Fresh("Cat1");
        // The name is changed only in the view, and the check expects save() to carry that edit
        // into the file.
        XMLCategory.SelectAll()[0][1] = "Skull";
        XMLCategory.save();
        Check((string)XMLCategory.SelectAll()[0][1] == "Skull", "edit in the file");
    }

    static void TestComparerOrdersDigitRunsByValue()
    {
        Check(new XMLCategory.NaturalStringComparer().Compare("Cat2", "Cat10") < 0, "Cat2 before Cat10");
    }

    static int Main()
    {
        int passed = 0, failed = 0;
        // Only private static methods whose names start with Test are run. GetMethods gives no
        // guaranteed order, so each test sets up its own data.
        foreach (MethodInfo test in typeof(Tests).GetMethods(BindingFlags.NonPublic | BindingFlags.Static).Where(m => m.Name.StartsWith("Test")))
            try { test.Invoke(null, null); passed++; }
            catch (TargetInvocationException e) { failed++; Console.WriteLine("FAIL " + test.Name + ": " + e.InnerException.Message); }
        Console.WriteLine(passed + " passed, " + failed + " failed");
        // The exit code is zero only when every test passed.
        return failed;
    }
}
