// Stand-in for System.Data.DataSetExtensions, whose Mono build throws from AsDataView: only the members
// XMLCategory calls. Through MONO_PATH (stubs/run) Mono loads it in place of its own.
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace System.Data
{
    /// <summary>
    /// Unlike the System.Data class, this one is not enumerable. It only carries the table, key and
    /// comparison that AsDataView reads.
    /// </summary>
    public class EnumerableRowCollection<TRow>
    {
        internal DataTable Table;
        internal Func<TRow, object> Key;
        internal Func<object, object, int> Compare;
    }

    public sealed class OrderedEnumerableRowCollection<TRow> : EnumerableRowCollection<TRow>
    {
    }

    public static class EnumerableRowCollectionExtensions
    {
        public static OrderedEnumerableRowCollection<TRow> OrderBy<TRow, TKey>(this EnumerableRowCollection<TRow> source, Func<TRow, TKey> keySelector, IComparer<TKey> comparer)
        {
            return new OrderedEnumerableRowCollection<TRow> { Table = source.Table, Key = r => keySelector(r), Compare = (a, b) => comparer.Compare((TKey)a, (TKey)b) };
        }
    }

    public static class DataRowExtensions
    {
        public static T Field<T>(this DataRow row, string columnName)
        {
            // Here a null field gives default(T), which is 0 for int, where the library throws
            // InvalidCastException for a non-nullable value type.
            return row.IsNull(columnName) ? default(T) : (T)row[columnName];
        }
    }

    public static class DataTableExtensions
    {
        const BindingFlags Internal = BindingFlags.NonPublic | BindingFlags.Instance;

        // Mono's DataView orders by its internal SortComparison, but then Find wants sort columns: this
        // subclass, made at run time to override the internal FindByKey, finds through its Finder.
        static readonly Type View = MakeView();

        static Type MakeView()
        {
            TypeBuilder type = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("View"), AssemblyBuilderAccess.Run)
                .DefineDynamicModule("View").DefineType("View", TypeAttributes.Public, typeof(DataView));
            FieldInfo finder = type.DefineField("Finder", typeof(Func<object, int>), FieldAttributes.Public);
            MethodBuilder find = type.DefineMethod("FindByKey", MethodAttributes.Assembly | MethodAttributes.Virtual, typeof(int), new[] { typeof(object) });
            ILGenerator il = find.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, finder);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Callvirt, finder.FieldType.GetMethod("Invoke"));
            il.Emit(OpCodes.Ret);
            type.DefineMethodOverride(find, typeof(DataView).GetMethod("FindByKey", Internal, null, new[] { typeof(object) }, null));
            return type.CreateType();
        }

        public static EnumerableRowCollection<DataRow> AsEnumerable(this DataTable source)
        {
            // A null source is not rejected here, unlike the library, which throws
            // ArgumentNullException.
            return new EnumerableRowCollection<DataRow> { Table = source };
        }

        public static DataView AsDataView<T>(this EnumerableRowCollection<T> source) where T : DataRow
        {
            DataView view = (DataView)Activator.CreateInstance(View);
            view.Table = source.Table;
            Comparison<DataRow> order = (x, y) => source.Compare(source.Key((T)x), source.Key((T)y));
            typeof(DataView).GetProperty("SortComparison", Internal).SetValue(view, order);
            Func<object, int> find = key =>
            {
                for (int i = 0; i < view.Count; i++)
                    if (source.Compare(source.Key((T)view[i].Row), key) == 0)
                        return i;
                return -1;
            };
            View.GetField("Finder").SetValue(view, find);
            return view;
        }
    }
}
