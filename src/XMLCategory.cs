/*
 * Keeps a category table in a static DataSet that is loaded from and written back to
 * XML\Category.xml under the application's startup folder, with a shared DataView used for lookups
 * and listings. SelectAll must run first: it fills the DataSet and binds the view to its first
 * table, and Insert relies on that table through dv.Table. Each change edits rows in memory and
 * then rewrites the whole file with its schema. Select, Sort and SelectAll replace the shared view
 * with a new one in natural string order.
 */
using System;
using System.Windows.Forms;
using System.Data ;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
 
namespace DeskTopPrg.DAL
{
  public   sealed class XMLCategory
    {
       /// <summary>
       /// Holds the table read from the XML file; shared by every method.
       /// </summary>
       static DataSet ds = new DataSet();
       /// <summary>
       /// Starts with no table, so Insert works only after SelectAll has rebound it.
       /// </summary>
       static DataView dv = new DataView();
       private XMLCategory()
       {
       }

       /// <summary>
       /// Orders digit runs by numeric value through StrCmpLogicalW, so "Cat2" sorts before
       /// "Cat10", where ordinal order would put "Cat10" first.
       /// </summary>
       public sealed class NaturalStringComparer : IComparer<string>
       {
           public int Compare(string a, string b)
           {
               return SafeNativeMethods.StrCmpLogicalW(a, b);
           }
       }

       [SuppressUnmanagedCodeSecurity]
       static internal class SafeNativeMethods
       {
           [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
           public static extern int StrCmpLogicalW(string psz1, string psz2);
       }  

       /// <summary>
       /// Doubles single quotes so the value stays inside the quoted RowFilter literal, e.g. a'b
       /// becomes a''b; null is returned unchanged.
       /// </summary>
       private static string EscapeFilterValue(string value)
       {
           return value == null ? value : value.Replace("'", "''");
       }

       public static void save()
       {
           string path = Application.StartupPath + @"\XML\Category.xml";
           // Writing the schema lets SelectAll read the file back with ReadSchema and keep the
           // same columns.
           ds.WriteXml(path, XmlWriteMode.WriteSchema);
       }

       public static void Insert(string categoryID, string CategoryName,  string FID, string SID, string UArmRot, string DetectorRot, string TubeRot )
       {
           
           // Fills columns by position, so the argument order must match the column order in the
           // file's schema.
           DataRow dr = dv.Table.NewRow();
           dr[0] = categoryID;
           dr[1] = CategoryName;
           dr[2] = FID;
           dr[3] = SID;
           dr[4] = UArmRot;
           dr[5] = DetectorRot;
           dr[6] = TubeRot;
           dv.Table.Rows.Add(dr);
           save();
       }

       public static void Update(string categoryID, string CategoryName, string FID, string SID, string UArmRot, string DetectorRot, string TubeRot)
       {
           // The category ID must exist: Select returns null when no row matches. Column 0, the
           // ID, is left unchanged.
           DataRow dr = Select(categoryID);
           dr[1] = CategoryName;
           dr[2] = FID;
           dr[3] = SID;
           dr[4] = UArmRot;
           dr[5] = DetectorRot;
           dr[6] = TubeRot;
           save();
       }

        public static void Delete(string categoryID)
        {
            // The category ID is expected to match a row, because the first row of the filtered
            // view is deleted.
            dv.RowFilter = "categoryID='" + EscapeFilterValue(categoryID) + "'";
            dv.Sort = "categoryID";
            dv.Delete(0);
            // The filter is cleared so later lookups see every row again.
            dv.RowFilter = "";
            save();
        }

        public static void DeleteAll()
        {
            // Removes all rows but keeps the schema, so the saved file still describes the
            // columns.
            ds.Clear();
            save();
        }

        public static DataRow Select(string categoryID)
        {
            // Only the first matching row is returned if several rows share an ID.
            dv.RowFilter = "categoryID='" + EscapeFilterValue(categoryID) + "'";
            DataRow dr = null ;
            if (dv.Count > 0)
            {
                dr = dv[0].Row;
            }
            dv.RowFilter = "";

            // The shared view is replaced with a natural-order view by CategoryID.
            var orderedQuery = ds.Tables[0].AsEnumerable().OrderBy(r => r.Field<string>("CategoryID"), new NaturalStringComparer()) ;
            dv = orderedQuery.AsDataView() ; 

            int index = -1 ; 
            index = dv.Find(categoryID);
            if ( index > 0 )
            {
                index-- ;
            }
            else
            {
                index++ ; 
            }

            return dr;
        }

        public static DataView Sort(int ColumnIndex)
        {
            // Indexes 0 to 6 pick a column; any other value leaves the current view as it is and
            // returns it.
            switch (ColumnIndex)
            {
                case 0:
                    var orderedQuery0 = ds.Tables[0].AsEnumerable().OrderBy(r => r.Field<string>("CategoryID"), new NaturalStringComparer());

                    dv = orderedQuery0.AsDataView();
                    break;
                case 1:
                    var orderedQuery1 = ds.Tables[0].AsEnumerable().OrderBy(r => r.Field<string>("CategoryName"), new NaturalStringComparer());

                    dv = orderedQuery1.AsDataView();
                    break;
                case 2:
                    var orderedQuery2 = ds.Tables[0].AsEnumerable().OrderBy(r => r.Field<string>("FID"), new NaturalStringComparer());

                    dv = orderedQuery2.AsDataView();
                    break;
                case 3:
                    var orderedQuery3 = ds.Tables[0].AsEnumerable().OrderBy(r => r.Field<string>("SID"), new NaturalStringComparer());

                    dv = orderedQuery3.AsDataView();
                    break;
                case 4:
                    var orderedQuery4 = ds.Tables[0].AsEnumerable().OrderBy(r => r.Field<string>("UArmRot"), new NaturalStringComparer());

                    dv = orderedQuery4.AsDataView();
                    break;
                case 5:
                    var orderedQuery5 = ds.Tables[0].AsEnumerable().OrderBy(r => r.Field<string>("DectectorRot"), new NaturalStringComparer());

                    dv = orderedQuery5.AsDataView();
                    break;
                case 6:
                    var orderedQuery6 = ds.Tables[0].AsEnumerable().OrderBy(r => r.Field<string>("TubeRot"), new NaturalStringComparer());

                    dv = orderedQuery6.AsDataView();
                    break;
            }

            return dv;
        }

        public static DataView SelectAll()
        {
            // Clearing first keeps ReadXml from adding the file's rows to rows that are already
            // loaded.
            ds.Clear(); 
            string path = Application.StartupPath + @"\XML\Category.xml";
            ds.ReadXml(path, XmlReadMode.ReadSchema);


            var orderedQuery = ds.Tables[0].AsEnumerable().OrderBy(r => r.Field<string>("CategoryID"), new NaturalStringComparer());
            dv = orderedQuery.AsDataView(); 

            return dv;
        }

    }
}
